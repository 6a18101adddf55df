// Stand-in for the Unity engine (not rebuilt): values, blank art, Resources, Application, Time and the other statics.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public static readonly Vector2 zero = new Vector2(0, 0);
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion { w = 1 };
        public float x, y, z, w;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    // art is a blank placeholder: a 32x32 texture
    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
            texture = new Texture2D(32, 32);
            texture.name = name;
        }

        public Texture2D texture { get; private set; }
    }

    public class AssetBundle : Object
    {
        // null when the file does not exist, else a bundle of blank art
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Ignores what the file holds: a Sprite or Texture2D comes back blank under the asked
            // name, and any other type gives null, where Unity returns the asset stored in the
            // bundle.
            return (T)Host.Blank(typeof(T), name);
        }

        // blank art holds nothing to release
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public static class Resources
    {
        // the prefab the host registered under the path, else a blank prefab of that name
        public static Object Load(string path)
        {
            return Host.LoadAsset(path, typeof(GameObject));
        }

        /// <summary>
        /// A path with nothing behind it still gives a blank Sprite, Texture2D or prefab here,
        /// where Unity returns null; other types give null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return (T)Host.LoadAsset(path, typeof(T));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsWebPlayer,
        WindowsEditor,
        LinuxPlayer
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Fixed here, where Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Mir2dClient", "persistent");

        public static string streamingAssetsPath { get; } = Path.Combine(Path.GetTempPath(), "Mir2dClient", "StreamingAssets");

        public static void OpenURL(string url)
        {
            // Nothing is opened: the address is only kept in Host.LastUrl and printed.
            Host.LastUrl = url;
            Host.Print("OpenURL: " + url);
        }

        public static void Quit()
        {
            // The process keeps running here; only Host.QuitRequested is set, where Unity shuts
            // the player down.
            Host.QuitRequested = true;
            Host.Print("Quit");
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Host.LoadLevel(name);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Host.LoadLevel(index);
        }
    }

    public static class Time
    {
        // scaled by timeScale, as in Unity
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; } = 720;

        public static int height { get; } = 1280;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print("Debug.Log: " + message);
        }
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Host.Print("SetCursor: " + (texture == null ? "default" : texture.name));
        }
    }

    public static class GUI
    {
        // nothing is drawn (the host never raises OnGUI)
        public static void Label(Rect position, string text)
        {
        }
    }
}
