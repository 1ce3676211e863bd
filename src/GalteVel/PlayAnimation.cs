/*
 * Plays a named Animator state on a scene object when entered. As a continuous action, it reports
 * ready once that state has played far enough or has been left.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Animation/Play animation")]
    public class PlayAnimation : Action, IContinuousAction, IOnEnterHandler
    {
        [SerializeField]
        float waitForNormalized;

        [Range(0, 1)]
        [SerializeField]
        private float startNormalizedTime;

        [SerializeField]
        int layer;

        [SerializeField]
        string animationName;

        int hash;

        [SerializeField]
        SceneObjectReference target;

        bool inState;

        Animator animator;

        /// <summary>
        /// Gets the Animator from target's object once and caches it; while none is found, each
        /// access retries.
        /// </summary>
        Animator Animator
        {
            get
            {
                if (animator != null)
                    return animator;

                var gameObject = target.Object;

                if (gameObject == null)
                    return null;

                animator = gameObject.GetComponent<Animator>();

                return animator;
            }
        }

        /// <summary>
        /// Reading this updates inState, and OnEnter resets it to false. With waitForNormalized
        /// 0.5, it is false until the played state starts, true from halfway through, and true as
        /// soon as the state is exited. A missing Animator counts as ready.
        /// </summary>
        bool IContinuousAction.IsReady
        {
            get
            {
                if (Animator == null)
                    return true;

                var state = Animator.GetCurrentAnimatorStateInfo(layer);
                bool isInState = state.shortNameHash == hash;

                if (inState && !isInState)
                    return true;

                inState = isInState;

                if (!inState)
                    return false;

                return state.normalizedTime >= waitForNormalized;
            }
        }

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            if (Animator == null)
                return;

            hash = Animator.StringToHash(animationName);
            Animator.Play(hash, layer, startNormalizedTime);
            inState = false;
        }
    }
}
