/*
 * Plays the game end to end through Player, created per test in a using block so it is disposed
 * afterwards. Each test sends commands such as "play", "wait 1" and "tap" through Do, then checks
 * the status text that Do returns, the text in Log and the objects in the scene. Tests also set
 * static game state directly (GameState.GamesPlayedForRating, PointsPerLevel on Player.Scene)
 * partway through a round to reach a case quickly. Answers that come later, such as a rank from
 * the server, are awaited with WaitFor. Score uploads and downloads run as coroutines on the
 * GameState behaviour, and further waits give the engine frames to resume them.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.ServerCommunication;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test for each thing the player does, played through the host. At level 0 a cube
    /// reaches the tower's centre 1.5 s after it spawns; "wait 0.7" then "tap" after a load drops
    /// it far off: a miss.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Single fails the test unless exactly one active object without a parent has a CubeScript
        /// at that moment.
        /// </summary>
        private static Transform MovingCube() =>
            Player.Objects.Single(o => o.GetComponent<CubeScript>() != null && o.activeSelf && o.transform.parent == null).transform;

        [Fact]
        public void StartShowsTheMenuAndTheRankFromTheServer()
        {
            using var player = new Player();
            Assert.Contains("panels: menu, rank: ...]", player.Session.Status());
            // Right after start the rank shows the placeholder "..."; only the later server answer
            // replaces it.
            Assert.Contains("panels: menu, rank: X]", player.WaitFor("rank: X"));
        }

        [Fact]
        public void ARoundDropsCubesPerfectOrCutAndSpeedsUpWithTheLevel()
        {
            using var player = new Player();
            Assert.Contains("state Playing", player.Do("play", "wait 1"));
            // With three points per level, the third point moves the round to level 1, as checked
            // further down.
            player.Scene.LevelDifficultyManager.PointsPerLevel = 3;
            var cube = MovingCube();
            var start = cube.position.x;
            player.Do("wait 1");
            Assert.NotEqual(start, cube.position.x);

            Assert.Contains("score 1, level 0", player.Do("tap"));
            // After a perfect first drop the new target stands on the tower's centre, x = 0 and z
            // = 0.
            Assert.Equal((0f, 0f), (PlayerController.CurrentTarget.position.x, PlayerController.CurrentTarget.position.z));
            Assert.Contains("plays Perfect1", player.Log);

            // Tapping 0.3 s before the centre cuts the cube: the kept part is near 0.7 long, and
            // its centre shifts by half the cut-off, (1 - 0.7) / 2 = 0.15.
            Assert.Contains("score 2", player.Do("wait 1.2", "tap"));
            var cut = PlayerController.CurrentTarget;
            Assert.InRange(cut.localScale.z, 0.65f, 0.75f);
            Assert.Equal((1 - cut.localScale.z) / 2, cut.position.z, 4);
            // The cut-off piece is found on the "Falling" layer; its length is the rest of the
            // unit, about 0.3, and physics moves it.
            var piece = Player.Objects.Single(o => o.activeSelf && o.layer == LayerMask.NameToLayer("Falling"));
            Assert.Equal(1 - cut.localScale.z, piece.transform.localScale.z, 4);
            Assert.False(piece.GetComponent<Rigidbody>().isKinematic);

            // A tap on the centre at level 0 earns the third point, and with three points per
            // level that is level 1.
            Assert.Contains("score 3, level 1", player.Do("wait 1.5", "tap"));
            // Level 1 slides at 1.1 units a second, so the cube is on the centre after 1.5 / 1.1 s.
            Assert.Contains("score 4", player.Do("wait 1.35", "tap"));
            // The second perfect drop in a row grows the target by 0.1 along z.
            Assert.Equal(cut.localScale.z + 0.1f, PlayerController.CurrentTarget.localScale.z, 4);
            Assert.Contains("plays Perfect2", player.Log);
            Assert.Contains("GrowSfx plays Grow", player.Log);
        }

        [Fact]
        public void AMissEndsTheRoundAndSavesTheBest()
        {
            using var player = new Player();
            player.Do("play", "wait 1");
            player.Scene.LevelDifficultyManager.PointsPerLevel = 1;
            // One point is enough for level 1 here. The second tap, only 0.2 s after the first,
            // drops the next cube far off the tower.
            Assert.Contains("state GameOver, score 1, level 1", player.Do("wait 1", "tap", "wait 0.2", "tap"));
            // The game over panel is only expected after a further 0.4 s.
            Assert.Contains("panels: ingame gameover,", player.Do("wait 0.4"));
            Assert.True(player.Scene.Player.HighscoreLabel.activeSelf);
            Assert.Contains("GameOverSfx plays GameOver", player.Log);
            Assert.Contains("Analytics: GameOver Level=1, Score=1", player.Log);

            player.Do("menu");
            Assert.Contains("rank: 1]", player.WaitFor("rank: 1"));
            // The best score must still be shown after Restart, so it has to have been saved.
            player.Restart();
            Assert.Contains("best 1 (level 1)", player.Session.Status());
        }

        [Fact]
        public void RestartStartsFromZeroAndBackGoesToTheMenu()
        {
            using var player = new Player();
            Assert.Contains("state GameOver, score 1", player.Do("play", "wait 2", "tap", "wait 0.2", "tap"));
            // After restart, "wait 0.7" then "tap" is the miss from the class summary, so the
            // round ends with 0 points.
            Assert.Contains("state Playing, score 0", player.Do("restart", "wait 0.7"));
            Assert.Contains("state GameOver, score 0", player.Do("tap"));
            // A round of 0 does not beat the best of 1, so the highscore label stays hidden.
            Assert.False(player.Scene.Player.HighscoreLabel.activeSelf);
            Assert.Contains("state MainMenu, score 0, level 0, best 1 (level 0), panels: menu,", player.Do("back", "wait 0.6"));
        }

        [Fact]
        public void TheHighscorePageListsTheTopAndChangesTheName()
        {
            using var player = new Player();
            var name = UserNameManager.UserName;
            // The upload runs as a coroutine owned by GameState, and the waits that follow let it
            // finish before the page opens.
            player.Scene.GameState.StartCoroutine(ScoreManager.Instance.UploadScore(4, 1, name));
            player.Do("wait 0.5", "highscores");
            var page = player.WaitFor("your rank: 1");
            Assert.Contains("state HighscorePage", page);
            Assert.Contains("(your rank: 1):\n1. " + name + " 4 LVL 1", page);

            Assert.Contains("changename", player.Do("rename"));
            // An empty name leaves the stored name as it was.
            player.Do("name ");
            Assert.Equal(name, UserNameManager.UserName);
            player.Do("rename", "name Ann");
            Assert.Contains("1. Ann 4 LVL 1", player.WaitFor("Ann"));

            player.Do("rename");
            // The first back only closes the rename dialog; the second one leaves the page.
            var status = player.Do("back");
            Assert.Contains("state HighscorePage", status);
            Assert.DoesNotContain("changename", status);
            Assert.Contains("state MainMenu", player.Do("back"));
        }

        [Fact]
        public void ScoreMessagesGoUpAndComeDownEncrypted()
        {
            using var player = new Player();
            DownloadHighscoreResponse response = null;
            player.Scene.GameState.StartCoroutine(ScoreManager.Instance.UploadScore(7, 2, "Ann"));
            player.Do("wait 0.5");
            player.Scene.GameState.StartCoroutine(ScoreManager.Instance.GetHighscores("Ann", r => response = r));
            // At most ten half-second waits, so if no answer comes, response stays null and the
            // next line fails the test.
            for (var i = 0; i < 10 && response == null; i++)
            {
                player.Do("wait 0.5");
            }

            Assert.Equal(1, response.CurrentRank);
            var entry = Assert.Single(response.Top50);
            Assert.Equal(("Ann", 7L, 2L, 1L), (entry.UserName, entry.Score, entry.Level, entry.Rank));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not Base64!")]
        [InlineData("AAECAwQFBgcICQoLDA0ODxAREhMUFRYXGBkaGxwdHh8=")]
        public void AnUnreadableOrMissingReplyShowsNoRank(string reply)
        {
            // A null reply makes the factory give Player no server, so the rank request gets no
            // answer.
            using var player = new Player(port => reply == null ? null : Player.Answering(port, reply));
            Assert.Contains("rank: N/A]", player.WaitFor("N/A"));
        }

        [Fact]
        public void TheRatePromptComesAtTheTenthRound()
        {
            using var player = new Player();
            // Each round misses at once ("wait 0.7" then "tap") and then waits 0.4 s for the game
            // over panels.
            string Round(string start) => player.Do(start, "wait 0.7", "tap", "wait 0.4");

            // From 8, the first round counts 9 with no prompt, and the second counts 10 and shows
            // it; "later" sets the count back to 0.
            GameState.GamesPlayedForRating = 8;
            Assert.Contains("gameover,", Round("play"));
            Assert.Contains("gameover rate,", Round("restart"));
            player.Do("later");
            Assert.Equal(0, GameState.GamesPlayedForRating);

            // From 9, the next round is the tenth. After "ratenow" the store link is opened and
            // the following round shows no prompt.
            GameState.GamesPlayedForRating = 9;
            Assert.Contains("gameover rate,", Round("restart"));
            player.Do("ratenow");
            Assert.Contains("OpenURL: market://", player.Log);
            Assert.Contains("gameover,", Round("restart"));

            // Clearing NeverAskForRatingAgain brings the prompt back; "nothanks" then keeps it
            // away.
            GameState.NeverAskForRatingAgain = 0;
            Assert.Contains("gameover rate,", Round("restart"));
            player.Do("nothanks");
            Assert.Contains("gameover,", Round("restart"));

            player.Do("othergames");
            // "othergames" opens a store link too, which makes two in the log.
            Assert.Equal(2, Regex.Matches(player.Log, "OpenURL: market://").Count);
        }

        [Fact]
        public void ShareWritesAScreenshotAndOpensTheShareSheet()
        {
            using var player = new Player();
            player.Do("share", "wait 0.1");
            var png = Assert.Single(Directory.GetFiles(player.DataPath, "*.png"));
            // These are the first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
            // The platform stub logs each Java construction, so the log shows the screenshot path
            // given to java.io.File.
            Assert.Contains("Android: new java.io.File(" + png + ")", player.Log);
            Assert.Contains("Android: currentActivity.startActivity(android.content.Intent)", player.Log);
        }

        [Fact]
        public void SoundFollowsTheSfxAndMusicSettings()
        {
            using var player = new Player();
            var button = player.Scene.SfxButton;
            player.Do("sfx");
            Assert.False(AudioManager.IsSfxOn);
            Assert.Equal(button.OffColor, button.GetComponent<UIButton>().defaultColor);
            // Only log text written after this point is checked, so sounds from before the toggle
            // do not count.
            var before = player.Log.Length;
            player.Do("play", "wait 2", "tap", "wait 1.2", "tap", "wait 0.2", "tap");
            Assert.DoesNotContain("Sound:", player.Log.Substring(before));
            button = player.Scene.SfxButton;
            player.Do("sfx");
            Assert.Equal(button.OnColor, button.GetComponent<UIButton>().defaultColor);

            player.Do("music");
            Assert.Contains("Sound: AudioManager plays BackgroundMusic", player.Log);
            player.Do("music");
            Assert.Contains("Sound: AudioManager stops", player.Log);
        }

        [Fact]
        public void TheBannerShowsOnlyWhilePlayingAndOnGameOver()
        {
            using var player = new Player();
            string LastAd() => Regex.Matches(player.Log, "Ads: banner (shown|hidden)").Last().Value;

            player.Do("wait 0.1");
            Assert.Equal("Ads: banner hidden", LastAd());
            player.Do("play", "wait 1");
            Assert.Equal("Ads: banner shown", LastAd());
            player.Do("tap");
            // The tap must log the banner as shown once more, which makes two lines in all.
            Assert.Equal(2, Regex.Matches(player.Log, "Ads: banner shown").Count);
            player.Do("menu", "wait 1", "highscores");
            Assert.Equal("Ads: banner hidden", LastAd());
            Assert.Contains("state MainMenu", player.Do("back"));

            player.Do("play", "wait 1");
            // AddComponent runs the plugin's Awake at once, and the wait lets its Start run.
            new GameObject("StartApp").AddComponent<StartAppBackPlugin>();
            player.Do("wait 0.1");
            Assert.Contains("StartApp: loadAd", player.Log);
            Assert.False(UnityEngine.Engine.QuitRequested);
            player.Do("back");
            Assert.True(UnityEngine.Engine.QuitRequested);
        }

        [Fact]
        public void UIManagerFadesInTheGameOverPanel()
        {
            using var player = new Player();
            var panel = player.Scene.GameState.GameOverPanel;
            // The panel is made active first, so the fade has an active object to run on.
            panel.gameObject.SetActive(true);
            player.Scene.UIManager.ShowGameOver();
            player.Do("wait 0.5");
            Assert.Equal(1, panel.GetComponent<TweenAlpha>().value);
        }

        [Fact]
        public void TheUserNameIsMadeUpOnceAndKept()
        {
            using var player = new Player();
            var name = UserNameManager.UserName;
            // The name is "Player_" followed by ten digits, and it stays the same across a
            // restart.
            Assert.Matches(@"^Player_\d{10}$", name);
            player.Restart();
            Assert.Equal(name, UserNameManager.UserName);
        }
    }
}
