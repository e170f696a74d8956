// Stand-in for Unity's player loop and scene registry, driven by the host and tests (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static bool loading;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static void Frame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            RunStarts();
            Time.inFixed = true;
            // The number of FixedUpdate steps run in one frame has no cap here, unlike Unity,
            // which limits how much fixed time it catches up through Time.maximumDeltaTime.
            while (Time.fixedTimeField + Time.fixedDeltaTime <= Time.timeField + 1e-6)
            {
                Time.fixedTimeField += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.inFixed = false;
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(false) && c.owner)
                    c.Step();
            foreach (Timer t in invokes.ToArray())
            {
                if (t.at > Time.timeField || !invokes.Remove(t))
                    continue;
                if (t.owner)
                    Call(t.owner, t.method, null);
            }
            Broadcast("LateUpdate");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(true) && c.owner)
                    c.Step();
            var due = destroys.Where(d => d.Value <= Time.timeField).ToList();
            destroys.RemoveAll(d => d.Value <= Time.timeField);
            foreach (var d in due)
                Object.DestroyImmediate(d.Key);
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        public static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
                go.RefreshTree();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray())
                Object.DestroyImmediate(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.Reset();
            Input.Reset();
        }

        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b && b.gameObject.activeInHierarchy)
                    Call(b, message, arg);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed)
                    Call(b, message, null);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeField + delay));
        }

        internal static bool Deliver(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy)
                return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    any |= Call((MonoBehaviour)c, name, arg);
            return any;
        }

        internal static bool Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null)
                return false;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
            }
            methods[key] = found;
            return found;
        }
    }
}
