/*
 * Binds a settings panel's controls to shared settings on Variable and to Screen. Start first
 * attaches change handlers so each user edit writes straight through, then fills the resolution
 * and language dropdowns and sets their selected indexes. The option lists are cached on Variable
 * the first time, so later runs reuse them instead of rebuilding them. LoadParamters then pushes
 * the saved volumes and vibration flag into the controls. A hint object stays visible until its
 * target button is clicked; the click destroys it and stores false under the hint config key.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIConfiguration : MonoBehaviour
{
    public Slider inpMusic;     // Music
    public Slider inpSound;     // Sound
    public Toggle inpFullScreen;    // FullScreen
    public Dropdown inpLanguage;    // Language
    public Dropdown inpResolution;  // Resolution
    public Toggle inpVibrationEngine;   // Vibration Effect

    [Space(50)]
    public GameObject hintObject;
    public GameObject hintTarget;

    /// <summary>
    /// Slider drags reach this setter through the listener in Start, and LoadParamters reaches it
    /// directly, so both paths keep Variable and the slider in step.
    /// </summary>
    public float musicVolume
    {
        get{ return inpMusic.value; }
        set
        {
            Variable.settingsMusicVolume = value;
            inpMusic.value = value;
        }
    }
    public float soundVolume
    {
        get{ return inpSound.value; }
        set
        {
            Variable.settingsSoundVolume = value;
            inpSound.value = value;
        }
    }

    /// <summary>
    /// True when no value is stored (null) or the stored text converts to true, so the hint shows
    /// by default; stored text other than True or False makes Convert.ToBoolean throw.
    /// </summary>
    bool ShowHint
    {
        get
        {
            object hintShowState = UnityEngine.Variable.GetConfigValue ("HintHelpShow289201");
            if (hintShowState == null || System.Convert.ToBoolean (hintShowState.ToString ()) == true) {
                return true;
            }
            return false;
        }
        // The assigned value is never read: any assignment, true or false, destroys hintObject and
        // stores false, and only while hintObject still exists.
        set
        {
            if (hintObject) {
                MonoBehaviour.Destroy (hintObject);
                Variable.SetConfigValue("HintHelpShow289201",false);
            }
        }
    }

    void Start()
    {
        // Listeners are attached before the controls get their initial values below, so those
        // assignments can run these handlers when they change a control's value.
        inpMusic.onValueChanged.AddListener (delegate(float value) {
            musicVolume = value;
        });
        inpSound.onValueChanged.AddListener (delegate(float value) {
            soundVolume = value;
        });
        inpFullScreen.onValueChanged.AddListener (delegate(bool fullscreen) {
            Screen.fullScreen = fullscreen;
        });
        inpVibrationEngine.onValueChanged.AddListener (delegate(bool usingVib) {
            Variable.itemVibrationEngine = usingVib;        
        });
        inpResolution.onValueChanged.AddListener (delegate(int index) {
            Variable.settingsSaveResolutionIndex = index;
            // The dropdown index is used directly on settingsSaveResolutions, which relies on the
            // options and the list being appended in the same order.
            Resolution res = Variable.settingsSaveResolutions [index];
            Screen.SetResolution (res.width, res.height, Screen.fullScreen);
        });

        // Options are cleared and then rebuilt from either a fresh scan or the cache, so reopening
        // the panel does not duplicate entries.
        inpResolution.options.Clear ();
		inpFullScreen.isOn = Screen.fullScreen;
        //Get all resolutions
        if (Variable.settingsSaveResolutions == null)
        {
            Variable.settingsSaveResolutions = new List<Resolution>();
            Variable.settingsSaveResolutionStrings = new List<Dropdown.OptionData>();
            foreach (Resolution res in Screen.resolutions)
            {
                // Duplicates and anything under 600 wide are skipped, so 640x480 is kept and
                // 320x240 is dropped.
                if (Variable.settingsSaveResolutions.Contains (res) || res.width < 600) {
                    continue;
                }
                string content = string.Format ("{0}x{1}",res.width,res.height);
                Dropdown.OptionData optionData = new Dropdown.OptionData (content);
                inpResolution.options.Add (optionData);

                // The option and its Resolution are added together, so dropdown index i always
                // matches list index i.
                Variable.settingsSaveResolutions.Add(res);
                Variable.settingsSaveResolutionStrings.Add(optionData);

                // If no entry matches the current screen size, the index keeps whatever value
                // Variable already held.
                if (res.width == Screen.width && res.height == Screen.height) {
                    Variable.settingsSaveResolutionIndex = inpResolution.options.Count - 1;
                }
            }
        }
        else
        {
            foreach(Dropdown.OptionData data in Variable.settingsSaveResolutionStrings)
            if (data != null) {
                    inpResolution.options.Add (data);
            }
                

            // Only the index is recomputed on later runs; break keeps the first entry matching the
            // current size.
            for(int i = 0;i < Variable.settingsSaveResolutions.Count;i++)
            {
                Resolution res = Variable.settingsSaveResolutions[i];
                if (res.width == Screen.width && res.height == Screen.height)
                {
                    Variable.settingsSaveResolutionIndex = i;
                    break;
                }
            }
        }

        // Language options are built once from Variable.GetLanguageNames and reused afterwards.
        if (Variable.settingsSaveLanguagesStrings == null) {
            Variable.settingsSaveLanguagesStrings = new List<Dropdown.OptionData> ();
            var langNames = Variable.GetLanguageNames ();
            foreach (string lang in langNames) {
                Variable.settingsSaveLanguagesStrings.Add (new Dropdown.OptionData (lang));
            }
        }
        inpLanguage.AddOptions (Variable.settingsSaveLanguagesStrings);
        inpLanguage.onValueChanged.AddListener (delegate(int index) {
            // set language
            Variable.SetLanguage (index);
            // update UI Language
            if (UISetLocalization.currentSetLocalization) {
                UISetLocalization.currentSetLocalization.SetLanguage ();
            }
        });

        // Set only after AddOptions and the resolution fill, so the indexes point at existing
        // options.
        inpLanguage.value = Variable.GetCurrentLanguageIndex ();
        inpResolution.value = Variable.settingsSaveResolutionIndex;
        
        LoadParamters ();



        // Hidden first, then shown again only when ShowHint allows it.
        hintObject.SetActive (false);

        // hint
        if (ShowHint) {
            hintObject.SetActive (true);
            hintTarget.GetComponent<Button> ().onClick.AddListener (delegate() {
                ShowHint = false;
            });
        } else {
            // This assignment destroys the hint object and rewrites false to the config.
            ShowHint = false;
        }
    }

    /// <summary>
    /// Copies saved values into the controls through the properties, which write the same values
    /// back to Variable.
    /// </summary>
    void LoadParamters()
    {
        musicVolume = Variable.settingsMusicVolume;
        soundVolume = Variable.settingsSoundVolume;

        inpVibrationEngine.isOn = Variable.itemVibrationEngine;
    }
}
