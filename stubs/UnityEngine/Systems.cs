// Stand-in for the Unity engine's static services: Time, Screen, Input, Debug, Application,
// Resources and Physics.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.frameTime; }
        }
    }

    /// <summary>
    /// The size is set by the host.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum KeyCode
    {
        Escape,
        W,
        A,
        S,
        D,
        UpArrow,
        LeftArrow,
        DownArrow,
        RightArrow
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    /// <summary>
    /// Writes to standard error.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static string loadedLevelName
        {
            get { return Engine.loadedLevelName; }
        }

        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        /// <summary>
        /// Writes PlayerPrefs out, as Unity does on quitting, and ends the host.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }

        /// <summary>
        /// There is no browser: the URL is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }
    }

    /// <summary>
    /// Reads the files under Resources/ beside the program: text assets as &lt;path&gt;.json and one
    /// sprite per file in a folder.
    /// </summary>
    public static class Resources
    {
        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Root, path + ".json");
            if (systemTypeInstance != typeof(TextAsset) || !File.Exists(file))
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string folder = Path.Combine(Root, path);
            if (typeof(T) == typeof(Sprite) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    found.Add((T)(Object)new Sprite { name = Path.GetFileNameWithoutExtension(file) });
                }
            }
            return found.ToArray();
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Rays go along z, so a hit is an active object whose enabled box collider holds the ray's
        /// x and y.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject go in Engine.objects)
            {
                var box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy)
                {
                    continue;
                }
                Vector3 center = go.transform.position;
                Vector3 scale = go.transform.lossyScale;
                if (Math.Abs(ray.origin.x - center.x) <= Math.Abs(box.size.x * scale.x) / 2f &&
                    Math.Abs(ray.origin.y - center.y) <= Math.Abs(box.size.y * scale.y) / 2f)
                {
                    hitInfo.transform = go.transform;
                    return true;
                }
            }
            return false;
        }
    }
}
