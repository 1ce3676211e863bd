/*
 * SingleActionNodeBehaviour holds at most one action and forwards each lifecycle call to it when
 * the action implements the matching handler. Exit is allowed when there is no action, or when the
 * action is not continuous, or when it reports ready. Replacing or clearing the action deletes the
 * previous one.
 */
using UnityEngine;

namespace GalteVel
{
	public class SingleActionNodeBehaviour : NodeActionsBehaviour, ISingleActionHolder, IActionHolder, IOnEnterHandler, IAction, IOnUpdateHandler, IOnExitHandler
	{
		[SerializeField]
		private Action action;

		public bool HasAction
		{
			get
			{
				return action != null;
			}
		}

		public IAction Action
		{
			get
			{
				return action;
			}
		}
		public override bool IsReadyToExit
		{
			get
			{
				IContinuousAction continuousAction = action as IContinuousAction;
				// Returns true when the action is null or not continuous, and otherwise returns
				// the action's IsReady value.
				return continuousAction == null || continuousAction.IsReady;
			}
		}

		public virtual IAction ReplaceAction(System.Type type)
		{
			// The new action is created before the old one is deleted. The old action is deleted
			// only if one was set.
			Action newAction = Owner.CreateStateMachineObject(type) as Action;
			if (action != null)
			{
				action.Delete();
			}
			
			action = newAction;

			return action;

		}

		public virtual T ReplaceAction<T>() where T :Action
		{
			return ReplaceAction(typeof(T)) as T;
		}

		public virtual void Clear()
		{
			if (action != null)
				action.Delete();
			// The field is cleared after deletion, so HasAction then returns false.
			action = null;
		}

		public virtual bool CanBeAdded(System.Type type)
		{
			return type.IsSubclassOf(typeof(Action));
		}

		public void OnEnter(Transition transition)
		{
			IOnEnterHandler handler = action as IOnEnterHandler;
			if (handler != null)
				handler.OnEnter(transition);
		}

		public void Update()
		{
			IOnUpdateHandler handler = action as IOnUpdateHandler;
			if (handler != null)
				handler.Update();
		}

		public void OnExit(Transition transition)
		{
			IOnExitHandler handler = action as IOnExitHandler;
			if (handler != null)
				handler.OnExit(transition);
		}

		public override bool ContanisAction(GalteVel.Action action)
		{
			return this.action == action;
		}
	}

}
