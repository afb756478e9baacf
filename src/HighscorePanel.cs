using System;
using System.Linq;
using Assets.Scripts.ServerCommunication;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The high-score page: the top 50 from the server and the player's rank, and the panel in which
    /// the player changes the user name.
    /// </summary>
    public class HighscorePanel : MonoBehaviour
    {
        public UILabel HighscoreList;
        public UILabel RankLabel;
        public UIPanel ChangeUserNamePanel;

        public bool ChangeUserNamePanelVisible
        {
            get { return ChangeUserNamePanel.gameObject.activeSelf; }
        }

        public void LoadHighscore()
        {
            RankLabel.text = "...";
            StartCoroutine(ScoreManager.Instance.GetHighscores(UserNameManager.UserName, HighscoreDownloaded));
        }

        private void HighscoreDownloaded(DownloadHighscoreResponse response)
        {
            if (response == null)
            {
                RankLabel.text = "N/A";
                return;
            }

            RankLabel.text = response.CurrentRank < 0 ? "X" : String.Format("{0}", response.CurrentRank);
            HighscoreList.text = String.Join("\n", response.Top50.Select(entry =>
                String.Format("{0}. {1} {2:N0} LVL {3:N0}", entry.Rank, entry.UserName, entry.Score, entry.Level)));
        }

        public void ShowChangeUserName()
        {
            ChangeUserNamePanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Closing the panel loads the list again, so a changed name shows in it.
        /// </summary>
        public void HideChangeUserName()
        {
            ChangeUserNamePanel.gameObject.SetActive(false);
            LoadHighscore();
        }
    }
}
