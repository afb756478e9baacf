/*
 * Builds every object of scene Main in code and wires each script field to the objects it needs.
 * The constructor creates the objects in dependency order, so panels, labels and cubes exist
 * before the scripts that point at them. It then hands the same instances to several scripts:
 * GameState, UIManager and the player share one set of panels. BuildPersistent is separate and
 * static, and Session calls it once before the first load of Main. The private helpers Add, Panel,
 * Clip, Sound and ShareCamera create a named GameObject, or a clip, with the components and
 * starting values that each kind of object needs.
 */
using Assets.Scripts;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Scene Main, built in code: the objects, and the fields that the scripts read, as the editor
    /// would have set them. Clips and sprites are blank placeholders with names.
    /// </summary>
    public class MainScene
    {
        /// <summary>
        /// Session reads several of these references to carry out commands and to build its status
        /// line.
        /// </summary>
        public readonly GameState GameState;
        public readonly PlayerController Player;
        public readonly HighscorePanel HighscorePanel;
        public readonly LevelDifficultyManager LevelDifficultyManager;
        public readonly UIManager UIManager;
        public readonly ShareButton ShareButton;
        public readonly SfxButton SfxButton;
        public readonly UIPanel ChangeUserNamePanel;
        public readonly UILabel BestScoreLabel;
        public readonly UILabel BestLevelLabel;

        public MainScene()
        {
            GameState = Add<GameState>("GameState");
            // The fade panel is a root object with alpha 1 and a half-second duration.
            GameState.FadingPanel = Add<TweenAlpha>("FadingPanel");
            GameState.FadingPanel.duration = 0.5f;
            GameState.FadingPanel.value = 1;
            // The main menu panel has no TweenAlpha, so Session.IsShown counts it as shown
            // whenever it is active.
            GameState.MainMenuPanel = Add<UIPanel>("MainMenuPanel");
            // Each Panel starts inactive. The in-game panel's alpha of 1 therefore matters only
            // once it is activated, and the other panels also need their alpha to rise above 0
            // before IsShown reports them.
            GameState.InGamePanel = Panel("InGamePanel", 1);
            GameState.GameOverPanel = Panel("GameOverPanel", 0);
            GameState.HighscorePanel = Panel("HighscorePanel", 0);
            GameState.RatePanel = Panel("RatePanel", 0);
            GameState.ScoreLabel = Add<UILabel>("ScoreLabel");
            GameState.RankLable = Add<UILabel>("RankLabel");

            // The HighscorePanel script sits on the same GameObject as GameState's high-score
            // panel, so it is activated and deactivated together with that panel.
            HighscorePanel = GameState.HighscorePanel.gameObject.AddComponent<HighscorePanel>();
            // These three objects are children of the high-score panel, so they are inactive in
            // the hierarchy while it is hidden.
            HighscorePanel.HighscoreList = Add<UILabel>("HighscoreList", GameState.HighscorePanel.transform);
            HighscorePanel.RankLabel = Add<UILabel>("HighscoreRankLabel", GameState.HighscorePanel.transform);
            HighscorePanel.ChangeUserNamePanel = ChangeUserNamePanel = Add<UIPanel>("ChangeUserNamePanel", GameState.HighscorePanel.transform);
            // The change-name panel starts closed. Session lists it only when it and its parent
            // high-score panel are both active.
            ChangeUserNamePanel.gameObject.SetActive(false);

            // SetCubes is one parent transform that both the spawner and the player are given.
            var setCubes = new GameObject("SetCubes").transform;
            var cubePrefab = new GameObject("Cube");
            cubePrefab.AddComponent<CubeScript>();
            cubePrefab.AddComponent<Renderer>();
            cubePrefab.AddComponent<Collider>();
            // The cube template is kept inactive, carrying CubeScript, a Renderer and a Collider,
            // and is handed to the spawner as CubePrefab.
            cubePrefab.SetActive(false);

            var spawner = Add<CubeSpawner>("CubeSpawner");
            spawner.transform.position = new Vector3(0, 0.2f, 0);
            spawner.SetCubes = setCubes;
            spawner.CubePrefab = cubePrefab;
            // Four spawn points sit 1.5 units from the spawner along +x, +z, -x and -z. The first,
            // for example, has local position (1.5, 0, 0), which gives world position (1.5, 0.2,
            // 0) under the spawner.
            foreach (var point in new[] { new Vector3(1.5f, 0, 0), new Vector3(0, 0, 1.5f), new Vector3(-1.5f, 0, 0), new Vector3(0, 0, -1.5f) })
            {
                var spawnPoint = new GameObject("SpawnPoint").transform;
                spawnPoint.SetParent(spawner.transform, false);
                spawnPoint.localPosition = point;
            }

            Player = Add<PlayerController>("PlayerController");
            Player.gameObject.AddComponent<AudioSource>();
            // The player fades the same TweenAlpha that Panel put on the game-over panel, which
            // GameState and UIManager also reference.
            Player.GameOverPanel = GameState.GameOverPanel.GetComponent<TweenAlpha>();
            Player.SetCubesObject = setCubes;
            // MainCube is a Renderer under SetCubes, scaled to a flat 1 by 0.2 by 1 slab.
            Player.MainCube = Add<Renderer>("MainCube", setCubes).transform;
            Player.MainCube.localScale = new Vector3(1, 0.2f, 1);
            Player.CameraRigTransform = new GameObject("CameraRig").transform;
            Player.PerfectHit = Add<PerfectHit>("PerfectHit");
            // PerfectHit.Show and Update call GetComponent<Renderer>(), so this object needs a
            // Renderer. It starts inactive until Show activates it.
            Player.PerfectHit.gameObject.AddComponent<Renderer>();
            Player.PerfectHit.gameObject.SetActive(false);
            Player.BlobSfx = Add<BlobSfx>("BlobSfx");
            Player.BlobSfx.gameObject.AddComponent<AudioSource>();
            // BlobSfx gets its own AudioSource and three named clips.
            Player.BlobSfx.BubbleSounds = new[] { Clip("Blob1"), Clip("Blob2"), Clip("Blob3") };
            Player.GameOverSfx = Sound("GameOverSfx", "GameOver");
            Player.GrowSfx = Sound("GrowSfx", "Grow");
            Player.PerfectHitClips = new[] { Clip("Perfect1"), Clip("Perfect2"), Clip("Perfect3"), Clip("Perfect4"), Clip("Perfect5") };
            Player.CameraRotateZ = Add<Animator>("CameraRotateZ");
            Player.CameraRotateY = Add<Animator>("CameraRotateY");
            // The share labels and the new-high-score marker are children of the game-over panel,
            // so they are hidden whenever that panel is inactive.
            Player.ShareLevelText = Add<UILabel>("ShareLevelText", GameState.GameOverPanel.transform);
            Player.ShareScoreText = Add<UILabel>("ShareScoreText", GameState.GameOverPanel.transform);
            Player.CubeSpawner = spawner;
            Player.HighscoreLabel = new GameObject("NewHighscoreLabel");
            Player.HighscoreLabel.transform.SetParent(GameState.GameOverPanel.transform, false);
            Player.HighscoreLabel.SetActive(false);

            LevelDifficultyManager = Add<LevelDifficultyManager>("LevelDifficultyManager");
            // Sound with a null clip gives an AudioSource without a clip. The AudioManager keeps
            // its music clip in BackgroundMusic.
            Sound("AudioManager", null).gameObject.AddComponent<AudioManager>().BackgroundMusic = Clip("BackgroundMusic");
            Sound("DoNotDestroyOnLoad", null).gameObject.AddComponent<DoNotDestroyOnLoadScript>();

            UIManager = Add<UIManager>("UIManager");
            // UIManager receives the very panel instances GameState holds, so both scripts act on
            // the same objects.
            UIManager.MainMenuPanel = GameState.MainMenuPanel;
            UIManager.InGamePanel = GameState.InGamePanel;
            UIManager.GameOverPanel = GameState.GameOverPanel;

            ShareButton = Add<ShareButton>("ShareButton");
            // Each button script gets a UIButton next to it on the same object.
            ShareButton.gameObject.AddComponent<UIButton>();
            ShareButton.ShareCameraWithUI = ShareCamera("ShareCameraWithUI");
            ShareButton.ShareCameraWithoutUI = ShareCamera("ShareCameraWithoutUI");

            SfxButton = Add<SfxButton>("SfxButton");
            SfxButton.gameObject.AddComponent<UIButton>();
            // The on colour is white, and the off colour is a mid grey at half intensity in each
            // channel.
            SfxButton.OnColor = new Color(1, 1, 1);
            SfxButton.OffColor = new Color(0.5f, 0.5f, 0.5f);

            // Session reports the text of these two labels as the best score and the best level.
            BestScoreLabel = Add<UILabel>("DisplayHighscore");
            BestScoreLabel.gameObject.AddComponent<DisplayHighscore>();
            BestLevelLabel = Add<UILabel>("DisplayLevel");
            BestLevelLabel.gameObject.AddComponent<DisplayLevel>();
        }

        /// <summary>
        /// The main camera and the background, built once at start, outside Main: the background
        /// keeps itself across loads, and the camera is kept with it.
        /// </summary>
        public static void BuildPersistent()
        {
            // Camera.main is set directly, and the camera is kept across scene loads together with
            // the background.
            Camera.main = Add<Camera>("Main Camera");
            Object.DontDestroyOnLoad(Camera.main);

            var background = Add<SpriteRenderer>("Background");
            // The background sprite is a named blank with 2 by 2 bounds.
            background.sprite = new Sprite { name = "Background", bounds = new Bounds { size = new Vector3(2, 2, 0) } };
            // The material carries two colours, under _Color and _Color2.
            background.material.SetColor("_Color", new Color(0.3f, 0.3f, 0.5f));
            background.material.SetColor("_Color2", new Color(0.5f, 0.3f, 0.3f));
            background.gameObject.AddComponent<BackgroundColor>();
            background.gameObject.AddComponent<BackgroundResizer>();
        }

        /// <summary>
        /// Creates a GameObject named name and parents it without keeping world position, so it
        /// sits at the parent's origin; a null parent leaves it at the root. The new component of
        /// type T is returned.
        /// </summary>
        private static T Add<T>(string name, Transform parent = null) where T : Component, new()
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent, false);
            return gameObject.AddComponent<T>();
        }

        /// <summary>A hidden panel that fades in and out, starting at the alpha given.</summary>
        private static UIPanel Panel(string name, float alpha)
        {
            var panel = Add<UIPanel>(name);
            var tween = panel.gameObject.AddComponent<TweenAlpha>();
            // Panel fades take 0.3 seconds, shorter than the 0.5 of the main fade panel.
            tween.duration = 0.3f;
            tween.value = alpha;
            panel.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// A clip is only a named placeholder.
        /// </summary>
        private static AudioClip Clip(string name) => new AudioClip { name = name };

        private static AudioSource Sound(string name, string clip)
        {
            var source = Add<AudioSource>(name);
            // A null clip name leaves the source without a clip.
            source.clip = clip == null ? null : Clip(clip);
            return source;
        }

        private static Camera ShareCamera(string name)
        {
            var camera = Add<Camera>(name);
            // Share cameras start disabled and render into a 540 by 960 texture with a 24-bit
            // depth buffer.
            camera.enabled = false;
            camera.targetTexture = new RenderTexture(540, 960, 24);
            return camera;
        }
    }
}
