using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Play;
using Xunit;

public class JobTestsB
{
    /// <summary>
    /// Straight-line distance, worked in double and narrowed to float; (3, 4, 0) against the origin
    /// gives 5.
    /// </summary>
    static float Apart(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    /// <summary>
    /// Returns the names of the scenes loaded while the lines run, in load order. The handler is
    /// removed in finally, so a failing Run does not leave it recording for later tests.
    /// </summary>
    static string[] ScenesLoadedBy(params string[] lines)
    {
        List<string> loaded = new List<string>();
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> seen = (s, m) => loaded.Add(s.name);
        SceneManager.sceneLoaded += seen;
        try { Game.Run(lines); }
        finally { SceneManager.sceneLoaded -= seen; }
        return loaded.ToArray();
    }

    [Fact]
    public void PauseFreezesItemsAndItsMenuResumesRestartsAndExits()
    {
        Game.NewGame("Easy");
        Game.Run("hold Escape 0.1", "wait 2");
        Assert.True(Pause.pause);
        Assert.NotNull(Game.Find("PauseMenu/Resume"));
        Item item = Game.Spawn("DiamondRed", new Vector3(4, 2, 0));
        Vector3 at = item.transform.position;
        Game.Run("wait 1");
        // The 1e-4 tolerance only allows for float noise; a paused item must not move at all.
        Assert.True(Apart(at, item.transform.position) < 1e-4f);

        Game.Run("click Resume", "wait 1");
        Assert.False(Pause.pause);
        Assert.Null(Game.Find("PauseMenu"));
        // Falling more than a unit in one second shows that time runs again after Resume.
        Assert.True(item.transform.position.y < at.y - 1);

        Game.Run("wait 3", "hold Escape 0.1", "wait 2");
        // Restart goes through the Load scene before Levels, and the order is asserted.
        Assert.Equal(new[] { "Load", "Levels" }, ScenesLoadedBy("click Restart", "wait 1"));
        // Unity's overloaded == is true for a destroyed object, so this checks that the restart
        // removed the item.
        Assert.True(item == null);
        Assert.False(Pause.pause);
        Assert.Null(Game.Find("PauseMenu"));
        // The Easy clock starts again near 300; the range leaves room for the second waited.
        Assert.InRange(PlayGameMode.mainPlayGameMode.remainedSecond, 298, 300);
        Assert.Equal(UIControlGameMode.GameMode.gmEasy, PlayGameMode.mainPlayGameMode.currentGameMode);

        Game.Run("hold Escape 0.1", "wait 2");
        Assert.Equal(new[] { "Load", "MainMenu" }, ScenesLoadedBy("click Exit", "wait 1"));
        Assert.NotNull(Game.Find("MainWindow"));
    }

    [Fact]
    public void SaveGameWritesTheStateThatLoadGameRestores()
    {
        // The old save is removed first, so the File.Exists check below proves that this run wrote
        // the file.
        if (File.Exists(GameSave.fileSave)) File.Delete(GameSave.fileSave);
        Game.NewGame("Middle");
        Game.Run("hold D 0.5", "hold W 0.3");
        Vector3 craft = Game.Find("Player").transform.position;
        // These items are spawned on the craft so that they are picked up at once; the next
        // assertion needs red collected, the magnet on and health lowered.
        Game.Spawn("DiamondRed", craft);
        Game.Spawn("BonusMagnet", craft);
        Game.Spawn("Mine", craft);
        Game.Run("wait 0.1", "hold Escape 0.1", "wait 2");

        // The state as saved (paused, so nothing changes until SaveGame)
        PlayerScores scores = PlayerScores.mainPlayerScores;
        Assert.True(scores.collectRed > 0 && scores.usingMagnet && scores.healthPoint < 100);
        int red = scores.collectRed, green = scores.collectGreen, blue = scores.collectBlue;
        float health = scores.healthPoint, magnet = scores.timeMagnet;
        int seconds = PlayGameMode.mainPlayGameMode.remainedSecond;
        craft = Game.Find("Player").transform.position;
        var items = UnityEngine.Object.FindObjectsOfType<Item>().Select(i => new { i.prefabName, i.transform.position }).ToList();
        Assert.NotEmpty(items);
        Game.Run("click SaveGame");
        Assert.True(File.Exists(GameSave.fileSave));
        // The save goes into the profile's Saves folder; the "/" separator assumes Unix paths.
        Assert.StartsWith(Path.Combine(Game.Profile, "Saves") + "/", GameSave.fileSave);
        // Saving from the pause menu also ends the pause.
        Assert.False(Pause.pause);

        // The second argument gives Infinity mode, so Middle can only come back from the file.
        Game.NewGame("Easy", true);
        Assert.Equal(UIControlGameMode.GameMode.gmInfinity, Variable.gameMode);
        Game.Load("MainMenu");
        Game.Run("click Play", "wait 2", "click LoadGame");
        // Polls for up to 100 × 0.03 = 3 s and stops as soon as Levels is active.
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != "Levels"; i++) Game.Run("wait 0.03");

        // One frame after the load
        Assert.Equal(UIControlGameMode.GameMode.gmMiddle, Variable.gameMode);
        Assert.Equal(UIControlGameMode.GameMode.gmMiddle, PlayGameMode.mainPlayGameMode.currentGameMode);
        // One second of tolerance for a tick during loading.
        Assert.InRange(PlayGameMode.mainPlayGameMode.remainedSecond, seconds - 1, seconds);
        scores = PlayerScores.mainPlayerScores;
        Assert.Equal(new[] { red, green, blue }, new[] { scores.collectRed, scores.collectGreen, scores.collectBlue });
        Assert.Equal(health, scores.healthPoint);
        Assert.True(scores.usingMagnet);
        // The magnet time may run down by up to 0.1 s, but may grow only by float slack.
        Assert.InRange(scores.timeMagnet, magnet - 0.1f, magnet + 0.01f);
        // The loader renames the craft after the saved (OS user) name, so it is found by its script
        Assert.True(Apart(craft, Player.player.transform.position) < 1e-3f);
        // Only the prefab and the rough position of each item are compared, within half a unit.
        Item[] loaded = Game.Find("ItemSpawnParent").GetComponentsInChildren<Item>();
        foreach (var saved in items)
            Assert.Contains(loaded, i => i.prefabName == saved.prefabName && Apart(i.transform.position, saved.position) < 0.5f);
    }

