// Stand-in for the Unity engine's textures, sprites, audio and web requests (not Unity's code). Nothing is drawn or
// heard: textures keep their pixels, an AudioSource plays for its clip's length on the real clock, WWW reads local files.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class AudioClip : Object
    {
        private float[] data;

        public int frequency { get; private set; }
        public int channels { get; private set; }
        public int samples { get; private set; }
        public float length { get { return samples / (float)frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] target, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            Array.Copy(source, 0, data, offsetSamples * channels, Math.Min(source.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && this && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Pause does the same as Stop here, so the next Play restarts the clip from its start on
        /// the clock, where Unity's Pause keeps the playback position.
        /// </summary>
        public void Pause() { playing = false; }
    }

    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Cannot read " + url;
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public void Dispose() { }
    }
}
