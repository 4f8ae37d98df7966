/*
 * Enables the load button only when a save file exists and the save button only outside score
 * mode, checking again whenever the panel is enabled. LoadGame and SaveGame are the button
 * handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControlSaveLoadGame : MonoBehaviour {
    
	
	public Button loadButton;
	public Button saveButton;

	void Start()
	{
		if (loadButton && !System.IO.File.Exists(GameSave.fileSave))
		{
			loadButton.interactable = false;
		}
		else if (loadButton)
		{
			loadButton.interactable = true;
		}
		if (saveButton && Variable.scoreMode)
		{
			saveButton.interactable = false;
		}
		else if (saveButton)
		{
			saveButton.interactable = true;
		}
	}

	void OnEnable()
	{
		Start();
	}

	public void LoadGame()
	{
		if (!System.IO.File.Exists(GameSave.fileSave))
			return;
        // Marks a saved-game load for the Load scene and leaves score mode.
        Variable.localSceneName = string.Empty;
        Variable.sceneLoadGame = true;
        Variable.scoreMode = false;
        SceneManager.LoadScene("Load");
	}

	public void SaveGame()
	{
		if (Variable.scoreMode)
		{
			return;
		}
		ItemGenerator gen = FindObjectOfType<ItemGenerator>();
		PlayerScores score = FindObjectOfType<PlayerScores>();
		Player playerCntrl = FindObjectOfType<Player>();
		Item[] items = FindObjectsOfType<Item>();
		// Only the generator is required, and the player, scores and items are passed on even when
		// not found.
		if (!gen)
		{
			print("Error. Save game -> Object not found!");
			return;
		}
		GameSave.SaveGameInFile(playerCntrl, items, gen, score);
		// Saving from the pause window unpauses the game afterwards.
		Pause pauseWindow = FindObjectOfType<Pause>();
		if(pauseWindow)
		{
			pauseWindow.SetPause(false);
		}
	}

}
