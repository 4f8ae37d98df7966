/*
 * Fills the credits text from Credits.txt in the game folder when that file exists. Each time the
 * window shows, it moves the scroll content to y = -1000, and it restores the designed position
 * when the window closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControlCredits : MonoBehaviour {

	
	public UIControl thisWindow;
	public Text outText;
    public ScrollRect scrollControl;
    string creditsFile;
	RectTransform control;
	Vector3 savePoint;

    void Awake()
    {
        // The first child of the scroll viewport is the content that gets moved.
        control = scrollControl.viewport.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
        savePoint = control.localPosition;
        thisWindow.onShowWindow.AddListener(() =>
        {
            control.localPosition = Vector3.up * -1000;
        });
        thisWindow.onCloseWindow.AddListener(() =>
        {
            control.localPosition = savePoint;
        });
    }

	void Start()
	{
		creditsFile = Variable.GameDefaultFolder + "/Credits.txt";
		if (System.IO.File.Exists(creditsFile))
		{
			outText.text = System.IO.File.ReadAllText(creditsFile);
		}
	}

	void Update()
	{
		
	}
	
}
