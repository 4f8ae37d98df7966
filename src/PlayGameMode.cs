/*
 * Runs the countdown for timed game modes and ends the round with a win at zero. Start takes the
 * mode from the shared setting and sets its default duration unless SetGameModeParam already
 * supplied one, storing the finish time in lastTime. Update then shows the remaining time as
 * minutes and seconds, ticks and flashes the text in the last ten seconds, and calls Win on the
 * main PlayerScores; infinity mode skips all of this.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayGameMode : MonoBehaviour
{
    public UIControlGameMode.GameMode currentGameMode;


    public Text outTime;

    public AudioClip clipTimePick;

    /// <summary>
    /// Remained second!
    /// Количество оставшихся секунд
    /// </summary>
    [Tooltip("Remained second!")]
    public int remainedSecond;

    public static PlayGameMode mainPlayGameMode;

    public static bool changeTime;

    private float lastTime;

    private float lastTimePickMinSecond;
    private bool colorChanged;

    void Awake()
    {
        mainPlayGameMode = this;
    }

    void Start()
    {
        currentGameMode = Variable.gameMode;

        // changeTime skips the defaults once so that a time set through SetGameModeParam is kept,
        // and is then cleared.
        if (!changeTime)
            SetGameMode();
        else
            changeTime = false;
    }

    private void SetGameMode()
    {
        switch (currentGameMode)
        {
            case UIControlGameMode.GameMode.gmEasy:
                remainedSecond = 60 * 5;
                break;
            case UIControlGameMode.GameMode.gmMiddle:
                remainedSecond = 60 * 3;
                break;
            case UIControlGameMode.GameMode.gmHard:
                remainedSecond = 60;
                break;
            default:
                remainedSecond = 60 * 5;
                break;
        }

        outTime.text = Variable.localLanguage.localGameInfinity;


        // lastTime holds the finish moment, so the remaining seconds are recomputed from the clock
        // each frame rather than counted down.
        lastTime = Time.time + remainedSecond;
    }

    /// <summary>
    /// Установка сложности игры вручную
    /// </summary>
    public void SetGameModeParam(UIControlGameMode.GameMode gameMode, int second)
    {
        changeTime = true;
        currentGameMode = gameMode;
        remainedSecond = second;
        lastTime = Time.time + second;
    }

    void Update()
    {
        if (currentGameMode == UIControlGameMode.GameMode.gmInfinity ||
            remainedSecond < 0 || !Player.player || Variable.scoreMode)
            return;

        // Convert.ToInt32 rounds to nearest, so 10.6 s left shows as 11 and 10.4 s as 10; 125 s
        // displays as 02:05.
        remainedSecond = Convert.ToInt32(lastTime - Time.time);
        outTime.text = string.Format("{00:00}:{01:00}", remainedSecond / 60, remainedSecond % 60);


        // Under 11 seconds, each half second plays the tick sound and alternates the text between
        // white and red.
        if (remainedSecond < 11 && Time.time > lastTimePickMinSecond + 0.5F)
        {
            AudioSource.PlayClipAtPoint(clipTimePick, Vector3.zero, Variable.settingsSoundVolume);

            Color currColor = Color.red;

            if (!colorChanged)
            {
                currColor = Color.white;
                colorChanged = true;
            }
            else
            {
                colorChanged = false;
            }
            outTime.color = currColor;

            lastTimePickMinSecond = Time.time;
        }

        if (remainedSecond <= 0)
            PlayerScores.mainPlayerScores.Win();
    }
}