    [Fact]
    public void CtrlCSavesOnePngAndShowsTheHintPerPress()
    {
        Game.NewGame("Easy", true);
        string folder = Path.Combine(Game.Profile, "ScreenShots");
        // A missing folder counts as no shots.
        Func<string[]> shots = () => Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
        int before = shots().Length;
        Assert.Null(Game.Find("ScreenShotHint"));

        // Ctrl held while C is pressed twice: one file per press, however long it is held; C going up
        // while Ctrl is held re-arms the shot (src/ScreenShot.cs)
        EngineHost.PressKey(KeyCode.LeftControl);
        Game.Run("hold C 1.5");
        // A 1.5 s hold still makes exactly one file.
        Assert.Equal(before + 1, shots().Length);
        Assert.NotNull(Game.Find("ScreenShotHint"));
        Game.Run("hold C 0.2");
        EngineHost.ReleaseKey(KeyCode.LeftControl);
        Game.Run("wait 0.1");
        Assert.Equal(before + 2, shots().Length);

        // The hint is gone within 3.5 s.
        Game.Run("wait 3.5");
        Assert.Null(Game.Find("ScreenShotHint"));
        // The combined key form must take a shot as well.
        Game.Run("hold LeftControl+C 0.2");
        Assert.Equal(before + 3, shots().Length);
        Assert.NotNull(Game.Find("ScreenShotHint"));
        // Reads the newest shot by write time.
        byte[] png = File.ReadAllBytes(shots().OrderBy(File.GetLastWriteTimeUtc).Last());
        // Checks the file's leading bytes, not just its .png extension.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, png.Take(8).ToArray());
    }

