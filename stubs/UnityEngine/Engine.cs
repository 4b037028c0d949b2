// Stand-in for the Unity engine (UnityEngine): the host side that loads scenes, runs frames, sends
// the scripts' messages and steps coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Components = new List<Component>();
        private static readonly List<Coroutine> Routines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _building;

        public static void RegisterScene(string name, Action build) { Scenes[name] = build; }

        /// <summary>Every object, kept ones too, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return Objects.ToArray(); } }

        /// <summary>Destroys every object and stops every routine, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToArray()) Object.Destroy(go);
            Routines.Clear();
            Time.timeScale = 1f;
        }

        internal static void LoadScene(string name)
        {
            foreach (var go in Objects.Where(g => g.transform.parent == null && !g.Kept).ToArray()) Object.Destroy(go);
            _building = true;
            try { Scenes[name](); }
            finally { _building = false; }
            foreach (var go in Objects.ToArray()) AwakePending(go);
            foreach (var c in Components.OfType<MonoBehaviour>().Where(c => c.gameObject.Kept && c.Awoken).ToArray())
                Send(c, "OnLevelWasLoaded", null, out _);
        }

        internal static void Added(Component c)
        {
            Components.Add(c);
            if (!_building && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void AwakePending(GameObject go)
        {
            if (_building || !go.activeInHierarchy) return;
            foreach (var mb in go.Components.OfType<MonoBehaviour>().Where(m => !m.Awoken).ToArray()) Awake(mb);
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.Awoken = true;
            Send(mb, "Awake", null, out _);
        }

        /// <summary>Runs one frame of the given real length: Starts, triggers, Updates, coroutines, LateUpdates, OnGUI.</summary>
        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Components.RemoveAll(c => c.Destroyed);
            // Unity also sends OnEnable before Start and runs FixedUpdate ahead of the physics
            // step; these frames send neither.
            foreach (var mb in Live().Where(m => !m.Started).ToArray())
            {
                mb.Started = true;
                if (Send(mb, "Start", null, out object result) && result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            Physics.SendTriggers();
            Broadcast("Update");
            StepRoutines(false);
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            StepRoutines(true);
        }

        /// <summary>Sends OnApplicationQuit to every script and saves the prefs, as the player does on quit.</summary>
        public static void Quit()
        {
            foreach (var c in Components.OfType<MonoBehaviour>().Where(c => !c.Destroyed).ToArray()) Send(c, "OnApplicationQuit", null, out _);
            PlayerPrefs.Save();
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return Components.OfType<MonoBehaviour>().Where(m => !m.Destroyed && m.enabled && m.Awoken && m.gameObject.activeInHierarchy);
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in Live().Where(m => m.Started).ToArray())
                if (mb.enabled && !mb.Destroyed) Send(mb, message, null, out _);
        }

        /// <summary>Calls a message method by name, private ones too; a script's exception is logged and the frame goes on.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg, out object result)
        {
            result = null;
            var key = (target.GetType(), name);
            if (!Methods.TryGetValue(key, out MethodInfo method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                Methods[key] = method;
            }
            if (method == null) return false;
            var parameters = method.GetParameters();
            try
            {
                result = method.Invoke(target, parameters.Length == 0 ? null : new[] { arg ?? (parameters[0].HasDefaultValue ? parameters[0].DefaultValue : null) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine };
            Routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutinesOf(Object owner)
        {
            foreach (var co in Routines.Where(c => c.Owner == owner || c.Owner.gameObject == owner).ToArray()) co.Finish();
        }

        private static void StepRoutines(bool endOfFrame)
        {
            foreach (var co in Routines.ToArray())
                if (!co.Done && (co.Waiting is WaitForEndOfFrame) == endOfFrame && co.Ready()) Step(co);
            Routines.RemoveAll(c => c.Done);
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try { more = co.Routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (co.Done) return;
            if (!more) co.Finish();
            else co.Wait(co.Routine.Current);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Waiting;
        internal bool Done;
        private float _until;

        internal void Finish() { Done = true; }

        internal void Wait(object instruction)
        {
            Waiting = instruction;
            if (instruction is WaitForSeconds w) _until = Time.time + w.Seconds;
        }

        internal bool Ready()
        {
            if (Waiting is WaitForSeconds) return Time.time >= _until;
            if (Waiting is Coroutine inner) return inner.Done;
            if (Waiting is WWW www) return www.isDone;
            return true;
        }
    }
}
