/*
 * Multi-transition node exit that can carry one DialogueExitAction. It holds back its transitions
 * until that action reports IsReady. It forwards the node's enter, update and exit calls to the
 * action when the action implements the matching handler interface. In each forwarded call the
 * base behaviour runs first.
 */
using System;
using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    public class DialogueNodeExit : MultiTransitionsNodeExit
    {
        /// <summary>
        /// Serialized so the assigned action is stored with the state machine; null makes the exit
        /// behave as a plain multi-transition exit.
        /// </summary>
        [SerializeField]
        private DialogueExitAction action;
        public DialogueExitAction Action
        {
            get
            {
                return action;
            }
        }

        public virtual bool CanActionBeAssigned(Type type)
        {
            return type == typeof(DialogueExitAction) || type.IsSubclassOf(typeof(DialogueExitAction));
        }

        public DialogueExitAction CreateAction(Type type)
        {
            if (!CanActionBeAssigned(type))
            {
                Debug.LogError("Can't add action to dialogue exit");
                return null;
            }
            // The object is created through the owning state machine. The new action replaces the
            // stored reference without deleting the earlier one; RemoveAction is the method that
            // calls Delete.
            StateMachineObject actionObject = Owner.CreateStateMachineObject(type);
            DialogueExitAction action = actionObject as DialogueExitAction;
            this.action = action;
            return this.action;
        }

        public void RemoveAction()
        {
            if (action)
            {
                action.Delete();
            }
            action = null;
        }

        public T CreateAction<T>() where T : DialogueExitAction
        {
            return CreateAction(typeof(T)) as T;
        }

        public override Transition GetSatisfiedTransition()
        {
            // While an action exists and is not ready, no transition is offered; for example, a
            // ShowVariant action blocks this exit until its variant is picked.
            if (action && !action.IsReady)
            {
                return null;
            }
            return base.GetSatisfiedTransition();
        }

        public override void OnEnter(Transition transition)
        {
            base.OnEnter(transition);
            IOnEnterHandler onEnterHandler = action as IOnEnterHandler;
            if (onEnterHandler != null)
            {
                onEnterHandler.OnEnter(transition);
            }
        }

        public override void Update()
        {
            base.Update();
            IOnUpdateHandler onUpdateHandler = action as IOnUpdateHandler;
            if (onUpdateHandler != null)
            {
                onUpdateHandler.Update();
            }
        }

        public override void OnExit(Transition transition)
        {
            base.OnExit(transition);
            IOnExitHandler onExitHandler = action as IOnExitHandler;
            if (onExitHandler != null)
            {
                onExitHandler.OnExit(transition);
            }
        }
    }
}
