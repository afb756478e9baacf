/*
 * Writes the stored highscore with thousands separators ("N0") into the attached UILabel once at
 * start.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DisplayHighscore : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            GetComponent<UILabel>().text = GameState.Highscore.ToString("N0");
        }
    }
}
