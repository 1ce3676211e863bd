/*
 * Periodically rates how far this object is from the player and passes that rating to each sibling
 * component that implements IBehaviourLevelChangeListener. Start runs as an endless coroutine: it
 * refreshes the listener list, waits checkRate seconds, then calls Check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Performance
{
    public class BehaviourLevelChecker : MonoBehaviour
    {
        [SerializeField]
        private float checkRate = 2f;
        [SerializeField]
        private AnimationCurve behaviourRatingOverDistance = AnimationCurve.Linear(0, 0, 100, 5);
        private readonly List<IBehaviourLevelChangeListener> listeners = new List<IBehaviourLevelChangeListener>();

        private System.Collections.IEnumerator Start()
        {
            while (true)
            {
                listeners.Clear();
                GetComponents(listeners);
                // Realtime wait, so checks keep running even when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(checkRate); 
                Check();
            }
        }

        private void Check()
        {
            // Without a player the pass is skipped, and listeners keep their last rating.
            if (Player.Instance == null)
            {
                return;
            }
            var distance = Player.Instance.transform.position - transform.position;
            var rating = behaviourRatingOverDistance.Evaluate(distance.magnitude);
            foreach (var listener in listeners)
            {
                listener.UpdateBehaviour(rating);
            }
        }
    }
}
