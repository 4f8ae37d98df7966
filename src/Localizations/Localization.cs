/*
 * Reads one language file, an XML document, into a set of read-only display strings. The
 * constructor checks that the file exists, that the root is a Language element with a Localization
 * child carrying name, author, url and tag attributes, and that an Entry element sits directly
 * under the root. It then copies each Entry child's text into localAllList in file order, looks up
 * each named key into its own field, and finally clears the Entry children from the loaded
 * document. A missing file, section or key throws, so an instance exists only once all of these
 * reads have succeeded. LoadLocalization simply wraps the constructor.
 */
using System;
using System.Xml;
using UnityEngine;
using System.IO;
namespace Localizations
{
	public class Localization
	{
		public const float LOCALIZATION_VERSION = 1.0f;

		/// <summary>
		/// Название локализации
		/// </summary>
		public readonly string LocalizationName;

		/// <summary>
		/// Автор(ы)?, составитель локализации
		/// </summary>
		public readonly string LocalizationAuthor;

		/// <summary>
		/// Страница, где скачали локализацию
		/// </summary>
		public readonly string LocalizationUrl;

		/// <summary>
		/// Код выбранной страны
		/// </summary>
		public readonly string LocalizationCountry;



		/// <summary>
		/// Все
		/// </summary>
		public readonly string[] localAllList;

		/// <summary>
		/// Each field below holds the inner text of the Entry child whose element name the
		/// constructor pairs with it, for example localMainMenu from the mainmenu element.
		/// </summary>
		public readonly string localMainMenu;
		public readonly string localMainPlayMenu;
		public readonly string localMainOption;
		public readonly string localMainScores;
		public readonly string localMainHelp;
		public readonly string localMainAbout;
		public readonly string localMainExit;

		public readonly string localPlayNewGame;
		public readonly string localPlayLoadGame;
		public readonly string localPlayBack;
		public readonly string localPlayInfinityLevel;
		public readonly string localPlayDifficult;
		public readonly string localPlayEasy;
		public readonly string localPlayMiddle;
		public readonly string localPlayHard;

		public readonly string localOption;
		public readonly string localLanguage;
		public readonly string localOptionMusicVolume;
		public readonly string localOptionSoundVolume;
		public readonly string localOptionResolution;
		public readonly string localOptionFullscreen;
		public readonly string localOptionSaveOption;

		public readonly string localScores;
		public readonly string localScoresOk;
		public readonly string localScoresReset;

		public readonly string localHelpLabel;
		public readonly string localHelpBack;

		public readonly string localAboutProgrammer;
		public readonly string localAboutDesigner;
		public readonly string localAboutMail;
		public readonly string localAboutBack;

		public readonly string localYourHintEnterText;
		public readonly string localYourHintPlease;
		public readonly string localYourHintIncorrect;
		public readonly string localYourScores;
		public readonly string localYourSave;
		public readonly string localYourCancel;

		public readonly string localLoading;

		public readonly string localGameMenuPause;
		public readonly string localGameMenuResume;
		public readonly string localGameMenuRestart;
		public readonly string localGameMenuSaveGame;
		public readonly string localGameMenuLoadGame;
		public readonly string localGameMenuCloseGame;

		public readonly string localWinScores;
		public readonly string localWinReplay;
		public readonly string localWinExit;
		public readonly string localWinSkip;

		public readonly string localGameScreenSaved;
		public readonly string localGameBonusSpeeding;
		public readonly string localGameBonusMagnet;
		public readonly string localGameBonusBomb;
		public readonly string localGameBonusSkullPowerOff;
		public readonly string localGameDiamondRed;
		public readonly string localGameDiamondGreen;
		public readonly string localGameDiamondBlue;
		public readonly string localGameInfinity;
		public readonly string localGameVibrationEngine;
		public readonly string localGameOver;
		public readonly string localGameTimeOver;


