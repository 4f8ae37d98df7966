using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpReadsLanguagesScriptsStylesPlaylistsAndTheGuide()
    {
        Game.Load("MainMenu");

        Assert.Equal(2, Variable.languages.Length);
        Assert.Equal("English", Variable.localLanguage.LocalizationName);
        Assert.Equal(new[] { "Main menu", "Play" }, Variable.localLanguage.localAllList[..2]);
        Item mine = Resources.Load<GameObject>("Prefabs/Mine").GetComponent<Item>();
        Assert.Equal(1.5f, mine.speed);
        // These prefab values are asserted right after the main menu loads.
        Assert.Equal(60, mine.ammount);
        Button play = Game.Get<Button>("Play");
        Assert.NotNull(play.GetComponent<Variable.QuitApplication.ButtonAnimateControl>());
        Assert.Equal(new Color(0.75f, 0.9f, 1f, 1f), play.colors.highlightedColor);
        Assert.NotNull(play.image.sprite);
        Assert.Equal(64, Variable.styleSelect.GetStyles[0].sprite.width); // Data/Textures/button.png
        Assert.Equal(new[] { "MENU_0", "MENU_1" }, System.Array.ConvertAll(MusicPlayer.music_menus, c => c.name));
        Assert.Equal(2, MusicPlayer.music_games.Length);
        Assert.Equal(2, UIControlIntroductionItems.Instructions.Length);
        Assert.Equal("English", UIControlIntroductionItems.currentInstruction.LanguageTag);

        // The same files start the game where numbers read "1,5" (Russian) or "1’000.5" (Swiss)
        string locale = Environment.GetEnvironmentVariable("LC_ALL");
        try
        {
            foreach (string other in new[] { "ru_RU.UTF-8", "de_CH.UTF-8" })
            {
                Environment.SetEnvironmentVariable("LC_ALL", other);
                // A fresh home per locale, so no profile from the other run is reused.
                string output = Game.RunPlay(Directory.CreateTempSubdirectory().FullName, "show", "quit");
                Assert.Contains("button Play \"Play\"", output);
                // Any exception printed under the foreign locale fails the test.
                Assert.DoesNotContain("Exception", output);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("LC_ALL", locale);
        }
    }
}
