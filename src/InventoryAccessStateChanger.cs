/*
 * Animator state behaviour that broadcasts through EventManager whether inventory access is
 * allowed, sending true or false either on entering or on leaving the state, as mode selects.
 */
using UnityEngine;

public class InventoryAccessStateChanger : StateMachineBehaviour
{
	[SerializeField] private Mode mode;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (mode == Mode.AllowOnEnter)
		{
			EventManager.Instance.SendInventoryAccessStateChanged(true);
		}
		else if(mode == Mode.DisallowOnEnter)
		{
			EventManager.Instance.SendInventoryAccessStateChanged(false);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (mode == Mode.AllowOnExit)
		{
			EventManager.Instance.SendInventoryAccessStateChanged(true);
		}
		else if (mode == Mode.DisallowOnExit)
		{
			EventManager.Instance.SendInventoryAccessStateChanged(false);
		}
	}

	/// <summary>
	/// Each mode sends one message at one edge of the state and nothing at the other.
	/// </summary>
	public enum Mode
	{
		AllowOnEnter,
		DisallowOnEnter,
		AllowOnExit,
		DisallowOnExit
	}
}
