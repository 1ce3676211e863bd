/*
 * ActionNode is a graph node that adds an actions behaviour and an editor position to a Node. Each
 * lifecycle call (enter, update, exit) runs the base node's enter and exit behaviours first and
 * then forwards the call to the actions behaviour, if that behaviour handles it. Moves are clamped
 * to the parent layer's viewport field. Replacing the actions behaviour or destroying the node
 * deletes the behaviour it held.
 */
using UnityEngine;

namespace GalteVel
{
	public class ActionNode : Node, IActionHolder, IMovableNode
	{
		[SerializeField]
		private NodeActionsBehaviour actionsBehaviour;

		/// <summary>
		/// Starts at -1 as a "never updated" marker, so WasUpdated is false until the first Update
		/// call stores Time.time, which is never negative.
		/// </summary>
		private float lastTimeUpdated = -1;

		public float LastTimeUpdated
		{
			get
			{
				return lastTimeUpdated;
			}
		}

		public bool WasUpdated
		{
			get
			{
				return lastTimeUpdated >= 0;
			}
		}

		public NodeActionsBehaviour ActionsBehaviour
		{
			get
			{
				return actionsBehaviour;
			}
		}

		public bool IsDefaultNode
		{
			get
			{
				// Resolves ParentLayer, so the layer lookup runs on the first call and is cached
				// after that.
				return ParentLayer.DefaultNode == this;
			}
		}
		public bool IsReadyToExit
		{
			get
			{
				return ActionsBehaviour.IsReadyToExit;
			}
		}

		public override void OnEnter(Transition transition)
		{
			base.OnEnter(transition);
			IOnEnterHandler handler = actionsBehaviour as IOnEnterHandler;
			if (handler != null)
				handler.OnEnter(transition);
		}

		public override void Update()
		{
			// The timestamp is stored before any handlers run, so it is already set while they
			// execute.
			lastTimeUpdated = Time.time;

			base.Update();

			IOnUpdateHandler handler = actionsBehaviour as IOnUpdateHandler;
			if (handler != null)
				handler.Update();
		}

		public override void OnExit(Transition transition)
		{
			base.OnExit(transition);

			IOnExitHandler handler = actionsBehaviour as IOnExitHandler;
			if (handler != null)
				handler.OnExit(transition);
		}

		public virtual bool CanBeAdded(System.Type type)
		{
			return type.IsSubclassOf(typeof(Action));
		}

		public virtual void MoveNode(Vector2 shift)
		{
			position += shift;
			ClampPosition();
		}

		public Action GetAction(System.Func<Action, bool> check)
		{
			// A multi-action behaviour searches its whole list. Any other behaviour is read as a
			// single-action holder, and its one action is returned only when check accepts it.
			MultiActionsNodeBehaviour multiBehavour = actionsBehaviour as MultiActionsNodeBehaviour;
			if (multiBehavour)
			{
				return multiBehavour.FindAction(check);
			}
			else
			{
				Action action = (actionsBehaviour as SingleActionNodeBehaviour).Action as Action;
				if (action == null)
					return null;

				if(check(action))
				{
					return action;
				}
				return null;
			}
		}

		protected void ClampPosition()
		{
			NodeLayer parent = ParentLayer;
			// Each axis is clamped to the field rectangle. For example, with field x 0 and width
			// 100, a position x of 130 becomes 100 and -5 becomes 0.
			Vector2 clamped = new Vector2(Mathf.Clamp(position.x , parent.Viewport.Field.x, parent.Viewport.Field.x + parent.Viewport.Field.size.x),
											Mathf.Clamp(position.y, parent.Viewport.Field.y, parent.Viewport.Field.y + parent.Viewport.Field.size.y));

			position = clamped; 
		}

		public override bool HasBehaviour(NodeBehaviour behaviour)
		{
			return base.HasBehaviour(behaviour) || behaviour == actionsBehaviour;

		}

		public void SetPosition(Vector2 inPosition)
		{
			position = inPosition;
			ClampPosition();
		}

		public T SetActionsBehaviour<T>() where T : NodeActionsBehaviour, new()
		{
			return SetActionsBehaviour(typeof(T)) as T;
		}

		public NodeActionsBehaviour SetActionsBehaviour(System.Type type)
		{

			// The old behaviour is deleted before the new one is created, so the node holds only
			// one actions behaviour at a time.
			if (actionsBehaviour != null)
			{
				actionsBehaviour.Delete();
			}

			actionsBehaviour = Owner.CreateStateMachineObject(type) as NodeActionsBehaviour;
			return actionsBehaviour;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (actionsBehaviour != null)
			{
				actionsBehaviour.Delete();
			}
		}
	}
}
