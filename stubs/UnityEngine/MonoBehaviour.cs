// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by the frame loop of SceneStandIn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            SceneStandIn.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in SceneStandIn.coroutines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) { SceneStandIn.invokes.Add(new SceneStandIn.Pending { owner = this, method = methodName, at = Time.time + time }); }
        public void CancelInvoke() { SceneStandIn.invokes.RemoveAll(p => p.owner == this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal float resumeAt;
        internal object waitFor;
        internal int steppedFrame = -1;

        internal bool Ready
        {
            get
            {
                if (waitFor is Coroutine c) return c.done;
                if (waitFor is WWW w) return w.isDone;
                return Time.time >= resumeAt - 1e-4f;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null; endOfFrame = false; resumeAt = 0;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // Any yielded value not handled below, null included, resumes only once Time.time
                // has moved on by about 0.9 ms. Unity resumes such a coroutine on the next frame
                // whatever the time.
                if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
                else if (y is WaitForEndOfFrame) endOfFrame = true;
                else if (y is Coroutine || y is WWW) waitFor = y;
                else resumeAt = Time.time + 1e-3f;
                return;
            }
        }
    }
}