    [Fact]
    public void HelpTurnsThePagesOfTheGuideInTheCurrentLanguage()
    {
        // BaseDirectory ends with a separator, so plain concatenation builds the path.
        string data = AppContext.BaseDirectory + "Data/";
        XElement guide;
        // The pack is a zip archive whose "info" entry holds the guide's XML.
        using (ZipArchive pack = ZipFile.OpenRead(data + "Instruction/Instruction.pack"))
        using (Stream info = pack.GetEntry("info").Open())
            guide = XDocument.Load(info).Root;
        // The Russian pages are the expected ones, because the language is switched below.
        XElement[] pages = guide.Element("Instructions").Element("Russian").Elements("item").ToArray();
        int n = pages.Length;

        Game.Load("MainMenu");
        try
        {
            // The language is chosen in Options and the window left with Back before Help opens,
            // so Help shows the chosen language.
            Game.Run("click Options", "wait 2", "set Language " + Variable.GetLanguageIndex("Русский"), "click OptionsWindow/Back", "wait 2",
                "click Help", "wait 2");
            // The current page is zero-padded to two digits, the total is not; page 3 of 12 reads
            // "03/12".
            Assert.Equal("01/" + n, Game.Text("ItemPage"));
            Assert.False(Game.Get<Button>("Prev").interactable);
            for (int i = 0; i < n; i++)
            {
                XElement page = pages[i];
                Assert.Equal((i + 1).ToString("00") + "/" + n, Game.Text("ItemPage"));
                Assert.Equal(page.Attribute("name").Value, Game.Text("ItemName"));
                string description = page.Value;
                // For these pages the text has a {0} placeholder, filled with the "Ammount" param
                // from Data/Scripts/<Thumbnail>.xml.
                if (page.Attribute("isParam").Value == "true")
                {
                    string ammount = XDocument.Load(data + "Scripts/" + page.Attribute("Thumbnail").Value + ".xml").Descendants("param")
                        .First(p => p.Attribute("key").Value == "Ammount").Attribute("value").Value;
                    description = string.Format(description, ammount);
                    Assert.Contains(ammount, Game.Text("ItemDescription"));
                }
                Assert.Equal(description, Game.Text("ItemDescription"));
                // There is no click on the last page, so the loop ends on page n.
                if (i < n - 1) Game.Run("click Next");
            }
            Assert.False(Game.Get<Button>("Next").interactable);
            // Run reports a click on a disabled button in its output instead of throwing.
            Assert.Contains("Next cannot be clicked", Game.Run("click Next"));
            Assert.Equal(n + "/" + n, Game.Text("ItemPage"));
            // n − 1 clicks lead back to page 1.
            for (int i = 1; i < n; i++) Game.Run("click Prev");
            Assert.Equal("01/" + n, Game.Text("ItemPage"));
            Assert.Equal(pages[0].Attribute("name").Value, Game.Text("ItemName"));
            Assert.False(Game.Get<Button>("Prev").interactable);
            Assert.True(Game.Get<Button>("Next").interactable);
        }
        finally
        {
            // Both the game language and the guide language are static, so both are reset to
            // English for the other tests.
            Variable.SetLanguage(Variable.GetLanguageIndex("English"));
            UIControlIntroductionItems.SelectInstructionLanguage("English");
        }
    }

    [Fact]
    public void AboutShowsTheCreditsFile()
    {
        Game.Load("MainMenu");
        Game.Run("click About", "wait 2");
        string credits = File.ReadAllText(AppContext.BaseDirectory + "Data/Default/Credits.txt");
        Assert.NotEmpty(credits);
        // The window must show the file verbatim.
        Assert.Equal(credits, Game.Text("Credits"));
    }

    /// <summary>
    /// Loads the scene and steps one frame at a time for the given seconds. Each clip name is
    /// recorded when it starts playing, so repeated frames of the same song collapse into one
    /// entry.
    /// </summary>
    static List<string> Songs(string scene, float seconds)
    {
        EngineHost.QuitRequested = false;
        SceneManager.LoadScene(scene);
        List<string> songs = new List<string>();
        for (float t = 0; t < seconds; t += PlayHost.FrameStep)
        {
            Game.Run("wait " + PlayHost.FrameStep);
            AudioSource source = MusicPlayer.mainMusicPlayer.soundOut;
            if (source.isPlaying && (songs.Count == 0 || songs[songs.Count - 1] != source.clip.name)) songs.Add(source.clip.name);
        }
        return songs;
    }

    [Fact]
    public void MusicPlaysTheScenesPlaylistInOrderAtTheMusicVolume()
    {
        // The third entry shows the playlist starting over after its last song.
        Assert.Equal(new[] { "MENU_0", "MENU_1", "MENU_0" }, Songs("MainMenu", 5));
        Assert.Equal(new[] { "GAME_0", "GAME_1", "GAME_0" }, Songs("Levels", 5));

        Game.Load("MainMenu");
        try
        {
            Game.Run("click Options", "wait 2", "set MusicVolume 0.3", "wait 0.1");
            Assert.Equal(0.3f, MusicPlayer.mainMusicPlayer.soundOut.volume, 3);
        }
        finally
        {
            // The volume is a shared setting, so it is put back to 1 even when the assertion above
            // fails.
            Game.Run("set MusicVolume 1");
        }
        Assert.Equal(1f, MusicPlayer.mainMusicPlayer.soundOut.volume, 3);
    }

