// Stand-in for UnityEngine.Coroutine (Unity engine): a running enumerator stepped by the frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        object waitingFor;
        int yieldFrame;
        float resumeTime;
        Coroutine child;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            if (child != null) child.Stop();
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeTime;
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
            return Time.frameCount > yieldFrame;
        }

        internal void Step()
        {
            if (done) return;
            child = null;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); more = false; }
            if (done) return;
            if (!more) { Stop(); return; }
            waitingFor = routine.Current;
            yieldFrame = Time.frameCount;
            if (waitingFor is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)waitingFor).seconds;
            else if (waitingFor is IEnumerator)
            {
                child = owner.StartCoroutine((IEnumerator)waitingFor);
                waitingFor = child;
            }
        }
    }
}
