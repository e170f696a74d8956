// Stand-in for Unity's MonoBehaviour: messages, coroutines and Invoke (engine not available here).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal override void Refresh()
        {
            if (destroyed || EngineLoop.loading)
                return;
            bool act = gameObjectField.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                EngineLoop.Call(this, "Awake", null);
                if (destroyed)
                    return;
                act = gameObjectField.activeInHierarchy;
            }
            bool want = act && enabledField;
            if (want != live)
            {
                live = want;
                EngineLoop.Call(this, want ? "OnEnable" : "OnDisable", null);
            }
            if (!act)
                EngineLoop.coroutines.RemoveAll(c => c.owner == this && c.Stop());
        }

        internal override void Retire(bool final)
        {
            if (!final && live)
            {
                live = false;
                EngineLoop.Call(this, "OnDisable", null);
            }
            else if (final)
            {
                if (awoken)
                    EngineLoop.Call(this, "OnDestroy", null);
                StopAllCoroutines();
                CancelInvoke();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object r = EngineLoop.Invoke(this, methodName, value);
            return r is IEnumerator ? StartCoroutine((IEnumerator)r) : null;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.coroutines.RemoveAll(c => c.owner == this && c.Stop());
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Timer { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineLoop.invokes.RemoveAll(t => t.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(t => t.owner == this && t.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.invokes.Any(t => t.owner == this && t.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
