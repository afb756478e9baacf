using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Counts the round's level progress; the level goes up by one for every PointsPerLevel points.
    /// The scene is reloaded for each round, so each round starts at level 0.
    /// </summary>
    public class LevelDifficultyManager : MonoBehaviour
    {
        public static LevelDifficultyManager Instance { get; private set; }

        public int PointsPerLevel = 10;

        private int _levelProgress;

        public int CurrentLevel
        {
            get { return _levelProgress / PointsPerLevel; }
        }

        void Awake()
        {
            Instance = this;
        }

        public void AddLevelProgress(int points)
        {
            _levelProgress += points;
        }
    }
}
