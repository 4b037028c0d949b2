// Stand-in for the Unity engine (UnityEngine): application, time, input, screen, log, saved prefs,
// physics queries and triggers, cameras, audio values and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        private static readonly Dictionary<string, float> StreamProgress = new Dictionary<string, float>();

        /// <summary>The page address, set by the host.</summary>
        public static string absoluteURL = string.Empty;

        /// <summary>
        /// The scene is built and its scripts awoken within this call; Unity finishes a level load
        /// only at the end of the current frame.
        /// </summary>
        public static void LoadLevel(string name) { Engine.LoadScene(name); }

        public static float GetStreamProgressForLevel(string levelName)
        {
            return StreamProgress.TryGetValue(levelName, out float progress) ? progress : 1f;
        }

        /// <summary>Host side: how much of a level the web player has streamed, 0 to 1.</summary>
        public static void SetStreamProgressForLevel(string levelName, float progress) { StreamProgress[levelName] = progress; }

        /// <summary>
        /// This only prints the address, while Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1f;
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) { return Axes.TryGetValue(axisName, out float v) ? v : 0f; }

        /// <summary>Host side: where the player holds an axis.</summary>
        public static void SetAxis(string axisName, float value) { Axes[axisName] = value; }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// This draws nothing; in Unity the ray shows in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Values kept in a file: the PLAYER_PREFS setting names it, read at start, written by Save.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps prefs in per-platform storage. Here they live in a file of tab-separated,
        /// escaped keys and values, and only Save writes them.
        /// </summary>
        private static Dictionary<string, string> _values;
        private static string _path;

        public static string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                _values = File.Exists(value)
                    ? File.ReadAllLines(value).Select(l => l.Split('\t')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                    : new Dictionary<string, string>();
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_path == null) Path = Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt";
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void Save()
        {
            var values = Values;
            File.WriteAllLines(_path, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        /// <summary>
        /// These bounds ignore the object's rotation and has no scale, both of which Unity's world
        /// bounds include.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        private static IEnumerable<Collider> Colliders()
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled);
        }

        /// <summary>Sends OnTriggerEnter(other) to the scripts of both objects once two box colliders start to overlap.</summary>
        internal static void SendTriggers()
        {
            // Only box colliders take part, and no Rigidbody or trigger flag is needed. Only
            // OnTriggerEnter is sent, while Unity needs a trigger collider and a Rigidbody and
            // also sends OnTriggerStay and OnTriggerExit.
            var boxes = Colliders().OfType<BoxCollider>().ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].bounds.Intersects(boxes[j].bounds)) touching.Add((boxes[i], boxes[j]));
            foreach (var (a, b) in touching.Where(pair => !Touching.Contains(pair)))
            {
                a.gameObject.Deliver("OnTriggerEnter", b);
                b.gameObject.Deliver("OnTriggerEnter", a);
            }
            Touching.Clear();
            Touching.UnionWith(touching);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                var nearest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();
        }

        /// <summary>The nearest collider whose bounds the ray enters within maxDistance; one the ray starts inside is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Colliders())
            {
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Resources
    {
        /// <summary>
        /// This always gives null, while Unity loads the asset from a Resources folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return null; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Font : Object
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class NotConvertedAttribute : Attribute
    {
    }

    public class NotRenamedAttribute : Attribute
    {
    }
}
