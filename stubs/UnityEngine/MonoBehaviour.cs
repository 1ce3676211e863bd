// Stand-in for UnityEngine.MonoBehaviour (Unity's engine is not here): a script. The host calls its
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) by name and
// runs its coroutines and Invoke calls.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Host.FindMessage(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null!");
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            Host.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.coroutines)
                if (c.owner == this && c.routine == routine)
                    c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines)
                if (c.owner == this && c.methodName == methodName)
                    c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines)
                if (c.owner == this)
                    c.done = true;
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        /// <summary>Calls the method after time seconds and then every repeatRate seconds (never if negative).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking() => Host.invokes.Exists(i => i.owner == this);

        public bool IsInvoking(string methodName) => Host.invokes.Exists(i => i.owner == this && i.method == methodName);
    }
}
