// Stand-in for UnityEngine.Coroutine (Unity's engine is not here): a running coroutine of a
// MonoBehaviour. Yielding it waits until it ends; a yielded IEnumerator (a CustomYieldInstruction too)
// runs to its end before the one that yielded it goes on. A yielded AsyncOperation, done or not, lets it go
// on in a later frame at the earliest, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        /// <summary>What the coroutine waits for, the frame in which it yielded it, and until when (WaitForSeconds).</summary>
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        /// <summary>Whether what it waits for is there (WaitForEndOfFrame is the host's to answer).</summary>
        internal bool Ready
        {
            get
            {
                if (yieldFrame >= Time.frameCount)
                    return false;
                switch (waitFor)
                {
                    case WaitForEndOfFrame _:
                        return false;
                    case WaitForSeconds _:
                        return Time.time >= resumeAt - Time.Tolerance;
                    case Coroutine other:
                        return other.done;
                    case AsyncOperation operation:
                        return operation.isDone;
                    default:
                        return true;
                }
            }
        }

        /// <summary>Runs the coroutine up to its next wait, or to its end.</summary>
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    End();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        End();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is Coroutine c && c.done)
                    continue;
                waitFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                    resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        // The coroutines that wait for this one go on at once, as in Unity.
        private void End()
        {
            done = true;
            foreach (Coroutine waiting in Host.coroutines.ToArray())
                if (waiting.waitFor == this && !waiting.done)
                    waiting.Resume();
        }
    }
}
