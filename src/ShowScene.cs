/*
 * Starts an asynchronous scene load on start and shows its progress on a slider and a percent
 * label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShowScene : MonoBehaviour
{
    public Slider outDrawValue;
    public Text outTextValue;

    bool workable;

    AsyncOperation ascop;

    float value;

    // Use this for initialization
    void Start()
    {
        workable = false;

        outDrawValue.value = 0.0f;

        // a named scene wins over the sceneLoadGame flag; with neither, ascop stays null and
        // Update does nothing
        if (!string.IsNullOrEmpty(Variable.localSceneName))
            ascop = SceneManager.LoadSceneAsync(Variable.localSceneName);
        else if (Variable.sceneLoadGame)
            ascop = SceneManager.LoadSceneAsync("Levels");

        // cleared so a later load screen does not reuse the name
        Variable.localSceneName = string.Empty;

        workable = true;

    }

    void Update()
    {
        if (!workable || ascop == null)
            return;

        value = ascop.progress;

        if (value > 1)
            value = 1;


        // progress 0.45 shows as 45%
        outTextValue.text = Variable.localLanguage.localLoading + " " + Convert.ToInt32(100f * Mathf.Abs(value) / 1f) + "%";

        outDrawValue.value = value;
    }
}
