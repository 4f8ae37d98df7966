/*
 * Animates a UI window in and out and supplies button handlers for switching windows, loading
 * scenes and quitting. Awake caches the window's Image colour and scale. Animate collapses the
 * window and makes it transparent; when animateControl is set, it also hides and shrinks the
 * children and records them. Update grows and fades the window back, then reveals the children one
 * at a time, and with animateControl each child grows back in its own ControlSizeChange coroutine.
 * Close hides the children through WindowClose and deactivates the window, and the yieldStop flag,
 * raised by Show and Close and cleared by Update, tells running coroutines to stop.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControl : MonoBehaviour {

	public enum AnimateUIControlType
	{
		animStretch,
		animLeft,
		animRight,
		animTop,
		animBottom
	}

	public bool mainWindow;
	public AnimateUIControlType animateType;
	public float showControlInTime;
	public UnityEvent onLoadWindow;

	public UnityEvent onShowWindow;
	public UnityEvent onCloseWindow;
	public bool animate = true, animateControl = true;

	Color startColor;
	RectTransform rect;
	Vector3 startSize;
	Image mainMenu;
	bool yieldStop = false;
	/// <summary>
	/// Set in Start by each window marked mainWindow, so the last one to start is kept.
	/// </summary>
	public static UIControl InstanceMmainWindow;
	float lastTime;
	int index;
	Color clr;
	bool allElemDisAnimate;
	/// <summary>
	/// Parallel lists filled by Animate, holding a child's RectTransform and the scale it had
	/// before shrinking; ControlSizeChange reads both at the same position, and they are cleared
	/// only in Awake.
	/// </summary>
	readonly System.Collections.Generic.List<Vector3> controlSaveSizes = new System.Collections.Generic.List<Vector3>();
	readonly System.Collections.Generic.List<RectTransform> controlCurrentSizes = new System.Collections.Generic.List<RectTransform>();

	
	void Awake()
	{
		mainMenu = GetComponent<Image>();
		startColor = mainMenu.color;
		controlCurrentSizes.Clear();
		controlSaveSizes.Clear();
		rect = GetComponent<RectTransform>();
		startSize = rect.localScale;
		onLoadWindow.Invoke();
	}

	void Start()
	{
		if (mainWindow)
		{
			InstanceMmainWindow = this;
			Animate();
            if (Variable.scoreMode)
            {
                Close();
            }
		}
        else
        {
            gameObject.SetActive(false);
        }
	}

	[ContextMenu("Show Animation")]
	void Animate()
	{
		if (!Application.isPlaying)
		{
			print("Please! For playing the animate. It is needed to start a game");
			return;
		}
		if (animate)
		{
			for (int i = 0; i < transform.childCount && animateControl; i++)
			{
				GameObject item = transform.GetChild(i).gameObject;
				item.SetActive(false);
				RectTransform rectTr = item.GetComponent<RectTransform>();
				if (rectTr)
				{
					controlCurrentSizes.Add(rectTr);
					controlSaveSizes.Add(rectTr.localScale);
					rectTr.localScale = Vector3.zero;
				}
			}
			// new Color() is transparent black, the starting point of the fade-in.
			mainMenu.color = new Color();
			if (animateType == AnimateUIControlType.animStretch)
			{
				rect.localScale = Vector3.zero;
			}
			else if (animateType == AnimateUIControlType.animLeft)
			{
				rect.localScale = Vector3.up * startSize.y;
			}
			else if (animateType == AnimateUIControlType.animRight)
			{
				rect.localScale = Vector3.up * startSize.y;
			}
			else if (animateType == AnimateUIControlType.animTop)
			{
				// Top and bottom keep only the width, so the window opens vertically.
				rect.localScale = new Vector3(startSize.x, 0, 0);
			}
			else if (animateType == AnimateUIControlType.animBottom)
			{
				rect.localScale = new Vector3(startSize.x, 0, 0);
			}
			// The fade colour is the designed colour at alpha 0, which Update raises step by step.
			clr = startColor;
			clr.a = 0;
			index = 0;
		}
		// This fires even when animate is off, so listeners run on every show.
		onShowWindow.Invoke();
	}

	void Update()
	{
		if (!animate)
		{
			return;
		}
		// && binds before ||, so the test reads (colour not yet restored and still translucent) or
		// scale not yet restored. Unity compares vectors and colours approximately, which lets the
		// lerps end.
		if (mainMenu.color != startColor && mainMenu.color.a < 1 || rect.localScale != startSize)
		{
			// Each frame covers deltaTime*10 of the remaining gap, about a sixth at 60 fps, so the
			// growth slows as it nears full size.
			rect.localScale = Vector3.Lerp(rect.localScale, startSize, Time.deltaTime * 10);

			// Alpha grows 0.1 per frame up to the designed alpha, so the fade takes at most ten
			// frames whatever the frame rate.
			clr.a = Mathf.Min(clr.a + 0.1f, startColor.a);
			mainMenu.color = clr;
		}
		else if (Time.time > lastTime + showControlInTime && index < transform.childCount)
		{
			// Children appear only after the window is complete, one every showControlInTime
			// seconds.
			transform.GetChild(index).gameObject.SetActive(true);
			lastTime = Time.time;
			if (animateControl)
			{
				StartCoroutine(ControlSizeChange(index));
			}
			index++;
		}
		// Clearing the flag here makes it a one-frame signal, so a coroutine that checks it after
		// this point keeps running.
		if (yieldStop)
		{
			yieldStop = false;
		}
	}

	/// <summary>
	/// Eases one recorded child toward its saved scale by deltaTime*4 of the gap per frame; the
	/// child index must match its position in the recorded lists.
	/// </summary>
	System.Collections.IEnumerator ControlSizeChange(int index)
	{
		RectTransform current = controlCurrentSizes[index];
		Vector3 startSize = controlSaveSizes[index];
		while (current.localScale != startSize && !yieldStop)
		{
			if (yieldStop)
				break;
			current.localScale = Vector3.Lerp(current.localScale, startSize, Time.deltaTime * 4);
			yield return 0;
		}
	}

	System.Collections.IEnumerator WindowClose()
	{
		Vector3 changeSize = rect.localScale;
		allElemDisAnimate = false;
		foreach (RectTransform item in controlCurrentSizes)
		{
			item.gameObject.SetActive(false);
		}
		while (!allElemDisAnimate && !yieldStop)
		{
			if (rect.localScale == changeSize || mainMenu.color == new Color())
			{
				allElemDisAnimate = true;
			}
			rect.localScale = Vector3.Lerp(rect.localScale, changeSize, Time.deltaTime * 4);
			mainMenu.color = Color.Lerp(mainMenu.color, new Color(), Time.deltaTime * 7);
			yield return 0;
		}
        gameObject.SetActive(false);
    }

	public void Show()
	{
		if (!gameObject.activeSelf)
		{
			// Raised so that coroutines left over from an earlier show or close stop before the
			// new animation.
			yieldStop = true;
			gameObject.SetActive(true);
			Animate();
		}
	}

	public void Close()
	{
		if (!gameObject.activeSelf)
        {
            return;
        }
		// StartCoroutine runs WindowClose up to its first yield at once, and with yieldStop
		// already true its loop test fails there, so the window is deactivated during this call.
		yieldStop = true;
		onCloseWindow.Invoke();
		StartCoroutine(WindowClose());
	}

    public void ShowScene(string showSceneName)
	{
        SceneManager.LoadScene(showSceneName);
	}

    public void ShowSceneWithProgress(string showSceneName)
    {
        SceneTools.ShowSceneProgress(showSceneName);
    }

    public void RestartScene(bool withProgress)
    {
        string currentScene = SceneManager.GetActiveScene().name;
        if (!withProgress)
        {
            ShowScene(currentScene);
        }
        else
        {
            ShowSceneWithProgress(currentScene);
        }
    }

	/// <summary>
	/// Closes this window before opening the target, and a null target only closes.
	/// </summary>
	public void ShowWindow(UIControl window)
	{
        Close();
        if (!window)
		{
			return;
		}
		window.Show();
	}

	public void SendApplicationQuit()
	{
		Application.Quit();
	}

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
    
}
