/*
 * Toggles a static pause flag and its menu with the Escape key, and keeps the game unpaused with
 * the menu hidden while score mode is on.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    public UIControl menu;
    public static bool pause;

    private bool showing;

    void Start()
    {
        menu.Close();
    }

    void LateUpdate()
    {
        if (Variable.scoreMode)
        {
            if (pause)
                pause = false;

            if (menu.gameObject.activeSelf)
                menu.gameObject.SetActive(false);
            return;
        }

        // showing blocks repeats while Escape is held, so one press toggles once until the key is
        // released.
        if (!showing && Input.GetKey(KeyCode.Escape))
        {
            SetPause(!pause);
            showing = true;
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            showing = false;
        }
    }

    public void SetPause(bool pause)
    {
        if (Variable.scoreMode)
            return;

        if (pause)
            menu.Show();
        else
            menu.Close();


        Pause.pause = pause;
    }

    void OnDestroy()
    {
        // Clears the static flag so the next scene does not start paused.
        pause = false;
    }
}
