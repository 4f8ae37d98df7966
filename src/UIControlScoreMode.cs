/*
 * Handles name entry for a finished game's score and keeps shared scores in a static XML document
 * mirrored into Scores. Start loads the file once, ensures a userscores root and feeds each stored
 * entry to Scores, then shows the panel only in score mode. AddNewScore validates the name, adds
 * the entry to both stores and returns to the other panel, and ResetScores clears both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;


public class UIControlScoreMode : MonoBehaviour
{
	public static int score;
	public InputField inpUserName;
	public Text outScores;
	public UIControl showing;
	public AudioClip clipErrorText;

	public static XmlDocument scoreList;
	public static XmlElement mainChild;
	public static string fileName = "userscores.xml";
	private Color startColor;

	private void Start()
	{
		// Saved before ResetName, which restores this colour after an error hint turned the
		// placeholder red.
		startColor = inpUserName.placeholder.GetComponent<Text>().color;
		ResetName();

		// Runs only while the shared document exists and is empty, so later Start calls don't
		// reload the file.
		if (scoreList != null && scoreList.ChildNodes.Count == 0)
		{
			try
			{
				scoreList.XmlResolver = null;
				if (System.IO.File.Exists(fileName) && !string.IsNullOrEmpty(System.IO.File.ReadAllText(fileName)))
					scoreList.Load(fileName);
			}
			catch { }
			// The root is found or created here whether the load ran, was skipped or failed, so
			// mainChild is set afterwards.
			mainChild = scoreList["userscores"];
			if (mainChild == null)
			{
				mainChild = scoreList.CreateElement("userscores");
				scoreList.AppendChild(mainChild);
			}
			LoadUserScores();
		}

		if (Variable.scoreMode)
		{
			outScores.text = Variable.localLanguage.localScores + ": " + score;
			showing.Close();
		}
		else
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Rejects any punctuation, symbol, digit or separator such as a space: "Ann" passes, "Ann 2"
	/// fails.
	/// </summary>
	bool TestName(string name)
	{
		foreach (char c in name) //символы и знаки
			if (char.IsPunctuation(c) || char.IsSymbol(c) || char.IsNumber(c) || char.IsSeparator(c))
				return false;
		return true;
	}

	public void AddNewScore()
	{
		string name = inpUserName.text;
		bool hintEmpty = false;
		if (string.IsNullOrEmpty(name))
		{
			Text txt = inpUserName.placeholder.GetComponent<Text>();
			txt.text = Variable.localLanguage.localYourHintPlease;
			txt.color = Color.red;
			hintEmpty = true;
		}
		else if (!TestName(name))
		{
			Text txt = inpUserName.placeholder.GetComponent<Text>();
			inpUserName.text = string.Empty;
			txt.text = Variable.localLanguage.localYourHintIncorrect;
			txt.color = Color.red;
			hintEmpty = true;
		}
		if (hintEmpty)
		{
			AudioSource.PlayClipAtPoint(clipErrorText, Vector3.zero, Variable.settingsSoundVolume);
			return;
		}

		Scores.AddScoreInList(name, score.ToString(), true);

		// The tag is the player name and the text is the score, so repeated names give sibling
		// elements.
		XmlElement node = scoreList.CreateElement(name);
		node.InnerText = score.ToString();
		mainChild.AppendChild(node);

		Variable.scoreMode = false;
		score = 0;
		showing.Show();
		Scores.mainScores.UpdateScores();
		gameObject.SetActive(false);
	}

	public void CancelScore()
	{
		Variable.scoreMode = false;
		showing.Show();
		gameObject.SetActive(false);
	}

	public void ResetScores()
	{
		Scores.ResetScores();
		mainChild.RemoveAll();
	}

	public void ResetName()
	{
		inpUserName.text = "";
		Text t = inpUserName.placeholder.GetComponent<Text>();
		t.color = startColor;
		t.text = Variable.localLanguage.localYourHintEnterText;
	}

	public void LoadUserScores()
	{
		foreach (XmlElement t in mainChild.ChildNodes)
			if (!string.IsNullOrEmpty(t.Name) && !string.IsNullOrEmpty(t.InnerText))
				Scores.AddScoreInList(t.Name, t.InnerText, true);
		Scores.mainScores.UpdateScores();
	}
}
