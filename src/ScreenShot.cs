/*
 * Saves a PNG screenshot when Ctrl+C is pressed, plays a sound and shows a hint that Update hides
 * again once timeShowing seconds have passed since the capture.
 */
using System;
using UnityEngine;
using System.IO;

public class ScreenShot : MonoBehaviour
{
    public static string screenShotPath = "ScreenShots";

    public RectTransform hint;
    public float timeShowing = 3.0f;
    public AudioClip screenClip;

    private float lastTime;
    private int index;


    public bool shot;
    /// <summary>
    /// blocks repeat captures while the keys stay held; cleared only when C is released with Ctrl
    /// still down
    /// </summary>
    bool shoting;

    void Start()
    {
        hint.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (Time.time > lastTime + timeShowing)
        {
            if (hint.gameObject.activeSelf)
                hint.gameObject.SetActive(false);
        }

        if (!shoting)
            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKey(KeyCode.C))
            {
                ScreenShotSave();
                return;
            }

        if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            if (Input.GetKeyUp(KeyCode.C))
                shoting = false;
    }

    public void ScreenShotSave()
    {
        if (!Directory.Exists(screenShotPath))
            Directory.CreateDirectory(screenShotPath);

        string fileName = string.Empty;

        // index keeps rising for the object's lifetime, so names made within the same second still
        // differ, and any name that already exists on disk is skipped
        while (string.IsNullOrEmpty(fileName) || File.Exists(fileName))
        {
            fileName = screenShotPath + "/" + "ScreenShot_" + DateTime.Now.ToString("hh-mm-ss-yyyy") + " (" + index + ")" + ".png";
            index++;
        }


        Application.CaptureScreenshot(fileName);
        AudioSource.PlayClipAtPoint(screenClip, transform.position, Variable.settingsSoundVolume);
        print("Screen: " + fileName);

        // restarts the hint timer checked at the top of Update
        lastTime = Time.time;
        hint.gameObject.SetActive(true);

        shot = true;
        shoting = true;
    }
}
