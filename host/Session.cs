/*
 * Drives the game from text commands through one Session. The constructor registers a factory for
 * scene Main, builds the persistent objects, loads Main and runs two frames. Run turns one command
 * into a key press or a direct script call, then advances time. Status reads the current scene's
 * objects on every call. Frames go through RunFrames, which keeps the accumulated game time from
 * running ahead of the real clock.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Plays the engine's part: builds the camera and background, loads scene Main, runs the frames
    /// at 60 per second of game time, paced in real time so that network replies can arrive, and
    /// turns typed commands into a player's taps, keys and button presses.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Each frame is 1/60 of a second, about 0.0167 seconds.
        /// </summary>
        private const float FrameTime = 1f / 60f;

        private readonly Stopwatch _clock = Stopwatch.StartNew();
        /// <summary>
        /// Total simulated time. RunFrames compares it with _clock to decide how long to sleep.
        /// </summary>
        private double _gameTime;

        public Session()
        {
            // The factory must be registered before LoadScene. Every load of Main, including
            // reloads after play or restart, replaces Scene with the new objects.
            Engine.Scenes["Main"] = () => Scene = new MainScene();
            MainScene.BuildPersistent();
            SceneManager.LoadScene("Main");
            RunFrames(2);
        }

        public MainScene Scene { get; private set; }

        /// <summary>Runs one command, then one frame (wait runs its seconds), and answers the status line.</summary>
        public string Run(string command)
        {
            // The command is split only at its first space, so "name Ann Lee" hands on "Ann Lee"
            // whole.
            var parts = command.Trim().Split(' ', 2);
            var text = parts.Length > 1 ? parts[1] : string.Empty;
            var game = Scene.GameState;
            switch (parts[0])
            {
                // The seconds become a rounded frame count; 0.5 gives 30 frames. A value that does
                // not parse falls through to unknown command, and a negative one runs no frames.
                case "wait" when float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    RunFrames((int)Math.Round(seconds / FrameTime));
                    return Status();
                case "tap": Engine.Press(KeyCode.Mouse0); break;
                case "back": Engine.Press(KeyCode.Escape); break;
                case "play": game.Play(); break;
                case "restart": game.Restart(); break;
                case "menu": game.GoToMenu(); break;
                case "highscores": game.ShowHighscore(); break;
                case "rename": Scene.HighscorePanel.ShowChangeUserName(); break;
                case "name":
                    // The change-name panel's submit: the name is handed on, then the panel closes.
                    game.UserNameChanged(text);
                    Scene.HighscorePanel.HideChangeUserName();
                    break;
                case "rate": game.Rate(); break;
                case "ratenow": game.RateNow(); break;
                case "later": game.RemindMeLater(); break;
                case "nothanks": game.NoThanks(); break;
                case "othergames": game.OpenOtherGames(); break;
                case "share": Scene.ShareButton.Share(); break;
                case "sfx": Scene.SfxButton.Toggle(); break;
                case "music": AudioManager.IsMusicOn = !AudioManager.IsMusicOn; break;
                default: return "unknown command: " + command;
            }

            // One frame follows each command so its effects show in the status line.
            RunFrames(1);
            return Status();
        }

        public string Status()
        {
            var game = Scene.GameState;
            var panels = new[]
            {
                ("menu", game.MainMenuPanel), ("ingame", game.InGamePanel), ("gameover", game.GameOverPanel),
                ("highscores", game.HighscorePanel), ("changename", Scene.ChangeUserNamePanel), ("rate", game.RatePanel)
            };
            // State and Score are read from GameState itself rather than from the scene instance.
            var status = string.Format("[state {0}, score {1}, level {2}, best {3} (level {4}), panels: {5}, rank: {6}]",
                GameState.State, GameState.Score, Scene.LevelDifficultyManager.CurrentLevel, Scene.BestScoreLabel.text, Scene.BestLevelLabel.text,
                string.Join(" ", panels.Where(p => IsShown(p.Item2)).Select(p => p.Item1)), game.RankLable.text);
            // The ranked list is added only while the high-score panel is shown.
            return IsShown(game.HighscorePanel)
                ? status + "\nhigh scores (your rank: " + Scene.HighscorePanel.RankLabel.text + "):\n" + Scene.HighscorePanel.HighscoreList.text
                : status;
        }

        private static bool IsShown(UIPanel panel)
        {
            var tween = panel.GetComponent<TweenAlpha>();
            // A panel counts as shown when it is active in the hierarchy and either has no fade or
            // has an alpha above 0.
            return panel.gameObject.activeInHierarchy && (tween == null || tween.value > 0);
        }

        private void RunFrames(int count)
        {
            // The loop stops early once the engine has requested a quit.
            for (var i = 0; i < count && !Engine.QuitRequested; i++)
            {
                Engine.Frame(FrameTime);
                _gameTime += FrameTime;
                // If game time is ahead of the real clock, the loop sleeps off the difference.
                // After 60 frames, for example, game time is 1.0 s, and with 0.2 s elapsed it
                // sleeps 0.8 s. When game time lags, frames run back to back.
                var ahead = _gameTime - _clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }
    }
}
