// Stand-in for the Unity engine: Time, Input, Physics, Debug, Application, Screen, QualitySettings,
// LayerMask and the attributes the scripts use. Input and the pointer are fed by the start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>One frame of the stand-in's loop, in seconds.</summary>
        public const float FrameTime = 0.02f;

        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here deltaTime is always 0.02 times timeScale, unlike Unity, where it is the measured
        /// time since the last frame.
        /// </summary>
        public static float deltaTime { get { return FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameTime; } }
        public static float fixedDeltaTime = FrameTime;
        public static int frameCount { get { return Engine.frameCount; } }

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += FrameTime;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool held, down, up;
        static GameObject pointed;

        /// <summary>The scene object under the pointer, set by the start.</summary>
        public static GameObject pointerTarget
        {
            get { return pointed; }
            set { pointed = value; }
        }

        /// <summary>The pointer sits on its object; cameras map world to screen as the identity.</summary>
        public static Vector3 mousePosition
        {
            // This gives the pointed object's world position, unlike Unity, whose mousePosition is
            // a screen position in pixels.
            get { return pointed ? pointed.transform.position : Vector3.zero; }
        }

        /// <summary>Presses (true) or releases (false) the mouse for the next frame.</summary>
        public static void SetMouse(bool pressed)
        {
            if (pressed && !held)
                down = true;
            if (!pressed && held)
                up = true;
            held = pressed;
        }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        static Touch? finger;

        /// <summary>Puts one finger down, moving by delta each frame (null lifts it); set by the start.</summary>
        public static void SetTouch(Vector2? delta)
        {
            finger = delta.HasValue ? new Touch { deltaPosition = delta.Value, phase = delta.Value == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved } : (Touch?)null;
        }

        public static int touchCount { get { return finger.HasValue ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !finger.HasValue)
                throw new ArgumentException("Index out of bounds.");
            return finger.Value;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }

        internal static void Reset()
        {
            held = down = up = false;
            pointed = null;
            finger = null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>Hits the collider of the scene object the pointer is on, if its layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // This stub ignores the ray's direction and maxDistance and can only hit the pointer's
            // object, with point set to that object's position. Unity casts the ray into the scene
            // and reports the surface point it hits.
            hitInfo = new RaycastHit();
            GameObject go = Input.pointerTarget;
            if (!go || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                return false;
            // NGUI's objects, under a root on the UI layer, are met by NGUI's camera, not by a scene camera's ray.
            if (go.transform.root.gameObject.layer == LayerMask.NameToLayer("UI"))
                return false;
            Collider c = go.GetComponent<Collider>();
            if (c == null || !c.enabled)
                return false;
            hitInfo.collider = c;
            hitInfo.point = go.transform.position;
            hitInfo.distance = Vector3.Distance(ray.origin, hitInfo.point);
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask.value);
        }
    }

    public struct LayerMask
    {
        // The layers the scripts name; the rest of the 32 have no name.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "tile", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public int value;

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                    mask |= 1 << l;
            }
            return mask;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// A fixed string, unlike Unity, which reports the version set for the build.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

        /// <summary>PERSISTENT_DATA_PATH, else ./persistent.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(p) ? System.IO.Path.GetFullPath("persistent") : p;
            }
        }

        /// <summary>From LANG: zh_CN gives ChineseSimplified, zh_TW and zh_HK ChineseTraditional.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                if (lang.StartsWith("zh_CN") || lang.StartsWith("zh_SG"))
                    return SystemLanguage.ChineseSimplified;
                if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK"))
                    return SystemLanguage.ChineseTraditional;
                if (lang.StartsWith("zh"))
                    return SystemLanguage.Chinese;
                if (lang.StartsWith("ja"))
                    return SystemLanguage.Japanese;
                if (lang.StartsWith("ko"))
                    return SystemLanguage.Korean;
                if (lang.StartsWith("en") || lang.Length == 0 || lang == "C" || lang.StartsWith("C.") || lang == "POSIX")
                    return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        /// <summary>Reachable by LAN: the billing stand-in is local.</summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        [Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(levelName);
        }

        public static void Quit()
        {
            // Here Quit only broadcasts OnApplicationQuit and the program keeps running, unlike a
            // Unity player, which exits.
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The body is empty, so unlike Unity no quality level is changed.
        /// </summary>
        public static void SetQualityLevel(int index) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    /// <summary>Unity's own UI text; the scripts name the namespace only.</summary>
    public class Text : Behaviour
    {
        public string text;
    }
}
