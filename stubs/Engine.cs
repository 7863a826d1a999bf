// Stand-in for the Unity engine's player loop (UnityEngine), and the host part that is not engine API:
// Engine registers scenes, runs frames of 1/60 s and feeds taps, keys and clicks.
// Also the engine's static services the scripts call: scenes, physics, input, time, PlayerPrefs, Debug, Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 1 / 60f;
        internal static float time;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static string activeScene, sceneToLoad;
        static bool building;

        /// <summary>Registers a scene by name with the code that builds it.</summary>
        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>Keeps an object and its children out of play: never found, no lifecycle.</summary>
        public static GameObject Prefab(GameObject g)
        {
            g.prefab = true;
            foreach (var child in g.transform.children) Prefab(child.gameObject);
            return g;
        }

        public static void Tap()
        {
            Input.nextTap = true;
            if (EventSystem.current) EventSystem.current.currentSelectedGameObject = null;
        }
        public static void Press(KeyCode key) => Input.nextKey = key;

        /// <summary>Selects the button's object and invokes its onClick.</summary>
        public static void Click(Button button)
        {
            EventSystem.current.currentSelectedGameObject = button.gameObject;
            button.onClick.Invoke();
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.FloorToInt(seconds / FrameTime + 0.5f); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            time += FrameTime;
            Input.tap = Input.nextTap;
            Input.key = Input.nextKey;
            Input.nextTap = false;
            Input.nextKey = KeyCode.None;
            if (sceneToLoad != null) Load();
            foreach (var m in Scripts().Where(m => !m.started).ToList())
                if (Runs(m)) { m.started = true; Call(m, "Start"); }
            foreach (var m in Scripts().Where(m => m.started).ToList())
                if (Runs(m)) Call(m, "Update");
            foreach (var i in invokes.Where(i => i.at <= time + 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var r in routines.Where(r => r.at <= time + 1e-4f).ToList())
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            DG.Tweening.DOTween.Step(FrameTime);
            // Triggers are tested once a frame, after Update, invokes, coroutines and tweens,
            // where Unity tests them in its physics step before Update. Only OnTriggerEnter is
            // sent, only to the trigger's scripts and with no Rigidbody needed. Unity sends it to
            // both objects and also sends OnTriggerStay and OnTriggerExit.
            Triggers();
            foreach (var g in objects.Where(g => g.dying).ToList()) Kill(g);
        }

        /// <summary>Destroys everything, kept objects too, and forgets the pending work: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            invokes.Clear();
            routines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            sceneToLoad = null;
        }

        static void Load()
        {
            foreach (var g in objects.Where(g => !Root(g).kept).ToList()) Kill(g);
            activeScene = sceneToLoad;
            sceneToLoad = null;
            int first = objects.Count;
            building = true;
            scenes[activeScene]();
            building = false;
            foreach (var g in objects.Skip(first).ToList()) Wake(g);
        }

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);
        static bool Runs(MonoBehaviour m) => m.awake && m.enabled && m && !m.gameObject.dying && m.gameObject.activeInHierarchy;
        static IEnumerable<MonoBehaviour> Scripts() => objects.Where(g => !g.prefab).SelectMany(g => g.components).OfType<MonoBehaviour>();
        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.prefab && g.activeInHierarchy);

        /// <summary>Awake, then OnEnable, for each script of the live, active hierarchy not yet awake;
        /// with reenabled, OnEnable again for those that were.</summary>
        internal static void Wake(GameObject g, bool reenabled = false)
        {
            if (building || g.prefab || g.destroyed || !g.activeInHierarchy) return;
            foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (m.awake && !reenabled) continue;
                if (!m.awake) { m.awake = true; Call(m, "Awake"); }
                if (m.enabled && m) Call(m, "OnEnable");
            }
            foreach (var child in g.transform.children.ToList()) Wake(child.gameObject, reenabled);
        }

        internal static void Kill(GameObject g)
        {
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            objects.Remove(g);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var g = new GameObject(original.name) { tag = original.tag, active = original.active };
            Transform from = original.transform, to = g.transform;
            if (parent != null) { parent.children.Add(to); to.parentTransform = parent; }
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            g.components.AddRange(original.components.Skip(1).Select(c => c.Copy(g)));
            foreach (var child in from.children) Copy(child.gameObject, to);
            return g;
        }

        internal static object Call(MonoBehaviour m, string method, params object[] args)
        {
            var info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Only WaitForSeconds delays a routine here. Any other yielded value, a nested
            // coroutine or WaitForEndOfFrame included, counts as no wait, where Unity waits for
            // the nested coroutine to finish or for the end of the frame.
            if (owner && routine.MoveNext())
                routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        internal static IEnumerable<Collider> Colliders() => Live().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled);

        /// <summary>After the frame's moves, a trigger that starts to overlap another collider tells its scripts.
        /// Overlaps are tested on the world-aligned bounds of the turned boxes.</summary>
        static void Triggers()
        {
            var all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var other in all)
                {
                    if (other == trigger || !trigger.enabled || !Overlap(Bounds(trigger), Bounds(other))) continue;
                    now.Add((trigger, other));
                    if (!touching.Contains((trigger, other)))
                        foreach (var m in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(m, "OnTriggerEnter", other);
                }
            touching = now;
        }

        static (Vector3 min, Vector3 max) Bounds(Collider c)
        {
            var corners = Enumerable.Range(0, 8).Select(i => c.transform.TransformPoint(c.center + Vector3.Scale(c.size * 0.5f,
                new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)))).ToList();
            return (new Vector3(corners.Min(p => p.x), corners.Min(p => p.y), corners.Min(p => p.z)),
                    new Vector3(corners.Max(p => p.x), corners.Max(p => p.y), corners.Max(p => p.z)));
        }
        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            Enumerable.Range(0, 3).All(i => a.min[i] < b.max[i] && b.min[i] < a.max[i]);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box the ray enters; a box that holds the ray's start is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in Engine.Colliders())
            {
                Vector3 o = c.transform.InverseTransformPoint(origin) - c.center;
                Vector3 d = c.transform.InverseTransformPoint(origin + direction) - c.center - o;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float h = c.size[i] / 2;
                    inside &= Math.Abs(o[i]) < h;
                    if (Math.Abs(d[i]) < 1e-6f) { if (Math.Abs(o[i]) > h) far = -1; continue; }
                    float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < best) { best = near; hitInfo.collider = c; }
            }
            // Only hitInfo.collider is filled in; Unity also sets the hit's point, normal and
            // distance.
            return hitInfo.collider != null;
        }
    }

    public enum KeyCode { None, Space, A }

    public static class Input
    {
        internal static bool tap, nextTap;
        internal static KeyCode key, nextKey;
        /// <summary>True for the one frame after the host's tap.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && tap;
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>Leaves out max.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>Takes its bounds in either order.</summary>
        public static float Range(float a, float b) => a + (float)generator.NextDouble() * (b - a);
    }

    /// <summary>Saved in a file, so that progress survives a restart; FilePath points it elsewhere.</summary>
    public static class PlayerPrefs
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt");
        static Dictionary<string, int> values;
        public static string FilePath { get => path; set { path = value; values = null; } }
        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// A plain field any code can set, where Unity's platform is a read-only property naming
        /// the running player.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Fixed here; Unity's comes from the player settings.
        /// </summary>
        public static string version = "1.0";
        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class WWW
    {
        /// <summary>URL encoding with space as '+', as the engine's.</summary>
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
