/*
 * Fills the menu and in-game UI texts with strings from the current language in
 * Variable.localLanguage. Text references are grouped by screen in the inspector. Any reference
 * left unassigned or destroyed is skipped, so one component can serve a scene that holds only some
 * of these screens. Start stores the instance in a static field and applies the language once, and
 * each later call to SetLanguage rewrites every assigned text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetLocalization : MonoBehaviour
{
	/// <summary>
	/// Each field is an optional Text, and SetLanguage writes one string into each assigned field.
	/// </summary>
	public Text MainMenuPlay;
	public Text MainMenuOption;
	public Text MainMenuScores;
	public Text MainMenuHelp;
	public Text MainMenuAbout;
	public Text MainMenuQuit;

	/// <summary>
	/// Space only adds inspector spacing between screen groups and has no runtime effect.
	/// </summary>
	[Space(10)]
	public Text MainDifficultPlay;
	public Text MainDifficultInfinity;
	public Text MainDifficultEasy;
	public Text MainDifficultMiddle;
	public Text MainDifficultHard;
	public Text MainDifficultBack;

	[Space(10)]
	public Text MainPlayNewGame;
	public Text MainPlayLoadGame;
	public Text MainPlayBack;

	[Space(10)]
	public Text MainOptionLabel;
	public Text MainOptionLanguage;
	public Text MainOptionMusicVolume;
	public Text MainOptionSoundVolume;
	public Text MainOptionResolution;
	public Text MainOptionFullscreen;
	public Text MainOptionVibrationEngine;
	public Text MainOptionSaveOption;

	[Space(10)]
	public Text MainScoresLabel;
	public Text MainScoresOk;
	public Text MainScoresReset;

	[Space(10)]
	public Text MainHelpLabel;
	public Text MainHelpBack;

	[Space(10)]
	public Text MainAboutBack;

	[Space(10)]
	public Text MainYourScoresLabel;
	public Text MainYourScoresSave;
	public Text MainYourScoresCancel;

	[Space(10)]
	public Text GameMenuPauseLabel;
	public Text GameMenuResume;
	public Text GameMenuRestart;
	public Text GameMenuSaveGame;
	public Text GameMenuLoadGame;
	public Text GameMenuExit;

	[Space(10)]
	public Text GameScoreLabel;
	public Text GameScoreReplay;
	public Text GameScoreExit;
	public Text GameScoreSkip;

	[Space(10)]
	public Text GameScreenShotSave;



	/// <summary>
	/// Holds the most recently started instance, so code without a reference to it can still call
	/// SetLanguage.
	/// </summary>
	public static UISetLocalization currentSetLocalization;

	private void Start()
	{
		// Set before SetLanguage runs, so the static reference is valid even when no language is
		// loaded yet.
		currentSetLocalization = this;
		SetLanguage();
	}
	
	public void SetLanguage()
	{
		Localizations.Localization lng = Variable.localLanguage;
		// With no language loaded, nothing is changed and the texts keep their scene values.
		if (lng == null)
			return;

		//MainMenu
		if (MainMenuPlay)
			MainMenuPlay.text = lng.localMainPlayMenu;
		if (MainMenuOption)
			MainMenuOption.text = lng.localMainOption;
		if (MainMenuScores)
			MainMenuScores.text = lng.localMainScores;
		if (MainMenuHelp)
			MainMenuHelp.text = lng.localMainHelp;
		if (MainMenuAbout)
			MainMenuAbout.text = lng.localMainAbout;
		if (MainMenuQuit)
			MainMenuQuit.text = lng.localMainExit;

		//Play
		if (MainPlayNewGame)
			MainPlayNewGame.text = lng.localPlayNewGame;
		if (MainPlayLoadGame)
			MainPlayLoadGame.text = lng.localPlayLoadGame;
		if (MainPlayBack)
			MainPlayBack.text = lng.localPlayBack;
		//Play/Difficult
		if (MainDifficultPlay)
			MainDifficultPlay.text = lng.localPlayDifficult;
		if (MainDifficultInfinity)
			MainDifficultInfinity.text = lng.localPlayInfinityLevel;
		if (MainDifficultEasy)
			MainDifficultEasy.text = lng.localPlayEasy;
		if (MainDifficultMiddle)
			MainDifficultMiddle.text = lng.localPlayMiddle;
		if (MainDifficultHard)
			MainDifficultHard.text = lng.localPlayHard;
		// The difficulty screen's back button reuses the play screen's back string.
		if (MainDifficultBack)
			MainDifficultBack.text = lng.localPlayBack;

		//Option
		if (MainOptionLabel)
			MainOptionLabel.text = $"<color=#00ffffff><size=20>{lng.localOption}:</size></color>";
		// The option label above is wrapped in rich-text tags for cyan colour and size 20, while
		// field labels like this one just get a trailing colon.
		if (MainOptionMusicVolume)
			MainOptionMusicVolume.text = lng.localOptionMusicVolume + ":";
		// The language selector's caption comes from the localization's own localLanguage entry.
		if (MainOptionLanguage)
			MainOptionLanguage.text = lng.localLanguage + ":";
		if (MainOptionSoundVolume)
			MainOptionSoundVolume.text = lng.localOptionSoundVolume + ":";
		if (MainOptionResolution)
			MainOptionResolution.text = lng.localOptionResolution + ":";
		if (MainOptionFullscreen)
			MainOptionFullscreen.text = lng.localOptionFullscreen;
		// The vibration option takes its string from an in-game entry, not from an option entry.
		if (MainOptionVibrationEngine)
			MainOptionVibrationEngine.text = lng.localGameVibrationEngine;
		if (MainOptionSaveOption)
			MainOptionSaveOption.text = lng.localOptionSaveOption;

		//Scores
		if (MainScoresLabel)
			MainScoresLabel.text = $"<color=#00ffffff><size=20>{lng.localScores}:</size></color>";
		// The scores label above gets the same colour and size tags as the option label.
		if (MainScoresOk)
			MainScoresOk.text = lng.localScoresOk;
		if (MainScoresReset)
			MainScoresReset.text = lng.localScoresReset;

		//Help
		if (MainHelpLabel)
			MainHelpLabel.text = lng.localHelpLabel;
		if (MainHelpBack)
			MainHelpBack.text = lng.localHelpBack;

		//About
		if (MainAboutBack)
			MainAboutBack.text = lng.localAboutBack;

		//YourScores
		if (MainYourScoresLabel)
			MainYourScoresLabel.text = lng.localYourScores;
		if (MainYourScoresSave)
			MainYourScoresSave.text = lng.localYourSave;
		if (MainYourScoresCancel)
			MainYourScoresCancel.text = lng.localYourCancel;

		//InGame
		//Menu
		if (GameMenuPauseLabel)
			GameMenuPauseLabel.text = lng.localGameMenuPause;
		if (GameMenuResume)
			GameMenuResume.text = lng.localGameMenuResume;
		if (GameMenuRestart)
			GameMenuRestart.text = lng.localGameMenuRestart;
		if (GameMenuSaveGame)
			GameMenuSaveGame.text = lng.localGameMenuSaveGame;
		if (GameMenuLoadGame)
			GameMenuLoadGame.text = lng.localGameMenuLoadGame;
		// The pause menu's exit button shows the close-game string.
		if (GameMenuExit) 
			GameMenuExit.text = lng.localGameMenuCloseGame;
		//WinScores
		if (GameScoreLabel)
			GameScoreLabel.text = lng.localWinScores;
		if (GameScoreReplay) 
			GameScoreReplay.text = lng.localWinReplay;
		if (GameScoreExit)
			GameScoreExit.text = lng.localWinExit;
		if (GameScoreSkip)
			GameScoreSkip.text = lng.localWinSkip;
		//ScreenShot
		if (GameScreenShotSave)
			GameScreenShotSave.text = lng.localGameScreenSaved;
	}
}
