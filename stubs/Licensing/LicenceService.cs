// Stand-in for the store's licence service, which the game's LicenceChecker asks whether this copy may
// run. There is no licence server here: every check is refused. The answer comes on the host loop's
// next frame, from a hidden object ("[LicenceService]") made when there is none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Licensing
{
    public static class LicenceService
    {
        private sealed class Answerer : MonoBehaviour
        {
            private void Update()
            {
                Action<bool>[] asked = waiting.ToArray();
                waiting.Clear();
                foreach (Action<bool> onAnswer in asked)
                    onAnswer(false);
            }

            // A new world starts with no check waiting.
            private void OnDestroy() => waiting.Clear();
        }

        private static readonly List<Action<bool>> waiting = new List<Action<bool>>();
        private static Answerer answerer;

        /// <summary>Asks whether access is allowed; onAnswer gets the answer, which is always no.</summary>
        public static void CheckAccess(Action<bool> onAnswer)
        {
            waiting.Add(onAnswer);
            if (answerer == null)
            {
                answerer = new GameObject("[LicenceService]").AddComponent<Answerer>();
                UnityEngine.Object.DontDestroyOnLoad(answerer.gameObject);
            }
        }
    }
}
