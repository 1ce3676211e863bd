/*
 * Locks or unlocks the player's input through EventManager, according to the chosen state.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Player/Input/Set input state")]
    public class SetInputState : Action, IOnEnterHandler
    {
        public enum State
        {
            Enabled,
            Disabled,
            Toggle
        }

        [SerializeField]
        State stateToBeSet;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            // setState true means lock. Disabled locks and Enabled unlocks. Toggle locks only when
            // input is not currently frozen, so frozen input becomes unlocked and free input
            // becomes locked. Any other value unlocks.
            bool setState = false;
            switch (stateToBeSet)
            {
                case State.Disabled:
                    setState = true;
                    break;
                case State.Enabled:
                setState = false;
                    break;
                case State.Toggle:
                    setState = !EventManager.Instance.IsInputFreezed;
                    break;
                default:
                    setState = false;
                    break;
            }

            if(setState)
            {
                EventManager.Instance.LockInput(Player.Instance);
            }
            else
            {
                EventManager.Instance.UnlockInput(Player.Instance);
            }
        }
    }
}
