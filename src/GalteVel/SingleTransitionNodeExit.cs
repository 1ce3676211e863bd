/*
 * SingleTransitionNodeExit is a node exit that holds at most one transition. Connecting creates a
 * new transition and deletes the previous one. The transition is offered as satisfied when it has
 * no condition, or when its condition currently holds. After objects are collected, a transition
 * without a target is deleted.
 */
using UnityEngine;

namespace GalteVel
{
	public class SingleTransitionNodeExit : NodeExit
	{
		[SerializeField]
		private Transition transition ;

		public override int TransitionsCount
		{
			get
			{
				return transition == null ? 0 : 1;
			}
		}

		public override Transition GetSatisfiedTransition()
		{
			IConditionalTransition conditionalTransition = transition as IConditionalTransition;

			// A transition that is not conditional always counts as satisfied. A conditional one
			// counts only when IsSatisfied is true. When there is no transition, the result is
			// null.
			if ((conditionalTransition == null && transition != null) || (conditionalTransition != null && conditionalTransition.IsSatisfied))
				return transition;

			return null;
		}

		public override Transition GetTransition(int index)
		{
			if (index != 0)
			{
				Debug.LogError("No transition with index " + index);
				return null;
			}
			return transition;
		}

		public override bool HasTransition(Transition inTransition)
		{
			return transition == inTransition;
		}
		public override void OnObjectsCollected()
		{
			// The target is checked only after collection runs, so a transition without a target
			// is deleted then.
			if(transition != null && transition.Target == null)
			{
				transition.Delete();
			}
		}

		protected override Transition DoConnect(NodeEnter enter, System.Type transitionType)
		{
			// The old transition is deleted before the new one is created, so the exit never holds
			// two transitions at once.
			if (transition != null)
			{
				transition.Delete();
			}

			transition = CreateTransition(transitionType);
			return transition;
		}
	}
}
