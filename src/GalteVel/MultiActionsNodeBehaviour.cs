/*
 * MultiActionsNodeBehaviour holds an ordered list of actions and forwards each lifecycle call to
 * every action that handles it, in list order. The node can exit only when each continuous action
 * in the list reports ready. Actions that are not continuous never block an exit.
 */
using UnityEngine;

namespace GalteVel
{
	public class MultiActionsNodeBehaviour : NodeActionsBehaviour, IOnEnterHandler, IAction, IOnUpdateHandler, IOnExitHandler
	{
		[SerializeField]
		private System.Collections.Generic.List<Action> actions = new System.Collections.Generic.List<Action>();

		public int ActionsCount
		{
			get
			{
				return actions.Count;
			}
		}

		public override bool IsReadyToExit
		{
			get
			{
				// If the list is empty, nothing blocks and the result is true.
				for (int i = 0; i < ActionsCount; i++)
				{
					IContinuousAction continuousAction = actions[i] as IContinuousAction;
					if (continuousAction != null && !continuousAction.IsReady)
						return false;
				}

				return true;
			}
		}
		
		public bool CanBeAdded(System.Type type)
		{
			return true;
		}

		public override bool ContanisAction(Action action)
		{
			// The matched element, or null, is turned into a bool by the object's implicit
			// conversion, so the result is true only when the action is in the list.
			return actions.Find(x => x == action);
		}

		public Action FindAction(System.Func<Action, bool> check)
		{
			return actions.Find(x => check(x));
		}

		public Action CreateAction(System.Type actionType)
		{
			// The action is created through the owner and then appended, so creation order decides
			// the order in which its handlers run.
			Action action = Owner.CreateStateMachineObject(actionType) as Action;
			actions.Add(action);

			return action;
		}
		public T CreateAction<T >() where T:Action
		{
			return CreateAction(typeof(T)) as T;
		}

		public IAction GetAction(int index)
		{
			return actions[index];
		}

		public void OnEnter(Transition transition)
		{
			for (int i = 0; i < ActionsCount; i++)
			{
				IOnEnterHandler handler = actions[i] as IOnEnterHandler;
				if (handler != null)
					handler.OnEnter(transition);
			}
		}

		public void OnExit(Transition transition)
		{
			for (int i = 0; i < ActionsCount; i++)
			{
				IOnExitHandler handler = actions[i] as IOnExitHandler;
				if (handler != null)
					handler.OnExit(transition);
			}
		}

		public void Update()
		{
			for (int i = 0; i < ActionsCount; i++)
			{
				IOnUpdateHandler handler = actions[i] as IOnUpdateHandler;
				if (handler != null)
					handler.Update();
			}
		}

		protected System.Collections.IList GetActionsList()
		{
			return actions;
		}
	}
}
