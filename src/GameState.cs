/*
 * Runs the game's screen flow by keeping its state in static fields, which outlive reloads of the
 * "Main" scene. Every move to the menu or into play reloads that scene, and the new instance's
 * Start reads State to pick the panel to show. Setting State also fires the hide-ad or show-ad
 * callback. Play counters and scores live in PlayerPrefs and are saved on each write. Each
 * transition plays a fade-out tween first, then sets the state and loads the scene in the tween's
 * finish callback.
 */
using System;
using Assets.Scripts.Android;
using Assets.Scripts.ServerCommunication;
using Assets.Scripts.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    public class GameState : MonoBehaviour
    {
        /// <summary>
        /// Static, so it survives the scene reload. PlayInternal resets it to 0, and Update shows
        /// it every frame.
        /// </summary>
        public static int Score = 0;

        /// <summary>
        /// Restart clears this before its fade, and nothing in this class sets it to true.
        /// </summary>
        public static bool GameOver = false;

        public enum GameStateType
        {
            /// <summary>
            /// The values start at 1, so the default _state of 0 matches no member. It reaches the
            /// default branches: GoToState shows the main menu, and Escape quits in Update.
            /// </summary>
            MainMenu = 1,
            Playing = 2,
            GameOver = 3,
            HighscorePage = 4
        }

        public static Action ShowAdAction
        {
            get { return _showAdAction; }
            set { _showAdAction = value; }
        }

        public static Action HideAdAction
        {
            get { return _hideAdAction; }
            set { _hideAdAction = value; }
        }

        public static Action RateAction { get; set; }
        public static Action OtherGamesAction { get; set; }

        public static int GamesPlayedForRating
        {
            // Counts games toward the rating prompt. It reads 0 until first written.
            get { return PlayerPrefs.GetInt("GamesPlayed", 0); }
            set
            {
                PlayerPrefs.SetInt("GamesPlayed", value);
                // Saves on every write, so the value persists without waiting for the application
                // to quit.
                PlayerPrefs.Save();
            }
        }

        public static int NeverAskForRatingAgain
        {
            get { return PlayerPrefs.GetInt("NeverAskForRatingAgain", 0); }
            set
            {
                // A value above 0 stops CheckRateQuestion from counting or prompting.
                PlayerPrefs.SetInt("NeverAskForRatingAgain", value);
                PlayerPrefs.Save();
            }
        }

        public static int Highscore
        {
            get { return PlayerPrefs.GetInt("Highsore", 0); }
            set
            {
                PlayerPrefs.SetInt("Highsore", value);
                PlayerPrefs.Save();
            }
        }

        public static int HighestLevel
        {
            get { return PlayerPrefs.GetInt("HighestLevel", 0); }
            set
            {
                PlayerPrefs.SetInt("HighestLevel", value);
                PlayerPrefs.Save();
            }
        }

        public TweenAlpha FadingPanel;
        public UIPanel MainMenuPanel;
        public UIPanel InGamePanel;
        public UIPanel GameOverPanel;
        public UIPanel HighscorePanel;
        public UIPanel RatePanel;

        public UILabel ScoreLabel;
        public UILabel RankLable;

        /// <summary>
        /// Blocks a second GoToMenu or Restart while a fade is pending. Nothing here resets it, so
        /// it stays set until the scene reloads.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// While true, Update ignores Escape, so the rate panel can only be closed through its own
        /// buttons.
        /// </summary>
        private bool _isRateQuestionVisible;

        private static GameStateType _state;
        private static Action _showAdAction;
        private static Action _hideAdAction;

        public static GameStateType State
        {
            get { return _state; }
            set
            {
                _state = value;
                // The menu and highscore screens hide the ad. Playing and GameOver show it. The
                // callbacks may be unset, so each is null-checked.
                switch (value)
                {
                    case GameStateType.MainMenu:
                    case GameStateType.HighscorePage:
                        if (HideAdAction != null)
                        {
                            HideAdAction();
                        }
                        break;
                    default:
                        if (ShowAdAction != null)
                        {
                            ShowAdAction();
                        }

                        break;
                }
            }
        }

        public static GameState Instance { get; private set; }

        void Start()
        {
            Instance = this;

            AndroidLoader.Load();

            // Uses the static State left by the scene that triggered the reload. On first launch
            // State is 0 and the main menu appears.
            GoToState();

            DownloadHighScore();
        }

        private void DownloadHighScore()
        {
            RankLable.text = "...";
            // The coroutine runs on this MonoBehaviour and reports back through
            // HighscoreDownloaded. The label shows "..." until then.
            StartCoroutine(ScoreManager.Instance.GetHighscores(UserNameManager.UserName, HighscoreDownloaded));
        }

        private void HighscoreDownloaded(DownloadHighscoreResponse response)
        {
            // A null response means there is no usable result, so the label shows "N/A" instead of
            // a rank.
            if (response == null)
            {
                RankLable.text = "N/A";
                return;
            }

            // A negative rank shows "X". Any other rank is printed as a plain number, so 7 shows
            // "7".
            if (response.CurrentRank < 0)
            {
                RankLable.text = "X";
            }
            else
            {
                RankLable.text = String.Format("{0}", response.CurrentRank);
            }
        }

        private void GoToState()
        {
            // The three screen panels are switched off first, so that at most one of them is
            // active after the switch.
            MainMenuPanel.gameObject.SetActive(false);
            InGamePanel.gameObject.SetActive(false);
            GameOverPanel.gameObject.SetActive(false);
            switch (State)
            {
                case GameStateType.MainMenu:
                    DownloadHighScore();
                    MainMenuPanel.gameObject.SetActive(true);
                    break;
                case GameStateType.Playing:
                    InGamePanel.gameObject.SetActive(true);
                    break;
                // The GameOver state activates no panel and leaves all three hidden.
                case GameStateType.GameOver:
                    break;
                // Also covers HighscorePage and the unset value 0, both of which land on the main
                // menu.
                default:
                    MainMenuPanel.gameObject.SetActive(true);
                    break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // "N0" formats with group separators and no decimals, so 12345 shows as "12,345" under
            // an en-US culture.
            ScoreLabel.text = Score.ToString("N0");

            if (Input.GetKeyDown(KeyCode.Escape) && !_isRateQuestionVisible)
            {
                switch (State)
                {
                    case GameStateType.MainMenu:
                        Application.Quit();
                        break;
                    case GameStateType.Playing:
                        break;
                    case GameStateType.GameOver:
                        GoToMenu();
                        break;
                    case GameStateType.HighscorePage:
                        // Escape first closes the change-name sub-panel if it is open. Only a
                        // second press leaves the highscore page.
                        if (HighscorePanel.GetComponent<HighscorePanel>().ChangeUserNamePanelVisible)
                        {
                            HighscorePanel.GetComponent<HighscorePanel>().HideChangeUserName();
                        }
                        else
                        {
                            HideHighscore();
                        }
                        break;
                    default:
                        Application.Quit();
                        break;
                }
            }

        }

        public void GoToMenu()
        {
            if (_isLoading)
            {
                return;
            }

            // The flag is set before the fade starts. The state change and scene load happen in
            // GoToMenuInternal once the reverse tween finishes.
            _isLoading = true;
            FadingPanel.AddOnFinished(GoToMenuInternal);
            FadingPanel.PlayReverse();
        }

        public void Restart()
        {
            if (_isLoading)
            {
                return;
            }

            _isLoading = true;
            GameOver = false;
            FadingPanel.AddOnFinished(PlayInternal);
            FadingPanel.PlayReverse();
        }

        public void Play()
        {
            // Follows the same fade-then-PlayInternal path as Restart, but does not check or set
            // _isLoading.
            FadingPanel.AddOnFinished(PlayInternal);
            FadingPanel.PlayReverse();
        }


        private void GoToMenuInternal()
        {
            // State must be set before LoadScene, so the reloaded scene's Start sees MainMenu. The
            // setter also hides the ad.
            State = GameStateType.MainMenu;
            SceneManager.LoadScene("Main");
        }

        private void PlayInternal()
        {
            // Resets the score before the scene reloads, so the new game's label starts at 0.
            Score = 0;
            State = GameStateType.Playing;
            SceneManager.LoadScene("Main");
        }

        public void Rate()
        {
            if (RateAction != null)
            {
                // The never-ask flag is set only when a rating callback exists, so a missing
                // handler leaves the prompt active.
                NeverAskForRatingAgain = 1;
                RateAction();
            }
           
        }

        public void OpenOtherGames()
        {
            if (OtherGamesAction != null)
            {
                OtherGamesAction();
            }
        }

        public void ShowHighscore()
        {
            HighscorePanel.gameObject.SetActive(true);
            HighscorePanel.GetComponent<TweenAlpha>().PlayForward();
            HighscorePanel.GetComponent<HighscorePanel>().LoadHighscore();
            State = GameStateType.HighscorePage;
        }

        public void HideHighscore()
        {
            var tween = HighscorePanel.GetComponent<TweenAlpha>();
            // The state changes right away, so the ad hides and Escape returns to menu behavior
            // while the panel is still fading out.
            State = GameStateType.MainMenu;
            tween.PlayReverse();
        }

        public void CheckRateQuestion()
        {
            if (NeverAskForRatingAgain > 0)
            {
                return;
            }

            // The counter increments on each call. After nine calls it holds 9, and the tenth
            // makes it 10 and shows the panel. Later calls keep showing it until RemindMeLater
            // resets the counter or NoThanks or Rate sets the flag.
            GamesPlayedForRating ++;
            if (GamesPlayedForRating >= 10)
            {
                ShowRatePanel();
            }
        }

        public void RateNow()
        {
            HideRatePanel();
            Rate();
        }

        public void RemindMeLater()
        {
            // Resetting to 0 means ten more calls to CheckRateQuestion are needed before the panel
            // shows again.
            GamesPlayedForRating = 0;
            HideRatePanel();
        }

        public void NoThanks()
        {
            NeverAskForRatingAgain = 1;
            HideRatePanel();
        }

        private void HideRatePanel()
        {
            // Clearing the flag re-enables Escape handling in Update.
            _isRateQuestionVisible = false;
            RatePanel.GetComponent<TweenAlpha>().PlayReverse();
        }

        public void ShowRatePanel()
        {
            _isRateQuestionVisible = true;
            RatePanel.gameObject.SetActive(true);
            RatePanel.GetComponent<TweenAlpha>().PlayForward();
        }

        public void UserNameChanged(string value)
        {
            // Null or empty input is ignored, so the previous user name stays in place.
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            UserNameManager.UserName = value;
        }
    }
}