    static string Layouts(string output, out int selected)
    {
        // The output can hold several dumps, and the last one is the current state. Group 1 is the
        // selected index and group 2 the comma-separated layout list.
        Match m = Regex.Matches(output, @"dropdown StarsLayout = (\d+) \[(.*)\]").Cast<Match>().Last();
        selected = int.Parse(m.Groups[1].Value);
        return m.Groups[2].Value;
    }

    [Fact]
    public void StarFieldGeneratesAndKeepsItsLayoutsAcrossStarts()
    {
        Game.Load("MainMenu");
        Game.Run("click Options", "wait 2");
        List<GameObject> old = StarsGenerate.currentStarSpawner.stars.ToList();
        Game.Run("set StarsCount 37", "click Generate");
        Assert.Equal("37 %", Game.Text("StarsInfo"));
        Assert.Equal(37, StarsGenerate.currentStarSpawner.count);
        Assert.Equal(37, StarsGenerate.currentStarSpawner.stars.Count);
        // Generate replaces every star object and reuses none.
        Assert.DoesNotContain(StarsGenerate.currentStarSpawner.stars, s => old.Any(o => ReferenceEquals(o, s)));

        // The chosen last layout deleted, the panel rebuilt: Generate renews the layout shown.
        Game.Run("click AddLayout", "click AddLayout");
        Game.Run("set StarsLayout " + (Game.Get<Dropdown>("StarsLayout").options.Count - 1), "click DeleteLayout");
        Game.Load("MainMenu");
        Game.Run("click Options", "wait 2", "set StarsCount 20", "click Generate");
        int shown = Game.Get<Dropdown>("StarsLayout").value;
        // Switching away and back makes the panel reread the shown layout, which proves that
        // Generate stored 20 in it.
        Game.Run("set StarsLayout " + (shown == 0 ? 1 : 0), "set StarsLayout " + shown);
        Assert.Equal("20 %", Game.Text("StarsInfo"));

        // Every layout deleted: the next panel starts with a new one.
        while (Game.Get<Dropdown>("StarsLayout").options.Count > 0) Game.Run("click DeleteLayout");
        Game.Load("MainMenu");
        Game.Run("click Options", "wait 2");
        // A panel opened with no layouts left creates one.
        Assert.Single(Game.Get<Dropdown>("StarsLayout").options);

        // A unique home per run keeps the layout cache empty at the start; it is deleted
        // recursively in finally.
        string home = Path.Combine(Path.GetTempPath(), "stars-" + Guid.NewGuid().ToString("N"));
        string cache = home + "/.config/unity3d/Play/GameCache";
        int selected;
        Directory.CreateDirectory(home);
        try
        {
            // First start: one layout; regenerate it with 37 stars, add a second, give that 12, then choose it
            string first = Game.RunPlay(home, "click Options", "wait 2", "show",
                "set StarsCount 37", "click Generate", "click AddLayout", "show",
                "set StarsLayout 1", "set StarsCount 12", "click Generate", "set StarsLayout 0", "show",
                "set StarsLayout 1", "show", "quit");
            // Four "show" commands give four dumps.
            string[] lists = Regex.Matches(first, @"dropdown StarsLayout = \d+ \[(.*)\]").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(4, lists.Length);
            Assert.Single(lists[0].Split(", "));
            string[] guids = lists[1].Split(", ");
            Assert.Equal(2, guids.Length);
            // Adding a layout keeps the first one at the front of the list.
            Assert.StartsWith(lists[0], lists[1]);
            // After the third dump (layout 0 chosen) the slider reads 37 again, so each layout
            // keeps its own count.
            Assert.Contains("slider StarsCount = 37", first.Substring(first.IndexOf(lists[2])));
            Assert.Contains("text StarsInfo \"12 %\"", first.Substring(first.LastIndexOf("scene MainMenu")));
            // One cache file per layout.
            Assert.Equal(2, Directory.GetFiles(cache).Length);

            // Second start: both layouts read back, the chosen one (12 stars) restored; delete it
            string second = Game.RunPlay(home, "click Options", "wait 2", "show", "click DeleteLayout", "show", "quit");
            // Everything before the last dump: the state read back, before DeleteLayout.
            string before = second.Substring(0, second.LastIndexOf("scene MainMenu"));
            // Compared sorted, since the read-back order is not asserted.
            Assert.Equal(guids.OrderBy(g => g), Layouts(before, out selected).Split(", ").OrderBy(g => g));
            Assert.Equal(guids[1], Layouts(before, out selected).Split(", ")[selected]);
            Assert.Contains("slider StarsCount = 12", before);
            Assert.Equal(guids[0], Layouts(second, out selected));
            Assert.Equal(0, selected);
            Assert.Contains("slider StarsCount = 37", second.Substring(second.LastIndexOf("scene MainMenu"))); // the layout left is shown
            Assert.Single(Directory.GetFiles(cache));

            // Third start: the layout left, with its 37 stars
            string third = Game.RunPlay(home, "click Options", "wait 2", "show", "quit");
            Assert.Equal(guids[0], Layouts(third, out selected));
            Assert.Contains("slider StarsCount = 37", third);
            Assert.Contains("text StarsInfo \"37 %\"", third);
        }
        finally
        {
            Directory.Delete(home, true);
        }
    }

