// Stand-in for Unity's coroutine types: Coroutine, yield instructions, AsyncOperation (engine not available here).
using System;
using System.Collections;

namespace UnityEngine
{
    internal interface IYieldWait
    {
        bool keepWaiting { get; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
        internal Coroutine waiter;

        internal Coroutine()
        {
        }

        internal bool Stop()
        {
            done = true;
            return true;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || wait is Coroutine && !((Coroutine)wait).done)
                return false;
            if (wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || frame == Time.frameCount)
                return false;
            if (wait is WaitForSeconds)
                return Time.timeField >= resumeAt;
            return !(wait is IYieldWait) || !((IYieldWait)wait).keepWaiting;
        }

        internal void Step()
        {
            frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (done)
                return;
            if (!more)
            {
                done = true;
                EngineLoop.coroutines.Remove(this);
                if (waiter != null && !waiter.done)
                    waiter.Step();
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds)
                resumeAt = Time.timeField + ((WaitForSeconds)wait).seconds;
            else if (wait is Coroutine && !((Coroutine)wait).done)
                ((Coroutine)wait).waiter = this;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class AsyncOperation : IYieldWait
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        bool IYieldWait.keepWaiting
        {
            get { return !done; }
        }
    }
}
