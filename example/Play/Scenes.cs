using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ItemType = PlayerScores.ItemType;

namespace Play
{
    /// <summary>
    /// The host's part of loading a scene: creates, in code, the objects and references that the
    /// scripts look up or bind, and wires the buttons as a designer would in the inspector. Art is a
    /// blank placeholder. UI objects are placed in screen pixels.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Keyed by object name and filled by BuildPrefabs. A repeated name replaces the earlier
        /// entry.
        /// </summary>
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// One AudioClip per name, shared by every scene that asks for it.
        /// </summary>
        static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        #region helpers

        static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject o = new GameObject(name);
            // The world position is not kept; the next line sets the local one.
            if (parent) o.transform.SetParent(parent, false);
            // A local position: in canvas pixels under a canvas, and in world units at the root.
            o.transform.localPosition = new Vector3(x, y, 0);
            return o;
        }

        static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
        {
            return Obj(name, parent, x, y).AddComponent<T>();
        }

        static Sprite Blank()
        {
            // Makes a new texture and sprite on each call, so placeholders are never shared.
            return new Texture2D(4, 4).Texture2DToSprite();
        }

        static AudioClip Clip(string name)
        {
            AudioClip clip;
            if (!clips.TryGetValue(name, out clip))
                clips[name] = clip = AudioClip.Create(name, 4410, 1, 44100, false);
            return clip;
        }

        static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            Text t = Add<Text>(name, parent, x, y);
            t.text = text;
            return t;
        }

        /// <summary>
        /// A button with an Image and a caption child; its caption is its label.
        /// </summary>
        static Button Btn(string name, Transform parent, float x, float y, UnityAction click)
        {
            GameObject o = Obj(name, parent, x, y);
            o.AddComponent<Image>();
            ((RectTransform)o.transform).sizeDelta = new Vector2(160, 30);
            Button b = o.AddComponent<Button>();
            // The caption reads the button's own object name, and it is the first child.
            Label("Caption", o.transform, name);
            if (click != null) b.onClick.AddListener(click);
            return b;
        }

        static Text Caption(Component control)
        {
            // Assumes the caption Text is the control's first child, as Btn and Tgl make it.
            return control.transform.GetChild(0).GetComponent<Text>();
        }

        static Toggle Tgl(string name, Transform parent, float y, bool on)
        {
            GameObject o = Obj(name, parent, 0, y);
            o.AddComponent<Image>();
            Toggle t = o.AddComponent<Toggle>();
            // Set before any listener or group exists, so nothing reacts to this value.
            t.isOn = on;
            Label("Caption", o.transform, name);
            return t;
        }

        static Slider Sld(string name, Transform parent, float y, float max)
        {
            Slider s = Add<Slider>(name, parent, 0, y);
            s.minValue = 0;
            s.maxValue = max;
            return s;
        }

        static UIControl Window(string name, Transform canvas, bool main = false)
        {
            GameObject o = Obj(name, canvas, 640, 360);
            o.AddComponent<Image>();
            ((RectTransform)o.transform).sizeDelta = new Vector2(400, 300);
            UIControl w = o.AddComponent<UIControl>();
            w.mainWindow = main;
            w.showControlInTime = 0.02f;
            return w;
        }

        static Transform Canvas(string name)
        {
            return Add<Canvas>(name, null).transform;
        }

        static void Camera()
        {
            Camera cam = Add<Camera>("Main Camera", null, 0, 0);
            // At z = -10 the camera faces sprites at z = 0. An orthographic size of 5 shows 10
            // world units of height.
            cam.transform.position = new Vector3(0, 0, -10);
            cam.orthographic = true;
            cam.orthographicSize = 5;
        }

        static void Stars()
        {
            // Needs prefabs["Star"], so BuildPrefabs must run before any scene is built.
            Add<StarsGenerate>("Stars", null).StarsPrefabs = new[] { prefabs["Star"] };
        }

        static void Music(MusicPlayer.MusicType type)
        {
            GameObject o = Obj("Music", null);
            MusicPlayer player = o.AddComponent<MusicPlayer>();
            player.playType = type;
            // The source sits on the same object as the player that uses it.
            player.soundOut = o.AddComponent<AudioSource>();
        }

        #endregion

        #region prefabs

        static GameObject Prefab(string name, ItemType type)
        {
            GameObject o = Obj(name, null);
            o.AddComponent<SpriteRenderer>().sprite = Blank();
            o.AddComponent<CircleCollider2D>().radius = 0.5f;
            Item item = o.AddComponent<Item>();
            item.prefabName = name;
            item.m_itemType = type;
            // Scripts load these under "Prefabs/" followed by the name.
            Register("Prefabs/" + name, o);
            return o;
        }

        static void Register(string path, GameObject o)
        {
            prefabs[o.name] = o;
            EngineHost.RegisterAsset(path, o);
        }

        /// <summary>
        /// The prefabs and sound clips that the scripts load by path or get in the inspector.
        /// </summary>
        public static void BuildPrefabs()
        {
            // Several prefabs share ItemKillHealth: Mine, Asteroid, Fragment, Enemy and Bullet.
            Prefab("DiamondRed", ItemType.ItemDiamondRed);
            Prefab("DiamondGreen", ItemType.ItemDiamondGreen);
            Prefab("DiamondBlue", ItemType.ItemDiamondBlue);
            Prefab("SkullRed", ItemType.ItemKillDiamondRed);
            Prefab("SkullGreen", ItemType.ItemKillDiamondGreen);
            Prefab("SkullBlue", ItemType.ItemKillDiamondBlue);
            Prefab("Mine", ItemType.ItemKillHealth);
            Prefab("Health", ItemType.ItemBonusHealth);
            Prefab("BonusBomb", ItemType.ItemBonusBomb);
            Prefab("BonusMagnet", ItemType.ItemBonusMagnet);
            Prefab("BonusSpeeding", ItemType.ItemBonusSpeeding);
            Prefab("BonusIncrease", ItemType.ItemBonusIncrease);
            Prefab("BonusDisableSkull", ItemType.ItemBonusDisableSkull);
            Prefab("Collector", ItemType.ItemDiamondCollector);

            GameObject asteroid = Prefab("Asteroid", ItemType.ItemKillHealth);
            asteroid.AddComponent<AutoParticle>().particles = new[] { Prefab("Fragment", ItemType.ItemKillHealth) };
            Add<ModelRotate>("Model", asteroid.transform);

            GameObject enemy = Prefab("Enemy", ItemType.ItemKillHealth);
            Add<Weapon>("Gun", enemy.transform).bullet = Prefab("Bullet", ItemType.ItemKillHealth);
            Add<ModelRotate>("Model", enemy.transform);

            GameObject shockWave = Obj("ShockWave", null);
            shockWave.AddComponent<SpriteRenderer>().sprite = Blank();
            shockWave.AddComponent<AutoSize>();
            Register("Prefabs/ShockWave", shockWave);

            GameObject hint = Obj("UIHintStyle", null);
            hint.AddComponent<Image>();
            Label("HintText", hint.transform, "");
            Register("Prefabs/UI/UIHintStyle", hint);

            GameObject spark = Obj("Spark", null);
            spark.AddComponent<SpriteRenderer>().sprite = Blank();
            // Spark and Star are not registered as assets. Scripts get them only through the
            // fields set by the scene builders.
            prefabs["Spark"] = spark;

            GameObject star = Obj("Star", null);
            star.AddComponent<SpriteRenderer>().sprite = Blank();
            star.AddComponent<Star>();
            prefabs["Star"] = star;

            // Only these clips can be loaded by path; the others reach their scripts through
            // fields.
            foreach (string name in new[] { "Explode_0", "Explode_1", "Explode_2", "DiamondApplying", "BonusApplying", "EffectPing" })
                EngineHost.RegisterAsset("Audio/SoundClips/" + name, Clip(name));
        }

        static GameObject[] Prefabs(params string[] names)
        {
            // A name that BuildPrefabs did not build throws KeyNotFoundException.
            return Array.ConvertAll(names, n => prefabs[n]);
        }

        #endregion

        #region MainMenu

        public static void BuildMainMenu()
        {
            Camera();
            Transform canvas = Canvas("Canvas");
            UISetLocalization loc = Add<UISetLocalization>("Localization", null);

            Image background = Add<Image>("Background", canvas, 640, 360);
            UIControlChangeScreenImage screens = background.gameObject.AddComponent<UIControlChangeScreenImage>();
            screens.screens = new[] { Blank(), Blank() };
            screens.changeColor = new Color(0.2f, 0.2f, 0.4f);
            Add<Image>("Logo", canvas, 640, 620).gameObject.AddComponent<UIControlGameScreen>();
            Label("Version", canvas, "", 1220, 20).gameObject.AddComponent<UIOutVersion>();
            Animate sparkle = Add<SpriteRenderer>("Sparkle", null, -6, 3).gameObject.AddComponent<Animate>();
            sparkle.sprites = new[] { Blank(), Blank() };
            sparkle.loop = true;
            MoonAutoAnimate moon = Add<MoonAutoAnimate>("Moon", null, 6, 3);
            moon.sun = Obj("Sun", moon.transform, 0, 2).transform;

            UIControl main = Window("MainWindow", canvas, true);
            UIControl play = Window("PlayWindow", canvas);
            UIControl mode = Window("GameModeWindow", canvas);
            UIControl options = Window("OptionsWindow", canvas);
            UIControl scores = Window("ScoresWindow", canvas);
            UIControl help = Window("HelpWindow", canvas);
            UIControl about = Window("AboutWindow", canvas);
            // hints and names have six entries each, while targets has five.
            string[] hints = { "Start a game", "Settings", "Best scores", "How to play", "Credits", "Leave the game" };
            UIControl[] targets = { play, options, scores, help, about };
            string[] names = { "Play", "Options", "Scores", "Help", "About", "Quit" };
            Button[] mainButtons = new Button[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Quit's index falls past the end of targets, so it gets null.
                UIControl target = i < targets.Length ? targets[i] : null;
                // Each pass captures its own target, so every button opens its own window. The y
                // values run 100, 60, 20, -20, -60, -100. The sixth name, Quit, has no target and
                // quits instead.
                mainButtons[i] = Btn(names[i], main.transform, 0, 100 - 40 * i, target ? () => main.ShowWindow(target) : (UnityAction)main.SendApplicationQuit);
                mainButtons[i].gameObject.AddComponent<UIHint>().textHint = hints[i];
            }
            // These indexes follow the order of names.
            loc.MainMenuPlay = Caption(mainButtons[0]);
            loc.MainMenuOption = Caption(mainButtons[1]);
            loc.MainMenuScores = Caption(mainButtons[2]);
            loc.MainMenuHelp = Caption(mainButtons[3]);
            loc.MainMenuAbout = Caption(mainButtons[4]);
            loc.MainMenuQuit = Caption(mainButtons[5]);

            // Play: new game or the saved one
            UIControlSaveLoadGame saveLoad = play.gameObject.AddComponent<UIControlSaveLoadGame>();
            loc.MainPlayNewGame = Caption(Btn("NewGame", play.transform, 0, 60, () => play.ShowWindow(mode)));
            saveLoad.loadButton = Btn("LoadGame", play.transform, 0, 20, saveLoad.LoadGame);
            loc.MainPlayLoadGame = Caption(saveLoad.loadButton);
            loc.MainPlayBack = Caption(Btn("Back", play.transform, 0, -20, () => play.ShowWindow(main)));

            // Game mode: infinity or a difficulty
            Toggle infinity = Tgl("Infinity", mode.transform, 100, false);
            loc.MainDifficultInfinity = Caption(infinity);
            RectTransform difficulty = (RectTransform)Obj("Difficulty", mode.transform, 0, 20).transform;
            difficulty.sizeDelta = new Vector2(300, 100);
            ToggleGroup group = Add<ToggleGroup>("Toggles", difficulty);
            Toggle[] levels = { Tgl("Easy", group.transform, 30, true), Tgl("Middle", group.transform, 0, false), Tgl("Hard", group.transform, -30, false) };
            // The toggles join the group after Easy was set on, so Easy stays the selected level.
            foreach (Toggle level in levels) level.group = group;
            loc.MainDifficultEasy = Caption(levels[0]);
            loc.MainDifficultMiddle = Caption(levels[1]);
            loc.MainDifficultHard = Caption(levels[2]);
            UIControlGameMode gameMode = mode.gameObject.AddComponent<UIControlGameMode>();
            gameMode.thisWindow = mode;
            gameMode.inpChecked = infinity;
            gameMode.contentSelectType = difficulty;
            gameMode.toggles = group;
            // No listener is added here; the button is handed to UIControlGameMode.
            gameMode.playButton = Btn("PlayGame", mode.transform, 0, -60, null);
            loc.MainDifficultPlay = Label("ModeTitle", mode.transform, "", 0, 130);
            loc.MainDifficultBack = Caption(Btn("Back", mode.transform, 0, -100, () => mode.ShowWindow(play)));

            BuildOptions(options, main, loc);

            // Scores board and the entry of a new score
            Scores board = scores.gameObject.AddComponent<Scores>();
            loc.MainScoresLabel = Label("ScoresTitle", scores.transform, "", 0, 130);
            board.content = (RectTransform)Obj("ScoreContent", scores.transform).transform;
            board.outScoreList = Label("ScoreList", board.content, "");
            // Read while the scene is built, so a missing file throws and stops the build.
            // BaseDirectory ends with a separator, so the path joins directly.
            board.devScoreData = new TextAsset(File.ReadAllText(AppContext.BaseDirectory + "Assets/DevScores.xml"));
            loc.MainScoresOk = Caption(Btn("Ok", scores.transform, -80, -130, () => scores.ShowWindow(main)));
            // A sibling of the windows under the canvas, not a child of ScoresWindow.
            GameObject entryObject = Obj("ScoreEntry", canvas, 640, 360);
            UIControlScoreMode entry = entryObject.AddComponent<UIControlScoreMode>();
            // entry must exist before this line, since the listener binds to that instance.
            loc.MainScoresReset = Caption(Btn("Reset", scores.transform, 80, -130, entry.ResetScores));
            loc.MainYourScoresLabel = Label("YourScoresTitle", entryObject.transform, "", 0, 80);
            entry.outScores = Label("YourScore", entryObject.transform, "", 0, 40);
            entry.inpUserName = Add<InputField>("UserName", entryObject.transform);
            entry.inpUserName.placeholder = Label("Placeholder", entry.inpUserName.transform, "");
            entry.showing = main;
            entry.clipErrorText = Clip("ErrorText");
            loc.MainYourScoresSave = Caption(Btn("Save", entryObject.transform, -80, -40, entry.AddNewScore));
            loc.MainYourScoresCancel = Caption(Btn("Cancel", entryObject.transform, 80, -40, entry.CancelScore));

            // Help: the guide of items
            UIControlIntroductionItems guide = help.gameObject.AddComponent<UIControlIntroductionItems>();
            guide.window = help;
            loc.MainHelpLabel = Label("HelpTitle", help.transform, "", 0, 130);
            guide.outItemName = Label("ItemName", help.transform, "", 0, 100);
            guide.ThumbnailWindowBox = (RectTransform)Obj("Thumbnail", help.transform, 0, 40).transform;
            guide.outItemDescription = Label("ItemDescription", help.transform, "", 0, -20);
            guide.outItemPageInfo = Label("ItemPage", help.transform, "", 0, -60);
            // Prev and Next get no listener here; they are handed to the guide.
            guide.buttonPrev = Btn("Prev", help.transform, -120, -100, null);
            guide.buttonNext = Btn("Next", help.transform, 120, -100, null);
            loc.MainHelpBack = Caption(Btn("Back", help.transform, 0, -130, () => help.ShowWindow(main)));

            // About: the credits scroll
            UIControlCredits credits = about.gameObject.AddComponent<UIControlCredits>();
            credits.thisWindow = about;
            credits.scrollControl = Add<ScrollRect>("CreditsScroll", about.transform, 0, 20);
            credits.scrollControl.viewport = (RectTransform)Obj("Viewport", credits.scrollControl.transform).transform;
            credits.outText = Label("Credits", credits.scrollControl.viewport, "");
            loc.MainAboutBack = Caption(Btn("Back", about.transform, 0, -130, () => about.ShowWindow(main)));

            Stars();
            Music(MusicPlayer.MusicType.MainMenu);
        }

        static void BuildOptions(UIControl options, UIControl main, UISetLocalization loc)
        {
            Transform t = options.transform;
            UIConfiguration config = options.gameObject.AddComponent<UIConfiguration>();
            loc.MainOptionLabel = Label("OptionsTitle", t, "", 0, 140);
            loc.MainOptionMusicVolume = Label("MusicLabel", t, "", -100, 110);
            // Both volume sliders run from 0 to 1.
            config.inpMusic = Sld("MusicVolume", t, 110, 1);
            loc.MainOptionSoundVolume = Label("SoundLabel", t, "", -100, 80);
            config.inpSound = Sld("SoundVolume", t, 80, 1);
            config.inpFullScreen = Tgl("FullScreen", t, 50, false);
            loc.MainOptionFullscreen = Caption(config.inpFullScreen);
            config.inpVibrationEngine = Tgl("VibrationEngine", t, 20, false);
            loc.MainOptionVibrationEngine = Caption(config.inpVibrationEngine);
            loc.MainOptionLanguage = Label("LanguageLabel", t, "", -100, -10);
            config.inpLanguage = Add<Dropdown>("Language", t, 0, -10);
            loc.MainOptionResolution = Label("ResolutionLabel", t, "", -100, -40);
            config.inpResolution = Add<Dropdown>("Resolution", t, 0, -40);
            config.hintObject = Obj("OptionsHint", t, 150, 140);
            Label("HintMessage", config.hintObject.transform, "Change the settings here; they are kept when you quit.");
            config.hintTarget = Btn("HintTarget", config.hintObject.transform, 0, -20, null).gameObject;

            GameObject panel = Obj("StarsPanel", t, 0, -80);
            StarsGenerateControl stars = panel.AddComponent<StarsGenerateControl>();
            stars.outInfo = Label("StarsInfo", panel.transform, "", -150, 0);
            // The star count slider runs from 0 to 1000.
            stars.inpMaxSizeCount = Sld("StarsCount", panel.transform, 0, 1000);
            stars.inpGUID = Add<Dropdown>("StarsLayout", panel.transform, 150, 0);
            stars.buttonGenerate = Btn("Generate", panel.transform, -120, -30, null);
            stars.buttonAddGUID = Btn("AddLayout", panel.transform, 0, -30, null);
            stars.buttonDeleteGUID = Btn("DeleteLayout", panel.transform, 120, -30, null);

            // The Back button's caption is the one localized as MainOptionSaveOption.
            loc.MainOptionSaveOption = Caption(Btn("Back", t, 0, -140, () => options.ShowWindow(main)));
        }

        #endregion

        public static void BuildLoad()
        {
            Camera();
            Transform canvas = Canvas("Canvas");
            ShowScene show = Add<ShowScene>("Loader", canvas, 640, 360);
            show.outDrawValue = Sld("Progress", show.transform, 0, 1);
            show.outTextValue = Label("ProgressText", show.transform, "", 0, 30);
        }

        #region Levels

        public static void BuildLevels()
        {
            Camera();
            UISetLocalization loc = Add<UISetLocalization>("Localization", null);
            Transform gui = Canvas("GUI");
            PlayerScores scores = Add<PlayerScores>("PlayerScores", null);
            scores.outDiamondRed = Label("RedCount", gui, "0", 60, 690);
            scores.outDiamondGreen = Label("GreenCount", gui, "0", 140, 690);
            scores.outDiamondBlue = Label("BlueCount", gui, "0", 220, 690);
            scores.outHealth = Sld("Health", gui, 650, 1);
            // Sld sets only y, so x is set here afterwards.
            scores.outHealth.transform.localPosition = new Vector3(140, 650, 0);
            // Starts full, to match the "100%" text.
            scores.outHealth.value = 1;
            scores.outHealth.fillRect = Add<Image>("HealthFill", scores.outHealth.transform).rectTransform;
            scores.outHealthText = Label("HealthText", gui, "100%", 260, 650);
            scores.previewIncrease = Add<Image>("PreviewIncrease", gui, 1000, 690);
            scores.previewMagnet = Add<Image>("PreviewMagnet", gui, 1060, 690);
            scores.previewSpeeding = Add<Image>("PreviewSpeeding", gui, 1120, 690);
            scores.previewDisableSkull = Add<Image>("PreviewDisableSkull", gui, 1180, 690);
            scores.particles = Prefabs("Spark");
            scores.m_textFont = new Font();
            Obj("HintInfo", gui);
            Text time = Label("Timer", gui, "", 640, 690);
            Text shotHint = Label("ScreenShotHint", gui, "", 640, 60);
            // The same Text is both localized and used as the screenshot hint below.
            loc.GameScreenShotSave = shotHint;

            Player player = Add<Player>("Player", null, 0, -3);
            // Tagged "Player" so that it can be looked up by tag.
            player.gameObject.tag = "Player";
            player.gameObject.AddComponent<SpriteRenderer>().sprite = Blank();
            player.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
            player.playerDrawer = Obj("Drawer", player.transform);
            player.playerDrawer.AddComponent<SpriteRenderer>().sprite = Blank();
            Animate flame = Add<Animate>("Flame", player.playerDrawer.transform, 0, -0.6f);
            flame.gameObject.AddComponent<SpriteRenderer>();
            flame.sprites = new[] { Blank(), Blank() };
            flame.loop = true;
            player.pointerUp = Obj("PointerUp", player.transform, 0, 1);
            player.pointerLeft = Obj("PointerLeft", player.transform, -1, 0);
            player.pointerRight = Obj("PointerRight", player.transform, 1, 0);
            player.pointerDown = Obj("PointerDown", player.transform, 0, -1);
            player.shockWave = prefabs["ShockWave"];
            player.btup = Btn("Up", gui, 1160, 140, null);
            player.btleft = Btn("Left", gui, 1100, 100, null);
            player.btright = Btn("Right", gui, 1220, 100, null);
            player.btdown = Btn("Down", gui, 1160, 60, null);

            // Pause menu
            UIControl menu = Window("PauseMenu", gui);
            Pause pause = Add<Pause>("Pause", null);
            pause.menu = menu;
            loc.GameMenuPauseLabel = Label("PauseTitle", menu.transform, "", 0, 120);
            loc.GameMenuResume = Caption(Btn("Resume", menu.transform, 0, 80, () => pause.SetPause(false)));
            loc.GameMenuRestart = Caption(Btn("Restart", menu.transform, 0, 40, () => menu.RestartScene(true)));
            UIControlSaveLoadGame saveLoad = menu.gameObject.AddComponent<UIControlSaveLoadGame>();
            // saveLoad is added first, so both listeners bind to that instance.
            saveLoad.saveButton = Btn("SaveGame", menu.transform, 0, 0, saveLoad.SaveGame);
            saveLoad.loadButton = Btn("LoadGame", menu.transform, 0, -40, saveLoad.LoadGame);
            loc.GameMenuSaveGame = Caption(saveLoad.saveButton);
            loc.GameMenuLoadGame = Caption(saveLoad.loadButton);
            loc.GameMenuExit = Caption(Btn("Exit", menu.transform, 0, -80, () => menu.ShowSceneWithProgress("MainMenu")));

            // The score window, outside "GUI" (the end of a round hides "GUI")
            UIControl window = Window("ScoreWindow", Canvas("ScoreCanvas"));
            GameObject playingObject = Obj("PlayingScores", null);
            // The AudioSource sits on the same object as PlayingScores.
            playingObject.AddComponent<AudioSource>();
            PlayingScores playing = playingObject.AddComponent<PlayingScores>();
            playing.thisWindow = window;
            playing.particles = Prefabs("Spark");
            playing.updateScoreClip = Clip("UpdateScore");
            loc.GameScoreLabel = Label("ScoreTitle", window.transform, "", 0, 130);
            playing.indexDiamondRedText = Label("RedScore", window.transform, "0", 0, 90);
            playing.indexDiamondGreenText = Label("GreenScore", window.transform, "0", 0, 60);
            playing.indexDiamondBlueText = Label("BlueScore", window.transform, "0", 0, 30);
            playing.indexDiamondBuildScores = Label("TotalScore", window.transform, "0", 0, 0);
            playing.hover = Add<Image>("Hover", window.transform, -100, 90);
            playing.gameOver = Label("GameOver", window.transform, "", 0, -30);
            playing.skipButton = Btn("Skip", window.transform, -120, -100, null);
            loc.GameScoreSkip = Caption(playing.skipButton);
            // Of the three buttons, only Replay gets a listener here.
            loc.GameScoreReplay = Caption(Btn("Replay", window.transform, 0, -100, () => window.RestartScene(true)));
            playing.exitButton = Btn("ExitToMenu", window.transform, 120, -100, null);
            loc.GameScoreExit = Caption(playing.exitButton);

            // The generator before the game mode: a loaded game's time must survive PlayGameMode.Start
            ItemGenerator generator = Add<ItemGenerator>("ItemGenerator", null);
            generator.diamondPrefabs = Prefabs("DiamondRed", "DiamondGreen", "DiamondBlue");
            generator.killSkullPrefabs = Prefabs("SkullRed", "SkullGreen", "SkullBlue");
            generator.killAsteroidPrefabs = Prefabs("Asteroid");
            generator.killEnemyPrefabs = Prefabs("Enemy");
            generator.killPrefabs = Prefabs("Mine");
            generator.healthPrefabs = Prefabs("Health");
            generator.bonusPrefabs = Prefabs("BonusBomb", "BonusMagnet", "BonusSpeeding", "BonusIncrease", "BonusDisableSkull", "Collector");
            generator.killAsteroidSpawnTime = 4;
            // Added after ItemGenerator, as the note above requires.
            PlayGameMode timer = Add<PlayGameMode>("PlayGameMode", null);
            timer.outTime = time;
            timer.clipTimePick = Clip("TimePick");

            ScreenShot shot = Add<ScreenShot>("ScreenShot", null);
            shot.hint = shotHint.rectTransform;
            shot.screenClip = Clip("Screen");
            Stars();
            Music(MusicPlayer.MusicType.Game);
        }

        #endregion
    }
}
