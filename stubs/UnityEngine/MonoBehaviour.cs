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

        public void StopAllCoroutines()
        {
            EngineLoop.coroutines.RemoveAll(c => c.owner == this && c.Stop());
        }

        public void Invoke(string methodName, float time)
        {
            // When the timer fires, a method name the class lacks is dropped silently by
            // EngineLoop.Call, whereas Unity logs an error that the method couldn't be called.
            EngineLoop.invokes.Add(new EngineLoop.Timer { owner = this, method = methodName, at = Time.timeField + time });
        }

        public void CancelInvoke()
        {
            EngineLoop.invokes.RemoveAll(t => t.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
