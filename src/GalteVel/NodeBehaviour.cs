/*
 * Node behaviours find their owning node lazily by asking each node whether it holds them, then
 * cache the result.
 */
namespace GalteVel
{
	public abstract class NodeActionsBehaviour : NodeBehaviour
	{
		public abstract bool IsReadyToExit
		{
			get; 
		}

		public abstract bool ContanisAction(Action action);
	}
	public class NodeBehaviour : StateMachineObject
	{
		private Node parent;

		public Node Parent
		{
			get
			{
				if (parent == null)
				{
					// If no node claims this behaviour, parent stays null and the search repeats
					// on the next read.
					parent = Owner.Find<Node>(x => x.HasBehaviour(this));
				}
				return parent;
				}
			}
		}
	}