    [Fact]
    public void TheSkyMovesAndTheNextSceneContinuesIt()
    {
        Game.Load("MainMenu");
        Transform moon = Game.Find("Moon").transform, sun = Game.Find("Sun").transform;
        Quaternion turn = moon.localRotation;
        Vector3 sunAt = sun.localPosition;
        Game.Run("wait 1");
        Assert.True(Math.Abs(turn.z - moon.localRotation.z) > 0.001f);
        Assert.True(Apart(sunAt, sun.localPosition) > 0.01f);

        // The config carries the sky from one scene to the next under these keys.
        float sunPos = Convert.ToSingle(Variable.GetConfigValue("TheSunPos"));
        float moonZ = Convert.ToSingle(Variable.GetConfigValue("TheMoonPosY"));
        Assert.Equal(moon.GetComponent<MoonAutoAnimate>().pos, sunPos, 4);
        Assert.Equal(moon.localRotation.z, moonZ, 4);

        SceneManager.LoadScene("MainMenu");
        Game.Run("wait " + PlayHost.FrameStep);
        MoonAutoAnimate next = Game.Get<MoonAutoAnimate>("Moon");
        Assert.NotSame(moon.GetComponent<MoonAutoAnimate>(), next);
        // The next scene resumes 0.01 degree further on, in radians: sunPos + about 0.000175.
        Assert.Equal(sunPos + 0.01f * Mathf.Deg2Rad, next.pos, 4);
        Assert.InRange(next.transform.localRotation.z, moonZ * 0.9f, moonZ * 1.1f);
    }

    [Fact]
    public void CameraPickingAndStyleResaveWorkForTheirCallers()
    {
        Game.Load("MainMenu");
        Vector3 point = new Vector3(2, 1, 0);
        GameObject target = new GameObject("PickTarget");
        target.transform.position = point;
        target.AddComponent<SphereCollider>();
        try
        {
            // The pointer is placed on the target's screen point.
            EngineHost.MoveMouse(Camera.main.WorldToScreenPoint(point));
            Assert.Same(target, InternalFunction.SelectObjectOfCamera());
            // A default SphereCollider has radius 0.5, so the ray meets its near side at z = −0.5.
            Assert.True(Apart(new Vector3(2, 1, -0.5f), InternalFunction.SelectRayPointOfCamera()) < 1e-3f);
            EngineHost.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(-4, -3, 0)));
            Assert.Null(InternalFunction.SelectObjectOfCamera());
            // A miss yields Vector3.zero, not null.
            Assert.Equal(Vector3.zero, InternalFunction.SelectRayPointOfCamera());
        }
        finally
        {
            UnityEngine.Object.Destroy(target);
            // Destroy takes effect at the end of the frame, hence the one-frame step.
            Game.Run("wait " + PlayHost.FrameStep);
        }

        string styles = AppContext.BaseDirectory + "Data/Default/Styles.dat";
        string saved = File.ReadAllText(styles);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU"); // comma decimals; the file has dots
        try
        {
            StyleSelector selector = new StyleSelector();
            Assert.Equal(new Color(0.75f, 0.9f, 1f, 1f), selector.GetStyles[0].hover);
            StyleSelector.Style style = selector.GetStyles[1];
            Color hover = new Color(0.25f, 0.5f, 0.125f, 0.75f);
            style.hover = hover;
            selector.StyleReSave();
            Assert.NotEqual(saved, File.ReadAllText(styles));
            StyleSelector reread = new StyleSelector();
            Assert.Equal(hover, reread.GetStyles[1].hover);
            // Styles not edited must survive the resave unchanged.
            Assert.Equal(selector.GetStyles[0].normal, reread.GetStyles[0].normal);
        }
        finally
        {
            // The shared style file and the culture are restored even when an assertion fails.
            File.WriteAllText(styles, saved);
            CultureInfo.CurrentCulture = culture;
        }
    }
}
