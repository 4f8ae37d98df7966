/*
 * Picks the game mode and loads the Levels scene. The inpChecked toggle selects the infinity mode:
 * turning it on collapses the difficulty toggles and shrinks the window, and turning it off grows
 * them back. LateUpdate watches the toggle group and maps the active toggle's name to selectMode,
 * which the play button passes to SetGameMode.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIControlGameMode : MonoBehaviour
{

	public enum GameMode
	{
		gmInfinity,
		gmEasy,
		gmMiddle,
		gmHard
	}
	public UIControl thisWindow;
	public Toggle inpChecked;
	public Button playButton;
	public RectTransform contentSelectType;
	public ToggleGroup toggles;

	static RectTransform rect;
	Vector3 startScale;
	Vector3 startContentScale;
	GameMode selectMode = GameMode.gmInfinity;

	Toggle last;
	bool lastActive;
	/// <summary>
	/// The infinity toggle overrides the argument; otherwise a gmInfinity argument means no
	/// difficulty has been picked yet, so the last seen toggle is read again.
	/// </summary>
	void SetGameMode(GameMode mode)
	{
		if (inpChecked.isOn)
		{
			mode = GameMode.gmInfinity;
		}
		else
		{
			if (mode == GameMode.gmInfinity)
			{
				OnChageToggle(last);
				mode = selectMode;
			}
		}
		print(mode);
		Variable.gameMode = mode;
		thisWindow.ShowSceneWithProgress("Levels");
	}

	void Awake()
	{
		rect = GetComponent<RectTransform>();
		playButton.onClick.AddListener(() =>
			{
				SetGameMode(selectMode);
			});
		inpChecked.onValueChanged.AddListener(OnChangeMode);
		startContentScale = contentSelectType.sizeDelta;
		startScale = rect.sizeDelta;
		// Applies the toggle's initial state, and with the toggle off this does nothing because
		// lastActive starts false.
		OnChangeMode(inpChecked.isOn);
	}

	void OnChangeMode(bool infinity)
	{
		// Syncs the selected difficulty before the layout changes.
		LateUpdate();
		// A resize still running stops; the new one goes on from the sizes it left.
		StopAllCoroutines();
		StartCoroutine(ChangeSizeAndControl(infinity));
	}

	/// <summary>
	/// Only the names Easy, Middle and Hard change selectMode; any other toggle name leaves it as
	/// it was.
	/// </summary>
	void OnChageToggle(Toggle tg)
	{
		string itemName = tg.name;
		if (itemName == "Easy")
		{
			selectMode = GameMode.gmEasy;
		}
		else if (itemName == "Middle")
		{
			selectMode = GameMode.gmMiddle;
		}
		else if (itemName == "Hard")
		{
			selectMode = GameMode.gmHard;
		}
	}

	/// <summary>
	/// Takes the first active toggle of the group. The first one seen is recorded and sets the mode
	/// only while the infinity toggle is off, and later a change of name updates selectMode.
	/// </summary>
	void LateUpdate()
	{
		Toggle current = null;
		Toggle[] active = toggles.ActiveToggles().ToArray();
		if (active.Length > 0)
		{
			current = active[0];
		}
		if (last == null && current != null)
		{
			last = current;
			if (!inpChecked.isOn)
			{
				OnChageToggle(current);
			}
		}
		if (current != null && last.name != current.name)
		{
			OnChageToggle(current);
			last = current;
		}
	}

	System.Collections.IEnumerator ChangeSizeAndControl(bool active)
	{
		// Runs only when the state changes, so repeating the same value does nothing.
		if (active != lastActive)
		{
			lastActive = active;
			if (active)
			{
				toggles.gameObject.SetActive(false);
				float height = contentSelectType.rect.height;
				// Shrinks 5 units per frame, e.g. 12, 7, 2, -3, and the next pass clamps to 0 and
				// ends the loop.
				while (height != 0)
				{
					if (height < 0)
					{
						height = 0;
					}
					contentSelectType.sizeDelta = InternalFunction.SetVector(contentSelectType.sizeDelta.x, height, 0f);
					if (height > 0)
					{
						height -= 5;
					}
					yield return 0;
				}
				contentSelectType.gameObject.SetActive(false);
				height = rect.sizeDelta.y;
				// Height of the collapsed window.
				float minSize = 113;
				while (height != minSize)
				{
					if (height < minSize)
					{
						height = minSize;
					}
					rect.sizeDelta = InternalFunction.SetVector(startScale.x, height, 0f);
					if (height > minSize)
					{
						height -= 5;
					}
					yield return 0;
				}
			}
			else
			{
				Vector3 current = rect.sizeDelta;
				// Grows 5 units per frame up to the designed height, so the speed depends on the
				// frame rate.
				while (rect.sizeDelta.y != startScale.y)
				{
					if (current.y > startScale.y)
					{
						current.y = startScale.y;
					}
					rect.sizeDelta = current;
					current.y += 5;
					yield return 0;
				}
				contentSelectType.gameObject.SetActive(true);
				current = contentSelectType.sizeDelta;
				while (contentSelectType.sizeDelta.y != startContentScale.y)
				{
					if (current.y > startContentScale.y)
					{
						current.y = startContentScale.y;
					}
					contentSelectType.sizeDelta = current;
					current.y += 5;
					yield return 0;
				}
				toggles.gameObject.SetActive(true);
			}
		}
		yield return null;
	}
}