		/// <summary>
		/// Загрузка файла локализации
		/// </summary>
		public Localization(string localizationFile)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, the document does not fetch external resources such as DTDs that
			// the file refers to.
			doc.XmlResolver = null;

			// The existence check turns a missing file into a FileNotFoundException naming the
			// path, before XmlDocument.Load runs.
			if (!File.Exists(localizationFile))
				throw new FileNotFoundException("File: " + localizationFile + ". Not found!");

			doc.Load(localizationFile);
			// The document indexer returns the first child element named Language, or null if the
			// root has another name.
			XmlElement element = (XmlElement)doc["Language"];

			if (element == null)
				throw new ArgumentNullException("Error! This file does not have localizations.");

			// InvariantCulture makes a value like 1.0 parse the same on systems whose decimal
			// separator is a comma.
			float localizationVersion = Convert.ToSingle(element.GetAttribute("version"), System.Globalization.CultureInfo.InvariantCulture);
			// element now points one level down, at the Localization child whose attributes hold
			// the descriptive metadata.
			element = (XmlElement)element["Localization"];

			if (element == null)
				throw new ArgumentNullException("Error! Incorrect data");

			LocalizationName = element.GetAttribute("name");
			LocalizationAuthor = element.GetAttribute("author");
			LocalizationUrl = element.GetAttribute("url");
			// LocalizationCountry is taken from the tag attribute.
			LocalizationCountry = element.GetAttribute("tag");

			// Entry is looked up from the document root, as a sibling of Localization rather than
			// inside it.
			XmlElement localizationSection = (XmlElement)doc.DocumentElement["Entry"];

			if (localizationSection == null)
				throw new ArgumentNullException("Error! Localization section not found.");

			// One text for each child of Entry, in file order; InnerText, as GetXmlValue reads it,
			// since XmlNode.Value is null for element nodes.
			localAllList = new string[localizationSection.ChildNodes.Count];

			for (int i = 0; i < localAllList.Length; i++)
				localAllList[i] = localizationSection.ChildNodes[i].InnerText;


			// Each lookup takes the first child of Entry with exactly that element name, matched
			// case-sensitively; a name that is absent throws NullReferenceException inside
			// GetXmlValue, so every key here has to exist in each language file.
			localMainMenu = GetXmlValue(localizationSection, "mainmenu");
			localMainPlayMenu = GetXmlValue(localizationSection, "play_main");
			localMainOption = GetXmlValue(localizationSection, "option_main");
			localMainScores = GetXmlValue(localizationSection, "scores_main");
			localMainHelp = GetXmlValue(localizationSection, "help_main");
			localMainAbout = GetXmlValue(localizationSection, "about_main");
			localMainExit = GetXmlValue(localizationSection, "exit_main");

			localPlayNewGame = GetXmlValue(localizationSection, "newgame_play");
			localPlayLoadGame = GetXmlValue(localizationSection, "loadgame_play");
			localPlayBack = GetXmlValue(localizationSection, "back_play");
			localPlayInfinityLevel = GetXmlValue(localizationSection, "infinitylevel_play");
			localPlayDifficult = GetXmlValue(localizationSection, "difficult_play");
			// easy, middle and hard have no suffix, unlike the other keys in this group, and are
			// looked up under these bare names.
			localPlayEasy = GetXmlValue(localizationSection, "easy");
			localPlayMiddle = GetXmlValue(localizationSection, "middle");
			localPlayHard = GetXmlValue(localizationSection, "hard");


			localOption = GetXmlValue(localizationSection, "option");
			localLanguage = GetXmlValue(localizationSection, "language_option");
			localOptionMusicVolume = GetXmlValue(localizationSection, "musicvolume_option");
			localOptionSoundVolume = GetXmlValue(localizationSection, "soundvolume_option");
			localOptionResolution = GetXmlValue(localizationSection, "resolution_option");
			localOptionFullscreen = GetXmlValue(localizationSection, "fullscreen_option");
			localOptionSaveOption = GetXmlValue(localizationSection, "saveoption_option");

