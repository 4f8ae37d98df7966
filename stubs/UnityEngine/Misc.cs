// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// Time, Input, Screen, Application, Debug, Resources, scenes and AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27, A = 97, C = 99, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, RightControl = 305, LeftControl = 306
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), upNow = new HashSet<KeyCode>(), upNext = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return upNow.Contains(key); }
        public static Vector3 mousePosition { get; internal set; }
        internal static bool pressed;
        /// <summary>
        /// Only the left button is ever seen as held; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        internal static void BeginFrame() { upNow.UnionWith(upNext); upNext.Clear(); }
        internal static void EndFrame() { upNow.Clear(); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// A fixed list, whatever the display; Unity lists the monitor's supported modes.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 },
                    new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        public static string version { get; internal set; } = "";
        public static bool isEditor { get { return false; } }   // this is a player, never the editor
        public static bool isPlaying { get { return true; } }
        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// Only prints the URL; Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        // No renderer: writes a blank (black) RGB PNG of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3];   // filter byte 0 + black pixels
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using (var f = File.Create(filename))
            {
                f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new byte[13];
                BE(ihdr, 0, w); BE(ihdr, 4, h);
                ihdr[8] = 8; ihdr[9] = 2;   // 8-bit RGB
                Chunk(f, "IHDR", ihdr);
                Chunk(f, "IDAT", raw.ToArray());
                Chunk(f, "IEND", new byte[0]);
            }
        }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BE(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BE(buf, 8 + data.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Resources
    {
        static T Pick<T>(Object asset) where T : Object
        {
            if (asset is T t) return t;
            return asset is GameObject g ? g.GetComponent<T>() : null;
        }
        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> a in Engine.assets)
                if (a.Key == path && Pick<T>(a.Value) is T t && t) return t;
            return null;
        }
        // Everything registered under the folder (sub-folders included), in registration order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            var list = new List<T>();
            foreach (KeyValuePair<string, Object> a in Engine.assets)
                if ((prefix == "/" || a.Key.StartsWith(prefix)) && Pick<T>(a.Value) is T t && t) list.Add(t);
            return list.ToArray();
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public enum LoadSceneMode { Single = 0 }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        // progress climbs 0.3 a frame up to 0.9, then the scene loads and isDone turns true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.pendingAsync = new AsyncOperation { scene = sceneName };
        }
        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
            {
                try { h(scene, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
