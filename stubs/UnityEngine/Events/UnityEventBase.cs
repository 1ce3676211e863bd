// Stand-in for UnityEngine.Events.UnityEventBase (Unity's engine is not here): the runtime listeners,
// called in the order they were added, and the persistent (Inspector-wired) listeners' states. Scenes
// are not loaded from files here, so an event has persistent listeners only if something added them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        private readonly List<UnityEventCallState> persistentStates = new List<UnityEventCallState>();

        public int GetPersistentEventCount()
        {
            return persistentStates.Count;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index < 0 || index >= persistentStates.Count)
                return;
            persistentStates[index] = state;
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
                listeners.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            // Unity removes every registration of the same target and method.
            listeners.RemoveAll(d => d.Equals(call));
        }

        // A copy, so that a listener that adds or removes listeners does not disturb this call.
        protected Delegate[] Listeners()
        {
            return listeners.ToArray();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}
