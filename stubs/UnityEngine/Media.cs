// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// Assets and renderers: AudioClip, AudioSource, Texture, Sprite, SpriteRenderer, TextAsset, Font,
// Camera, and WWW for file:// URLs. No sound device and no renderer: state only.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float len;
        public float length { get { return len; } }
        internal AudioClip(string name, float length) { this.name = name; len = length; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] float position;

        public float time { get { return position; } set { position = value; } }
        public bool isPlaying { get { return playing && clip; } }
        public void Play()
        {
            // Playing on an inactive object is silently ignored here, whereas Unity also logs a
            // warning.
            if (!clip || !gameObject.activeInHierarchy) return;
            playing = true;
            position = 0;
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // No sound device: a one-shot clip has no effect on the game's state.
        }

        internal override void OnEnableInternal() { if (playOnAwake && clip) Play(); }
        internal override void OnDisableInternal() { playing = false; }
        internal void Advance(float dt)
        {
            if (!playing) return;
            if (!clip) { playing = false; return; }
            position += dt;
            if (position < clip.length) return;
            if (loop && clip.length > 0) position %= clip.length;
            else { playing = false; position = 0; }
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        internal int uploads;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void Apply() { uploads++; }   // no GPU: only records that the pixels were "uploaded"
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        internal Rect rect;
        internal Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture ? texture.name : "" };
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
    }

    public sealed class Font : Object { }

    // Orthographic camera looking along +z; its rotation is ignored.
    public sealed class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>
        /// Any active camera counts here, the first registered winning, unlike Unity, which returns
        /// the first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras) if (!c.destroyed && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * HalfWidth,
                c.y + (position.y / Screen.height * 2 - 1) * orthographicSize, c.z + position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / HalfWidth + 1) / 2 * Screen.width,
                ((position.y - c.y) / orthographicSize + 1) / 2 * Screen.height, position.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)), Vector3.forward); }
    }

    // Reads file:// URLs from disk on a worker thread, as Unity downloads: until isDone (and after
    // Dispose) the data is empty.
    public sealed class WWW : IDisposable
    {
        readonly string path;
        readonly Task<byte[]> load;
        bool disposed;
        byte[] data { get { return !disposed && load.IsCompleted ? load.Result : new byte[0]; } }

        public WWW(string url)
        {
            path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? "/" + url.Substring(5).TrimStart('/') : url;
            load = Task.Run(() => { Thread.Sleep(1); return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]; });
        }

        public bool isDone { get { return load.IsCompleted; } }

        public byte[] bytes { get { return data; } }
        public int size { get { return data.Length; } }

        // Sized from the PNG header; anything else (as before isDone) gives Unity's 8x8 "missing" texture.
        public Texture2D texture
        {
            get
            {
                bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                return new Texture2D(png ? BE(16) : 8, png ? BE(20) : 8) { name = Path.GetFileNameWithoutExtension(path) };
            }
        }
        int BE(int at) { return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]; }
        int LE(int at, int n) { int v = 0; for (int i = n - 1; i >= 0; i--) v = v << 8 | data[at + i]; return v; }

        public AudioClip GetAudioClip() { return GetAudioClip(true, false); }
        // Length from the WAV header: data chunk size / byte rate.
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            int byteRate = 0, dataSize = 0;
            if (data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
                for (int at = 12; at + 8 <= data.Length;)
                {
                    string id = Encoding.ASCII.GetString(data, at, 4);
                    int len = LE(at + 4, 4);
                    if (id == "fmt " && at + 20 <= data.Length) byteRate = LE(at + 16, 4);
                    if (id == "data") { dataSize = len; break; }
                    at += 8 + len + (len & 1);
                }
            return new AudioClip(Path.GetFileNameWithoutExtension(path), byteRate > 0 ? (float)dataSize / byteRate : 0);
        }

        public void Dispose() { disposed = true; }
    }
}
