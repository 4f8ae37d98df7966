using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths that the jobs rest on, through the scripts' own classes.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Writes the text to a new temp file and returns its path; the files are left behind.
    /// </summary>
    static string Write(string text)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, text);
        return file;
    }

    [Fact]
    public void LocalizationRejectsAMissingFileRootOrEntry()
    {
        string head = "<Localization name=\"X\" author=\"a\" url=\"u\" tag=\"X\"/>";
        Assert.Throws<FileNotFoundException>(() => new Localizations.Localization("/nonexistent/English.xml"));
        // A wrong root, a missing head or a missing Entry each throws ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => new Localizations.Localization(Write("<Other version=\"1.0\">" + head + "<Entry/></Other>")));
        Assert.Throws<ArgumentNullException>(() => new Localizations.Localization(Write("<Language version=\"1.0\"><Entry/></Language>")));
        Assert.Throws<ArgumentNullException>(() => new Localizations.Localization(Write("<Language version=\"1.0\">" + head + "</Language>")));
        // An Entry without one of the keys that the game reads
        Assert.Throws<NullReferenceException>(() => new Localizations.Localization(Write("<Language version=\"1.0\">" + head + "<Entry><mainmenu>M</mainmenu></Entry></Language>")));
    }

    [Fact]
    public void ScriptControlThrowsForAnUnknownId()
    {
        Game.Load("MainMenu");
        // Script params are read as strings keyed by name.
        Assert.Equal("7", ScriptControl.GetId("ButtonAnimation")["Time"]);
        Assert.Throws<KeyNotFoundException>(() => ScriptControl.GetId("NoSuchScript"));
    }

    [Fact]
    public void ATruncatedSaveLogsTheErrorAndStopsLoading()
    {
        Game.NewGame("Easy");
        string saved = GameSave.fileSave;
        // A temp file stands in for the real save, and the real path is restored in finally.
        GameSave.fileSave = Path.GetTempFileName();
        try
        {
            GameSave.SaveGameInFile(Player.player, new Item[0], ItemGenerator.mainItemGenerator, PlayerScores.mainPlayerScores);
            byte[] whole = File.ReadAllBytes(GameSave.fileSave);
            // Keeps only the first 40 bytes, so the reader hits the end of the stream partway
            // through.
            File.WriteAllBytes(GameSave.fileSave, whole[..40]);
            // The marker stays 7 only if loading stops before it assigns scores.
            PlayerScores.mainPlayerScores.collectRed = 7;

            string output = Game.Printed(() => GameSave.LoadGameInFile(Player.player, ItemGenerator.mainItemGenerator, PlayerScores.mainPlayerScores));

            Assert.Contains("EndOfStreamException", output);
            Assert.Equal(7, PlayerScores.mainPlayerScores.collectRed);
        }
        finally
        {
            File.Delete(GameSave.fileSave);
            GameSave.fileSave = saved;
            PlayGameMode.changeTime = false; // the loaded time was meant for the next PlayGameMode.Start
        }
    }

    [Fact]
    public void AShortOrBrokenDevScoresFileIsRegenerated()
    {
        // Ten entries with a non-numeric first value; the other case has a single entry.
        string tenWithOneBroken = "<Ann>five</Ann><A>1</A><B>1</B><C>1</C><D>1</D><E>1</E><F>1</F><G>1</G><H>1</H><I>1</I>";
        foreach (string broken in new[] { "<Ann>5</Ann>", tenWithOneBroken })
        {
            string home = Directory.CreateTempSubdirectory().FullName;
            string profile = home + "/.config/unity3d/Play";
            Directory.CreateDirectory(profile);
            File.WriteAllText(profile + "/Devscores.xml", "<DevelopmentScores>" + broken + "</DevelopmentScores>");

            Game.RunPlay(home, "quit");

            XmlDocument doc = new XmlDocument();
            doc.Load(profile + "/Devscores.xml");
            // The regenerated board holds 12 entries, the first worth 500.
            Assert.Equal(12, doc["DevelopmentScores"].ChildNodes.Count);
            Assert.Equal("500", doc["DevelopmentScores"].FirstChild.InnerText);
        }
    }

    [Fact]
    public void ReferenceScoresPastTheThirteenthGrowTheBoard()
    {
        string file = Path.Combine(Game.Profile, "Devscores.xml");
        Func<float> freshStart = () =>
        {
            // Private statics are cleared by reflection so that Scores reads the file afresh; the
            // field names must match exactly.
            typeof(Scores).GetField("devScores", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(Scores).GetField("DevScoresFile", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "Devscores.xml");
            Scores.saveContentHeight = new Vector2();
            Variable.scoreMode = false;
            Game.Load("MainMenu");
            Game.Run("click Scores", "wait 2");
            return Scores.saveHeight;
        };
        File.Delete(file);
        float twelve = freshStart();
        // Sixteen entries, A to P, each worth 5.
        File.WriteAllText(file, "<DevelopmentScores>" + string.Concat("ABCDEFGHIJKLMNOP".Select(c => "<" + c + ">5</" + c + ">")) + "</DevelopmentScores>");
        try
        {
            float sixteen = freshStart();
            Assert.Contains("<color=#00ffffff>P: </color>", Scores.MainScoreData);
            // Only entries 14 to 16 add height: 16 − 13 = 3 rows of 15.7, so 47.1 above the
            // 12-entry board.
            Assert.Equal(twelve + 3 * 15.7f, sixteen, 2);
        }
        finally
        {
            File.Delete(file);
            // Reloads with the default file so that later tests see the usual board.
            freshStart();
        }
    }

    [Fact]
    public void StarCacheRoundTripsAndABrokenFileReadsAsNone()
    {
        Game.Load("MainMenu");
        string file = Path.GetTempFileName();
        StarsGenerateControl.CacheInfo[] stars =
        {
            new StarsGenerateControl.CacheInfo("Star_0", new Vector3(1, 2, 10), new Quaternion(0, 0, 0.6f, 0.8f)),
            new StarsGenerateControl.CacheInfo("Star_1", new Vector3(-3, 4, 10), Quaternion.identity),
        };
        StarsGenerateControl.WriteCache(file, new StarsGenerateControl.Cache(file, "{AB12CD34EF}", stars));

        StarsGenerateControl.Cache read = StarsGenerateControl.ReadCache(file);
        Assert.Equal("{AB12CD34EF}", read.cacheGUID);
        Assert.Equal(new[] { "Star_0", "Star_1" }, Array.ConvertAll(read.cacheData, c => c.cacheObjectName));
        Assert.Equal(new Vector3(-3, 4, 10), read.cacheData[1].cachePoint);
        // The rotation's z component comes back exactly.
        Assert.Equal(0.6f, read.cacheData[0].cacheRotation.z);

        File.WriteAllBytes(file, File.ReadAllBytes(file)[..30]);
        // A cache cut to 30 bytes reads as null rather than throwing.
        Assert.Null(StarsGenerateControl.ReadCache(file));
    }

    [Fact]
    public void ScoreNamesRefusePunctuationSymbolsDigitsAndSpaces()
    {
        MethodInfo testName = typeof(UIControlScoreMode).GetMethod("TestName", BindingFlags.Instance | BindingFlags.NonPublic);
        // Runs the check on an instance built without its constructor, so it must not depend on
        // component state.
        Func<string, bool> accepts = name => (bool)testName.Invoke(System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(UIControlScoreMode)), new object[] { name });
        // A Cyrillic name is accepted.
        Assert.True(accepts("Анна"));
        foreach (string bad in new[] { "Ann.", "Ann+", "Ann1", "An n" })
            Assert.False(accepts(bad), bad);
    }

    [Fact]
    public void ABrokenInstructionPackShowsTheMessageAndQuits()
    {
        string program = Directory.CreateTempSubdirectory().FullName;
        // The test runner's assemblies are left out of the copied program.
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
            if (!file.Contains("xunit") && !file.Contains("TestPlatform"))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
        foreach (string dir in new[] { "Data", "Assets" })
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory + dir, "*", SearchOption.AllDirectories))
            {
                // Trimming one character less keeps the leading separator, so the relative path is
                // preserved.
                string copy = program + file.Substring(AppContext.BaseDirectory.Length - 1);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        File.WriteAllText(program + "/Data/Instruction/Instruction.pack", "not a zip");

        string output = Game.RunProgram(program, Directory.CreateTempSubdirectory().FullName, "show");

        Assert.Contains("[EXCEPTION] EXCEPTION: ERRO LOAD INTRODUCTION.", output);
        // The game quits before the main menu is shown.
        Assert.DoesNotContain("scene MainMenu", output);
        Assert.DoesNotContain("XmlException", output); // the frame under way loads the scores that the quit saves
    }
}
