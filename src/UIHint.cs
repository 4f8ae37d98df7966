/*
 * Shows a shared tooltip near the pointer, with the text from textHint, while the pointer rests
 * over a UI element. All instances drive one static hint object, created lazily from a Resources
 * prefab under the first Canvas found. Start attaches UIHintChild to direct children that have no
 * UIHint of their own, so hovering a child reports to the parent. Entering shows the hint and
 * leaving hides it, and a new hint must wait one second after the last show, hide or enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIHint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public string textHint = "Hello";

	private bool showing;
	private float lastShowingTime;
	private static GameObject hintSource;
	private static RectTransform hintTransform;
	private static Text textSource;

	private void Start()
	{
		lastShowingTime = Time.time;
		showing = false;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.GetComponent<UIHint>())
				t.gameObject.AddComponent<UIHintChild>().main = gameObject;
		}
	}

	private void OnDisable()
	{
		if (showing)
			ShowHint(false);
		showing = false;
	}

	private void OnEnable()
	{
		//don't show hint !!!
		lastShowingTime = Time.time;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (eventData.pointerEnter != gameObject || !showing)
			return;
		showing = false;
		ShowHint(false);
		lastShowingTime = Time.time;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Events whose pointerEnter isn't this object are ignored, so UIHintChild rewrites that
		// field before forwarding.
		if (eventData.pointerEnter != gameObject || showing)
			return;

		// For example, a hint shown or hidden at time 5.0 can't reappear before 6.0.
		if (Time.time < lastShowingTime + 1f)
			return;
		showing = true;
		ShowHint(true);
		lastShowingTime = Time.time;
	}

	private void ShowHint(bool show)
	{
		Vector3 mousePos = Input.mousePosition;
		RectTransform t = GetComponent<RectTransform>();
		//calculate X position
		float width = GetTextFontWidth(14, textHint.Length);
		// Width is estimated at 14 px per character, so a 10-character hint is 140 px wide; with
		// the mouse at x 500 the box starts at 430, and it is then clamped to the screen.
		float X = mousePos.x - width / 2f;
		float Y = mousePos.y;
		if (X + width >= Screen.width)
			X = Screen.width - width;
		else if (X < 0)
			X = 0;
		//calculate Y position
		if (Y >= Screen.height)
			Y = t.position.y - t.sizeDelta.y;
		else if (Y < 0)
			Y = 0;

		GlobalShowHint(InternalFunction.SetVector(X, Y), show, textHint);
	}

	static int GetTextFontWidth(int size, int textLength)
	{
		return size * textLength;
	}


	static void GlobalShowHint(Vector3 ShowPoint, bool show, string text)
	{
		if (!hintSource)
		{
			Canvas cnv = FindObjectOfType<Canvas>();
			if (!cnv) return;
			hintSource = Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIHintStyle"), cnv.transform, true);
			hintTransform = hintSource.GetComponent<RectTransform>();
			textSource = hintSource.GetComponentInChildren<Text>();
		}
		if (!textSource)
		{
			Debug.LogError("ERROR! In an object a prompt is not found object of Text");
			return;
		}

		// When show is false, the object is only deactivated, and its position and text are kept.
		hintSource.SetActive(show);
		if (!show) return;

		//position
		hintTransform.position = ShowPoint;
		//text
		textSource.text = text;
		int width = GetTextFontWidth(14, text.Length);
		hintTransform.sizeDelta = new Vector2(width, hintTransform.sizeDelta.y);
	}

	/// <summary>
	/// children in parent
	/// </summary>
	public class UIHintChild : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public GameObject main;

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (main.GetComponent<UIHint>())
			{
				eventData.pointerEnter = main;
				main.GetComponent<UIHint>().OnPointerEnter(eventData);
			}
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			if (main.GetComponent<UIHint>())
			{
				eventData.pointerEnter = main;
				main.GetComponent<UIHint>().OnPointerExit(eventData);
			}
		}
	}
}
