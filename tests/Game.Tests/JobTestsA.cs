using System;
using System.IO;
using System.Linq;
using System.Xml;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTestsA
{
    public JobTestsA()
    {
        // A round that another test ended leaves the game in score mode: the menu would open on the score entry.
        Variable.scoreMode = false;
    }

    /// <summary>
    /// Looked up by name on every use, because a new game or a replay brings a new Player object.
    /// </summary>
    static Vector3 CraftAt { get { return Game.Find("Player").transform.position; } }

    /// <summary>
    /// Places a pick-up on the craft and runs the frame in which the craft takes it.
    /// </summary>
    static void PickUp(params string[] prefabs)
    {
        // Spawned exactly on the craft, so the contact happens in the very next frame.
        foreach (string prefab in prefabs) Game.Spawn(prefab, CraftAt);
        Game.Run("wait 0.03");
    }

    static string LastInfo()
    {
        Transform hint = Game.Find("HintInfo").transform;
        // The newest info line is the last child.
        return hint.GetChild(hint.childCount - 1).GetComponent<Text>().text;
    }

    [Fact]
    public void SettingsAndTheDismissedHintAreKeptForTheNextStart()
    {
        string home = Directory.CreateDirectory(Path.Combine(Game.Profile, "home-settings")).FullName;
        // The language's index is what the Language dropdown takes as its value.
        int russian = Array.IndexOf(Variable.GetLanguageNames(), "Русский");
        string first = Game.RunPlay(home, "click Options", "wait 2", "show", "set MusicVolume 0.25",
            "set Language " + russian, "click VibrationEngine", "click HintTarget", "wait 0.5", "quit");
        Assert.Contains("button HintTarget", first);

        XmlDocument config = new XmlDocument();
        config.Load(Path.Combine(home, ".config/unity3d/Play/config.xml"));
        XmlElement root = config["Configuration"];
        Assert.Equal("0.25", root["MusicVolume"].GetAttribute("value"));
        Assert.Equal("Русский", root["Language"].GetAttribute("LanguageName"));
        Assert.Equal("True", root["GameSettings"].GetAttribute("VibEngine"));
        // False here is what keeps the dismissed hint from showing on the next start.
        Assert.Equal("False", root["section_value"]["HintHelpShow289201"].InnerText);

        string second = Game.RunPlay(home, "click Options", "wait 2", "show", "quit");
        Assert.Contains("slider MusicVolume = 0.25", second);
        Assert.Contains("dropdown Language = " + russian + " [", second);
        Assert.Contains("toggle VibrationEngine \"Вибрация предметов\" = True", second);
        Assert.Contains("text MusicLabel \"Громкость музыки:\"", second);
        Assert.DoesNotContain("HintTarget", second);
        Assert.DoesNotContain("HintMessage", second);
    }

    [Fact]
    public void OptionsSetVolumesScreenAndLanguage()
    {
        Game.Load("MainMenu");
        string[] names = Variable.GetLanguageNames();
        try
        {
            // Resolution option 1 is 1024x768; option 2, restored below, is 1280x720.
            Game.Run("click Options", "wait 2", "set MusicVolume 0.4", "set SoundVolume 0.6", "set FullScreen true", "set Resolution 1");
            Assert.Equal(0.4f, Variable.settingsMusicVolume);
            Assert.Equal(0.6f, Variable.settingsSoundVolume);
            Assert.Equal(0.4f, Game.Get<AudioSource>("Music").volume);
            Assert.True(Screen.fullScreen);
            Assert.Equal(new[] { 1024, 768 }, new[] { Screen.width, Screen.height });

            Game.Run("set Language " + Array.IndexOf(names, "Русский"));
            Assert.Equal("Русский", Variable.localLanguage.LocalizationName);
            Assert.Equal("Громкость музыки:", Game.Text("MusicLabel"));
            Assert.Equal("Полный экран", Game.Text("FullScreen/Caption"));
            Assert.Equal("Сохранить", Game.Text("OptionsWindow/Back/Caption"));

            Game.Run("set Language " + Array.IndexOf(names, "English"));
            Assert.Equal("Music volume:", Game.Text("MusicLabel"));
            Assert.Equal("Fullscreen", Game.Text("FullScreen/Caption"));
        }
        finally
        {
            // Later tests play on the default 1280x720 window, in English, at full volume.
            Game.Run("set Language " + Array.IndexOf(names, "English"), "set Resolution 2", "set FullScreen false",
                "set MusicVolume 1", "set SoundVolume 1");
        }
        // Checked after the finally block, so it confirms the restore itself.
        Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void MenuWindowsHoverHintsVersionAndQuit()
    {
        Game.Load("MainMenu");
        Assert.Equal("v1.0", Game.Text("Version"));

        Game.Run("click Options", "wait 2");
        Assert.NotNull(Game.Find("OptionsWindow"));
        Assert.Equal(1f, Game.Get<Image>("OptionsWindow").color.a, 3); // faded in to its designed alpha, no further
        Assert.Null(Game.Find("MainWindow"));
        Game.Run("click OptionsWindow/Back");
        // Polls for up to 60 × 0.1 s = 6 s for the main window to come back.
        for (int i = 0; i < 60 && Game.Find("Play") == null; i++) Game.Run("wait 0.1");
        Assert.Null(Game.Find("OptionsWindow"));

        // Play was enabled a moment ago: it grows at once, its tooltip waits a second.
        RectTransform play = Game.Get<RectTransform>("Play");
        Game.Run("hover Play", "wait 1");
        Assert.Null(Game.Find("UIHintStyle(Clone)"));
        Assert.Equal(170f, play.sizeDelta.x, 0.5f);
        Assert.Equal(34f, play.sizeDelta.y, 0.5f);
        // Leaving and hovering again shows the tooltip at once, with no second wait.
        Game.Run("hover Options", "hover Play");
        Assert.Equal("Start a game", Game.Text("UIHintStyle(Clone)/HintText"));
        Game.Run("hover Options", "wait 1");
        // Left alone, Play shrinks back from 170 to its resting width of 160.
        Assert.Equal(160f, play.sizeDelta.x, 0.5f);

        try
        {
            Game.Run("click Quit");
            Assert.True(EngineHost.QuitRequested);
        }
        finally
        {
            // Clicking Quit only sets the flag; it is reset so that later tests do not see a quit
            // pending.
            EngineHost.QuitRequested = false;
        }
    }

    [Fact]
    public void NewGameCountsDownAndEndsWhenTheTimeIsOver()
    {
        // Infinity switched off again while the difficulties still fold away: they come back.
        Game.Load("MainMenu");
        Game.Run("click Play", "wait 2", "click NewGame", "wait 2", "set Infinity true", "wait 0.5", "set Infinity false", "wait 3");
        Assert.NotNull(Game.Find("Hard"));
        // 100 is the panel's full height, with the difficulties unfolded again.
        Assert.Equal(100f, Game.Get<RectTransform>("Difficulty").sizeDelta.y);

        Game.NewGame("Easy");
        Assert.Equal("Levels", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Matches("^04:5[0-9]$", Game.Text("Timer"));
        int before = PlayGameMode.mainPlayGameMode.remainedSecond;
        Game.Run("wait 2");
        int after = PlayGameMode.mainPlayGameMode.remainedSecond;
        // Counting in whole seconds, a 2 s wait may take off 1 to 3 of them.
        Assert.InRange(after, before - 3, before - 1);
        // The timer shows seconds within the fourth minute: 287 remaining gives "04:47".
        Assert.Equal(string.Format("04:{0:00}", after - 240), Game.Text("Timer"));

        Game.NewGame("Easy", true);
        string infinity = Variable.localLanguage.localGameInfinity;
        Assert.Equal(infinity, Game.Text("Timer"));
        Game.Run("wait 3");
        Assert.Equal(infinity, Game.Text("Timer"));
        // Stopped with the round still running, the generator spawns nothing more.
        Item[] present = UnityEngine.Object.FindObjectsOfType<Item>();
        ItemGenerator.mainItemGenerator.StopGenerate();
        Game.Run("wait 2");
        // Every item present now already existed when the generator stopped.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Item>(), item => Assert.Contains(item, present));

        // Hard gives 60 s; the craft is kept alive meanwhile so that the time, not the health, ends the round.
        Game.NewGame("Hard");
        Assert.Matches("^00:5[0-9]$", Game.Text("Timer"));
        // Up to 600 × 0.1 s = 60 s, the length of a Hard round; the loop ends once score mode
        // starts.
        for (int i = 0; i < 600 && !Variable.scoreMode; i++)
        {
            PlayerScores.mainPlayerScores.healthPoint = 100;
            Game.Run("wait 0.1");
        }
        Game.Run("wait 1.5"); // the score window opens
        Assert.True(Variable.scoreMode);
        Assert.Equal(0, PlayGameMode.mainPlayGameMode.remainedSecond);
        Assert.NotNull(Game.Find("ScoreWindow"));
        Assert.Equal(Variable.localLanguage.localGameTimeOver + "!", Game.Text("GameOver"));
    }

    [Fact]
    public void CraftMovesItemsFallAndPickUpsChangeTheScores()
    {
        Game.NewGame("Easy");
        Vector3 start = CraftAt;
        Game.Run("hold D 0.5");
        Assert.True(CraftAt.x > start.x + 2f);
        Game.Run("hold A 1");
        Assert.True(CraftAt.x < start.x - 2f);
        Game.Run("hold Up 0.4");
        Assert.True(CraftAt.y > start.y + 1.5f);
        // Down brings the craft back to its start height; four seconds to the right drive it
        // against the screen's right edge.
        Game.Run("hold Down 0.4", "hold RightArrow 4");
        float right = Camera.main.WorldToScreenPoint(CraftAt).x;
        Assert.InRange(right, Screen.width - 20, Screen.width);

        Transform spawned = Game.Find("ItemSpawnParent").transform;
        Assert.True(spawned.childCount > 0);
        Transform item = Enumerable.Range(0, spawned.childCount).Select(spawned.GetChild).OrderByDescending(t => t.position.y).First();
        float y = item.position.y;
        Game.Run("wait 0.3");
        // More than 0.3 units in 0.3 s, so it falls faster than one unit a second.
        Assert.True(item.position.y < y - 0.3f);

        // The bomb takes the diamonds on screen and clears the harmful items without a hit (so
        // that nothing else reaches the craft during the table below).
        PlayerScores s = PlayerScores.mainPlayerScores;
        Localizations.Localization lang = Variable.localLanguage;
        GameObject wall = new GameObject("Wall"); // in range, not an item: it stays
        wall.AddComponent<CircleCollider2D>();
        wall.transform.position = new Vector3(3, 1, 0);
        Item farMine = Game.Spawn("Mine", new Vector3(-5, 1, 0));
        Game.Spawn("DiamondBlue", new Vector3(5, 1, 0));
        float blueBefore = s.collectBlue, healthBefore = s.healthPoint;
        PickUp("BonusBomb");
        Assert.Equal(lang.localGameBonusBomb + " 1с.", LastInfo());
        Assert.True(s.collectBlue >= blueBefore + 3);
        // Compared with == rather than Assert.Null: Unity's Object equality reports a destroyed
        // object as null while the reference is still set.
        Assert.True(farMine == null);
        Assert.True(wall != null);
        Assert.Equal(healthBefore, s.healthPoint);

        // Four Health pick-ups fill the health to 100 whatever the earlier hits took, so the table
        // starts from a known value.
        PickUp("Health", "Health", "Health", "Health");
        Assert.Equal(100f, s.healthPoint);
        Func<float> red = () => s.collectRed, green = () => s.collectGreen, blue = () => s.collectBlue;
        Func<float> health = () => s.healthPoint, all = () => s.collectRed + s.collectGreen + s.collectBlue;
        // Rows run in order and build on each other: the second DiamondBlue gives +6 because
        // BonusIncrease doubles it, and health goes 100 − 60 − 2 + 50 = 88, so the next Health
        // adds only 12.
        var table = new (string prefab, Func<float> value, float change, string info)[]
        {
            ("DiamondRed", red, 1, "+1"),
            ("DiamondGreen", green, 2, "+2"),
            ("DiamondBlue", blue, 3, "+3"),
            ("Collector", all, 15, "UP"),
            ("SkullRed", red, -5, "-5"),
            ("SkullGreen", green, -5, "-5"),
            ("SkullBlue", blue, -5, "-5"),
            ("BonusIncrease", () => s.usingIncrease ? 1 : 0, 1, "2x 10с."),
            ("DiamondBlue", blue, 6, "+6"),
            ("Mine", health, -60, "-60"),
            ("Bullet", health, -2, "-2"),
            ("Health", health, 50, "+50"),
            ("Health", health, 12, "+50"), // clamped at 100
            ("BonusSpeeding", () => s.usingSpeeding ? 1 : 0, 1, lang.localGameBonusSpeeding + " 8с."),
            ("BonusDisableSkull", () => s.usingDisableSkull ? 1 : 0, 1, lang.localGameBonusSkullPowerOff + " 10с."),
            ("BonusMagnet", () => s.usingMagnet ? 1 : 0, 1, lang.localGameBonusMagnet + " 10с."),
        };
        foreach (var row in table)
        {
            float before = row.value();
            PickUp(row.prefab);
            Assert.True(row.change == row.value() - before, row.prefab + ": " + before + " -> " + row.value());
            Assert.Equal(row.info, LastInfo());
        }
        Assert.Equal(100f, s.healthPoint);
        // A speed of 10 is the boost that BonusSpeeding gave a few rows above.
        Assert.Equal(10f, Player.player.speed);

        // Two mines take 120 from at most 100 health, so the craft is destroyed.
        PickUp("Mine", "Mine");
        Game.Run("wait 1.5");
        Assert.Equal(0f, s.healthPoint);
        Assert.True(Variable.scoreMode);
        Assert.Null(Game.Find("Player"));
        Assert.NotNull(Game.Find("ScoreWindow"));
        Assert.Equal(lang.localGameOver + "!", Game.Text("GameOver"));
    }

    [Fact]
    public void ScoreScreenCountsUpSkipsAndExitsToTheScoreEntry()
    {
        Game.NewGame("Easy");
        PlayerScores s = PlayerScores.mainPlayerScores;
        // Six Collectors give enough of each colour that the count-up can be caught midway.
        for (int i = 0; i < 6; i++) PickUp("Collector");
        PickUp("Mine", "Mine");
        Game.Run("wait 1.2");
        int[] totals = { s.collectRed, s.collectGreen, s.collectBlue };
        Assert.True(totals.All(t => t >= 30));
        Assert.Equal(totals.Sum(), UIControlScoreMode.score);
        string[] counts = { "RedScore", "GreenScore", "BlueScore" };

        int red = int.Parse(Game.Text("RedScore"));
        // A red count strictly between 0 and its total, with blue still at 0, shows the count-up
        // running colour by colour.
        Assert.InRange(red, 1, totals[0] - 1);
        Assert.Equal("0", Game.Text("BlueScore"));
        // Eight seconds let every count reach its total.
        Game.Run("wait 8");
        Assert.Equal(totals.Select(t => t.ToString()), counts.Select(Game.Text));
        Assert.Equal(totals.Sum().ToString(), Game.Text("TotalScore"));

        Game.Run("click Replay", "wait 3");
        // Replay brings a new PlayerScores; the old reference would read stale values.
        s = PlayerScores.mainPlayerScores;
        Assert.False(Variable.scoreMode);
        for (int i = 0; i < 6; i++) PickUp("Collector");
        PickUp("Mine", "Mine");
        Game.Run("wait 1.5");
        Assert.Equal("0", Game.Text("BlueScore"));
        Game.Run("click Skip", "wait 1.1");
        totals = new[] { s.collectRed, s.collectGreen, s.collectBlue };
        Assert.Equal(totals.Select(t => t.ToString()), counts.Select(Game.Text));
        Assert.Equal(totals.Sum().ToString(), Game.Text("TotalScore"));
        // Skip can be used only once per score screen.
        Assert.False(Game.Get<Button>("Skip").interactable);

        Game.Run("click ExitToMenu", "wait 3");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Score mode stays on across the scene change, which is what opens the score entry in the
        // menu.
        Assert.True(Variable.scoreMode);
        Assert.NotNull(Game.Find("ScoreEntry"));
        Assert.Null(Game.Find("MainWindow"));
        Assert.Equal(Variable.localLanguage.localScores + ": " + totals.Sum(), Game.Text("YourScore"));
    }

    [Fact]
    public void ScoreEntryChecksTheNameSavesResetsAndKeepsTheReferenceScores()
    {
        string userFile = Path.Combine(Game.Profile, "userscores.xml");
        Localizations.Localization lang = Variable.localLanguage;
        // Setting score mode and a score directly opens the score entry without playing a round.
        Variable.scoreMode = true;
        UIControlScoreMode.score = 42;
        Game.Load("MainMenu");
        // Saving with an empty name shows the "please" hint in the placeholder.
        Game.Run("click Save");
        Assert.Equal(lang.localYourHintPlease, Game.Text("UserName/Placeholder"));
        Game.Run("set UserName Bob7", "click Save");
        Assert.Equal(lang.localYourHintIncorrect, Game.Text("UserName/Placeholder"));
        // A rejected name is cleared from the field, and score mode stays on.
        Assert.Equal("", Game.Get<InputField>("UserName").text);
        Assert.True(Variable.scoreMode);

        Game.Run("set UserName Quinta", "click Save", "wait 2");
        Assert.False(Variable.scoreMode);
        Assert.Null(Game.Find("ScoreEntry"));
        Game.Run("click Scores", "wait 2");
        string board = Game.Text("ScoreList");
        Assert.Contains(">Quinta: </color><color=#add8e6ff>42<", board);

        // The reference scores: names from HumanNames.fbi, kept in Devscores.xml on quit.
        string[] human = File.ReadAllLines(Path.Combine(Variable.GameDefaultFolder, "HumanNames.fbi")).Select(l => l.Trim()).ToArray();
        // Takes the part of the board above the user scores, drops its header line, and cuts each
        // name out between the cyan colour tag and ": </color>".
        string[] shown = board.Substring(0, board.IndexOf("--User Scores--")).Split('\n').Skip(1)
            .Where(l => l != "").Select(l => l.Split(new[] { "#00ffffff>", ": </color>" }, StringSplitOptions.None)[1]).ToArray();
        Assert.Equal(12, shown.Length);
        Assert.All(shown, n => Assert.Contains(n, human));
        // Quitting is what writes the score files; the quit flag is cleared afterwards for the
        // tests that follow.
        PlayHost.Quit();
        EngineHost.QuitRequested = false;
        XmlDocument dev = new XmlDocument();
        dev.Load(Path.Combine(Game.Profile, "Devscores.xml"));
        // The file keeps the reference names in the order shown on the board.
        Assert.Equal(shown, dev["DevelopmentScores"].ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        Assert.Contains("<Quinta>42</Quinta>", File.ReadAllText(userFile));

        Game.Run("click Reset", "wait 0.1");
        Assert.DoesNotContain("Quinta", Game.Text("ScoreList"));
        Assert.EndsWith("--User Scores--\n", Game.Text("ScoreList"));
        PlayHost.Quit();
        EngineHost.QuitRequested = false;
        Assert.DoesNotContain("Quinta", File.ReadAllText(userFile));

        // Score mode is set again to reopen the entry; Cancel then leaves it without saving.
        Variable.scoreMode = true;
        Game.Load("MainMenu");
        Assert.NotNull(Game.Find("ScoreEntry"));
        Game.Run("click Cancel", "wait 2");
        Assert.False(Variable.scoreMode);
        Assert.Null(Game.Find("ScoreEntry"));
        Assert.NotNull(Game.Find("MainWindow"));
    }
}