			localScores = GetXmlValue(localizationSection, "scores_scores");
			// Element names are matched exactly as written, so the file has to use the spellings
			// ok_scrores and reset_scrores.
			localScoresOk = GetXmlValue(localizationSection, "ok_scrores");
			localScoresReset = GetXmlValue(localizationSection, "reset_scrores");

			localHelpLabel = GetXmlValue(localizationSection, "help_label");
			localHelpBack = GetXmlValue(localizationSection, "help_back");

			localAboutProgrammer = GetXmlValue(localizationSection, "programmer_about");
			localAboutDesigner = GetXmlValue(localizationSection, "designer_about");
			localAboutMail = GetXmlValue(localizationSection, "mail_about");
			localAboutBack = GetXmlValue(localizationSection, "back_about");

			localYourHintEnterText = GetXmlValue(localizationSection, "hintentertext_your");
			localYourHintPlease = GetXmlValue(localizationSection, "hintplease_your");
			localYourHintIncorrect = GetXmlValue(localizationSection, "hintincorrect_your");
			localYourScores = GetXmlValue(localizationSection, "scores_your");
			localYourSave = GetXmlValue(localizationSection, "save_your");
			localYourCancel = GetXmlValue(localizationSection, "cancel_your");

			localLoading = GetXmlValue(localizationSection, "loading");

			localGameMenuPause = GetXmlValue(localizationSection, "pause_game");
			localGameMenuResume = GetXmlValue(localizationSection, "resume_game");
			localGameMenuRestart = GetXmlValue(localizationSection, "restart_game");
			localGameMenuSaveGame = GetXmlValue(localizationSection, "savegame_game");
			localGameMenuLoadGame = GetXmlValue(localizationSection, "loadgame_game");
			// The close-game text comes from exit_game, which is separate from exit_main and
			// exit_win.
			localGameMenuCloseGame = GetXmlValue(localizationSection, "exit_game");

			localWinScores = GetXmlValue(localizationSection, "scores_win");
			localWinReplay = GetXmlValue(localizationSection, "replay_win");
			localWinExit = GetXmlValue(localizationSection, "exit_win");
			localWinSkip = GetXmlValue(localizationSection, "skip_win");

			localGameScreenSaved = GetXmlValue(localizationSection, "screensaved_gameplay");
			localGameBonusSpeeding = GetXmlValue(localizationSection, "bonusspeed_gameplay");
			localGameBonusMagnet = GetXmlValue(localizationSection, "bonusmagnet_gameplay");
			localGameBonusBomb = GetXmlValue(localizationSection, "bonusbomb_gameplay");
			localGameBonusSkullPowerOff = GetXmlValue(localizationSection, "bonusskullpoweroff_gameplay");
			localGameDiamondRed = GetXmlValue(localizationSection, "diamondred_gameplay");
			localGameDiamondGreen = GetXmlValue(localizationSection, "diamondgreen_gameplay");
			localGameDiamondBlue = GetXmlValue(localizationSection, "diamondblue_gameplay");
			// localGameInfinity is read from the bare key infinity.
			localGameInfinity = GetXmlValue(localizationSection, "infinity");
			localGameVibrationEngine = GetXmlValue(localizationSection, "vibration_engine");
			localGameOver = GetXmlValue(localizationSection, "game_over");
			localGameTimeOver = GetXmlValue(localizationSection, "time_over");

			// Removing the Entry children only after every field and localAllList have been read
			// matters: moved earlier, each GetXmlValue call would find nothing and throw. The
			// strings already stored remain valid.
			localizationSection.RemoveAll();
		}

		private string GetXmlValue(XmlElement xml, string section)
		{
			// InnerText concatenates the text of any nested nodes under the named element.
			return xml[section].InnerText;
		}

		public static Localization LoadLocalization(string localizationFile)
		{
			// Behaves exactly like the constructor, including every exception it throws.
			return new Localization(localizationFile);
		}
	}
}
