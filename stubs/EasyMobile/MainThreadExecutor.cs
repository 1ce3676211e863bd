// Stand-in for EasyMobile.MainThreadExecutor: runs the given actions on Unity's main thread, in the
// Update of the host loop's next frame, from a hidden object that it makes when there is none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public class MainThreadExecutor : MonoBehaviour
    {
        private static MainThreadExecutor instance;
        private static readonly List<Action> queue = new List<Action>();

        public static void ExecuteOnMainThread(Action action)
        {
            lock (queue)
                queue.Add(action);
            if (instance == null)
            {
                instance = new GameObject("[MainThreadExecutor]").AddComponent<MainThreadExecutor>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        private void Update()
        {
            Action[] actions;
            lock (queue)
            {
                actions = queue.ToArray();
                queue.Clear();
            }
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // A new world starts with nothing to run.
        private void OnDestroy()
        {
            lock (queue)
                queue.Clear();
        }
    }
}
