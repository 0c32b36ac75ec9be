// Stand-in for the Unity engine: time, input, screen, application (screenshots are blank images),
// player prefs (kept in a file), the debug log, layers and Resources (read from the project's
// Resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Time scale is not modelled: deltaTime always equals unscaledDeltaTime, which in Unity
        /// holds only when timeScale is 1.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            time += dt;
            deltaTime = unscaledDeltaTime = dt;
        }

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static readonly HashSet<int> queuedDown = new HashSet<int>(), queuedUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
        public static bool GetMouseButton(int button) { return held.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void Press(int button) { queuedDown.Add(button); }
        internal static void Release(int button) { queuedUp.Add(button); }
        internal static void Key(KeyCode key) { queuedKeys.Add(key); }

        internal static void BeginFrame()
        {
            foreach (int b in queuedDown) { down.Add(b); held.Add(b); }
            foreach (int b in queuedUp) { up.Add(b); held.Remove(b); }
            foreach (KeyCode k in queuedKeys) keysDown.Add(k);
            // As Unity's default Input.simulateMouseWithTouches: the first touch moves the mouse and
            // presses and releases button 0.
            if (touches.Length > 0)
            {
                mousePosition = touches[0].position;
                if (touches[0].phase == TouchPhase.Began && held.Add(0)) down.Add(0);
                else if ((touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled) && held.Remove(0)) up.Add(0);
            }
            queuedDown.Clear();
            queuedUp.Clear();
            queuedKeys.Clear();
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); keysDown.Clear(); }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            queuedDown.Clear();
            queuedUp.Clear();
            queuedKeys.Clear();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 pixels and 132 dpi unless the host sets them; Unity reports the
        /// actual display.
        /// </summary>
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 132;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always 512 here; Unity reports the device's graphics memory in megabytes.
        /// </summary>
        public static int graphicsMemorySize { get { return 512; } }
    }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public static class Application
    {
        internal static string lastUrl;
        internal static bool quitRequested;
        internal static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");

        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>
        /// A folder under the system temp path, created on first read; Unity uses a per-platform
        /// folder for the app.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } }

        public static void OpenURL(string url) { lastUrl = url; }
        /// <summary>
        /// Only sets a flag here; Unity closes the running player.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        // As on a device: the name is under the app's data folder and the file is written as the
        // frame ends. Nothing is rendered, so the PNG is a blank greyscale image of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            int w = Screen.width, h = Screen.height;
            Engine.endOfFrame.Add(() =>
            {
                MemoryStream pixels = new MemoryStream();
                using (var z = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Fastest))
                    for (int y = 0; y < h; y++) z.Write(new byte[w + 1], 0, w + 1);
                using (FileStream file = File.Create(path))
                {
                    file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                    Chunk(file, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
                    Chunk(file, "IDAT", pixels.ToArray());
                    Chunk(file, "IEND", new byte[0]);
                }
            });
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream file, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            file.Write(BigEndian(data.Length), 0, 4);
            file.Write(body, 0, body.Length);
            file.Write(BigEndian((int)~crc), 0, 4);
        }

        public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevel(index, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevel(name, true); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// Every set writes the whole file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Put(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Values)); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetFloat(string key, float value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }

    public static class Debug
    {
        internal static readonly List<string> messages = new List<string>();

        /// <summary>
        /// Messages are only kept in memory with a level prefix; Unity writes them to the console
        /// and the player log.
        /// </summary>
        static void Write(string level, object message) { messages.Add(level + message); }

        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "MaleLayer", "FemaleLayer" };

        /// <summary>
        /// Layer names come from a fixed table here; Unity reads them from the project's tag and
        /// layer settings.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".png" || ext == ".jpg")
            {
                Texture2D tex = Texture2D.FromFile(file);
                asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (ext == ".wav") asset = AudioClip.FromWav(file);
            else asset = new TextAsset { text = File.ReadAllText(file) };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Returns an operation that is already done; Unity unloads in the background and completes
        /// later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
