// Stand-in for UnityEngine.AsyncOperation (Unity's engine is not here): work that ends in a later
// frame, such as SceneManager.LoadSceneAsync. A coroutine that yields it waits until isDone, and at
// least until the next frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public bool isDone => done;

        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        /// <summary>Ends the operation (the stand-ins call this when the work is done).</summary>
        internal void Complete()
        {
            done = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
