using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The host's part of a Unity player: paths, prefabs, scenes, boot, frames at a fixed step and
    /// the typed commands (click, set, hold, hover, wait, show, where, quit).
    /// </summary>
    public static class PlayHost
    {
        public const float FrameStep = 1f / 30f;
        /// <summary>
        /// The last object sent PointerEnter; the next hover sends it PointerExit first.
        /// </summary>
        static GameObject hovered;

        /// <summary>
        /// Boots the game; profileFolder is the per-user folder (null: $HOME/.config/unity3d/Play).
        /// </summary>
        public static void Start(string profileFolder)
        {
            // Trimmed so that the appended "/Play_Data" does not double the separator.
            string programFolder = AppContext.BaseDirectory.TrimEnd('/');
            if (profileFolder == null)
                profileFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify) + "/.config/unity3d/Play";
            EngineHost.SetApplication(programFolder + "/Play_Data", profileFolder, "1.0");
            // Prefabs are built first, because the scene builders look them up when a scene is
            // built.
            EngineHost.BuildAssets(Scenes.BuildPrefabs);
            EngineHost.RegisterScene("MainMenu", Scenes.BuildMainMenu);
            EngineHost.RegisterScene("Load", Scenes.BuildLoad);
            EngineHost.RegisterScene("Levels", Scenes.BuildLevels);
            EngineHost.Boot(typeof(Item).Assembly, "MainMenu");
            Frames(2f); // the main menu opens

        }

        public static void Frames(float seconds)
        {
            // The count is rounded and never below one. 2 s gives 60 steps and 1 s gives 30, while
            // 0 or a negative time still steps one frame.
            int count = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            // As in Unity, a quit asked for ends the frame under way: its Starts run first.
            for (int i = 0; i < count; i++)
            {
                EngineHost.Step(FrameStep);
                if (EngineHost.QuitRequested) break;
            }
        }

        /// <summary>
        /// Quits as Application.Quit does: OnApplicationQuit runs (the game saves its settings).
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Quit();
        }

        /// <summary>
        /// An active object of the scene by name, or by a path of names ("OptionsWindow/Back").
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            GameObject[] all = UnityEngine.Object.FindObjectsOfType<GameObject>();
            // The last name must match the object itself. Each earlier name must match another
            // object that holds it among its active descendants. Those names are not checked
            // against one another, so "A/B/C" also finds a C under both an A and a B when B is not
            // under A. Only active objects are searched, and the first match wins.
            return all.FirstOrDefault(o => o.name == names[names.Length - 1] && names.Take(names.Length - 1).All(
                n => all.Any(a => a.name == n && a != o && a.GetComponentsInChildren<Transform>().Contains(o.transform))));
        }

        public static void Run(string line)
        {
            // Split into at most three parts, so a set keeps the spaces of its value: "set
            // UserName Ann Lee" gives the value "Ann Lee".
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string command = words[0];
            string name = words.Length > 1 ? words[1] : "";
            string value = words.Length > 2 ? words[2] : "";
            switch (command)
            {
                case "quit": Application.Quit(); return;
                case "wait": Frames(ParseFloat(name)); return;
                case "show": Show(); return;
                case "hold": Hold(name, ParseFloat(value)); return;
            }
            GameObject target = Find(name);
            if (command != "click" && command != "set" && command != "hover" && command != "where")
            {
                Console.WriteLine("unknown command: " + command);
                return;
            }
            if (target == null)
            {
                Console.WriteLine("no object named " + name);
                return;
            }
            if (command == "click") Click(target);
            else if (command == "set") Set(target, value);
            else if (command == "hover") Hover(target);
            else Console.WriteLine(name + " at " + Format(target.transform.position));
            // Steps one frame after each action, so its listeners and updates have run before the
            // next line reads the scene.
            Frames(FrameStep);
        }

        static float ParseFloat(string text)
        {
            float result;
            // Parsed with the invariant culture, so "0.5" reads the same under any locale. Text
            // that does not parse gives 0, so "wait" with no number steps one frame.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
        }

        static string Format(Vector3 v)
        {
            // At most two decimals, with trailing zeros dropped: (1.5, 0, -3).
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
        }

        static void Click(GameObject target)
        {
            Button button = target.GetComponent<Button>();
            Toggle toggle = target.GetComponent<Toggle>();
            // A Button wins over a Toggle on the same object. A control that is not interactable
            // falls through to the next check, and at last to the message.
            if (button && button.interactable) button.onClick.Invoke();
            else if (toggle && toggle.interactable) toggle.isOn = !toggle.isOn;
            else Console.WriteLine(target.name + " cannot be clicked");
        }

        static void Set(GameObject target, string value)
        {
            Slider slider = target.GetComponent<Slider>();
            Dropdown dropdown = target.GetComponent<Dropdown>();
            Toggle toggle = target.GetComponent<Toggle>();
            InputField input = target.GetComponent<InputField>();
            // Tried in order: slider, dropdown, toggle, input. A dropdown takes the number
            // truncated, so "2.7" gives 2; a toggle turns on only for "true", in any case.
            if (slider) slider.value = ParseFloat(value);
            else if (dropdown) dropdown.value = (int)ParseFloat(value);
            else if (toggle) toggle.isOn = value.Trim().ToLowerInvariant() == "true";
            else if (input) input.text = value;
            else Console.WriteLine(target.name + " has no value to set");
        }

        static void Hover(GameObject target)
        {
            // A destroyed object tests false, so no exit is sent to an object lost with its scene.
            if (hovered) EngineHost.PointerExit(hovered);
            hovered = target;
            EngineHost.MoveMouse(target.transform.position);
            EngineHost.PointerEnter(target);
        }

        static void Hold(string name, float seconds)
        {
            // An object's name takes precedence over a key's name.
            GameObject target = Find(name);
            if (target)
            {
                EngineHost.PointerDown(target);
                Frames(seconds);
                EngineHost.PointerUp(target);
                Frames(FrameStep);
                return;
            }
            KeyCode[] keys = new KeyCode[0];
            // "LeftControl+C" gives two keys. A single name that is not a KeyCode throws, and that
            // rejects the whole combination; names are case-sensitive.
            try { keys = name.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray(); }
            catch (ArgumentException) { }
            if (keys.Length == 0)
            {
                Console.WriteLine("no object or key named " + name);
                return;
            }
            foreach (KeyCode key in keys) EngineHost.PressKey(key);
            Frames(seconds);
            // Released last key first, a frame apart, as fingers leave a combination (Ctrl+C: C, then Ctrl).
            foreach (KeyCode key in keys.Reverse())
            {
                EngineHost.ReleaseKey(key);
                Frames(FrameStep);
            }
        }

        /// <summary>
        /// The scene's name and every active control with its value.
        /// </summary>
        static void Show()
        {
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            GameObject[] all = UnityEngine.Object.FindObjectsOfType<GameObject>();
            // Texts under a control, placeholders included, are shown with that control and not
            // again as loose text.
            HashSet<Text> captions = new HashSet<Text>(all.Where(o => o.GetComponent<Selectable>() || o.GetComponent<InputField>())
                .SelectMany(o => o.GetComponentsInChildren<Text>()));
            foreach (GameObject o in all)
            {
                string line = Describe(o, captions);
                if (line != null) Console.WriteLine(line);
            }
        }

        static string Describe(GameObject o, HashSet<Text> captions)
        {
            // The first Text found, the object's own included. For UserName that is its
            // placeholder, which is shown while the input is empty.
            Text label = o.GetComponentInChildren<Text>();
            string caption = label ? " \"" + label.text + "\"" : "";
            if (o.GetComponent<Button>()) return "button " + o.name + caption + (o.GetComponent<Button>().interactable ? "" : " (off)");
            if (o.GetComponent<Toggle>()) return "toggle " + o.name + caption + " = " + o.GetComponent<Toggle>().isOn;
            if (o.GetComponent<Slider>()) return "slider " + o.name + " = " + o.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
            InputField input = o.GetComponent<InputField>();
            if (input) return "input " + o.name + " = \"" + input.text + "\"" + (input.text == "" && label ? " (" + label.text + ")" : "");
            Dropdown dropdown = o.GetComponent<Dropdown>();
            if (dropdown)
                return "dropdown " + o.name + " = " + dropdown.value + " [" + string.Join(", ", dropdown.options.Select(d => d.text)) + "]";
            Text text = o.GetComponent<Text>();
            // Newlines are escaped so that each control stays on one output line.
            if (text && !captions.Contains(text)) return "text " + o.name + " \"" + text.text.Replace("\n", "\\n") + "\"";
            return null;
        }
    }
}
