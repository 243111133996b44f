// Stand-in for the Unity engine: time, input, settings, rendering and the small runtime classes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Always 0.02 and read-only here; Unity lets the fixed step be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static double timeAsDouble { get; internal set; }
        public static float time => (float)timeAsDouble;
    }

    public enum KeyCode
    {
        Return,
        KeypadEnter,
        Escape,
        E,
        Q,
        R,
        T
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // The host presses and lets go of keys; down and up last for the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
            {
                (pressed ? down : up).Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Only ints, held in memory for the run; Unity also stores floats and strings and keeps them
    /// on disk.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only the quitting event is raised and the program keeps running, unlike a Unity player,
        /// which closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values here; in Unity these are read-only and give the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is ignored here, unlike Unity, which makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        // Nothing is drawn here.
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public static class Resources
    {
        // Every live object of the type, prefabs and inactive ones included.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.Find<T>(Engine.objects).ToArray();
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        // The host's level loader: builds the named level's objects.
        public static Action<string> sceneLoader;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
