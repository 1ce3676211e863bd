/*
 * Node is the base state for the graph. It stores a position, a name, and optional enter and exit
 * behaviours, and it passes OnEnter, Update and OnExit to each behaviour that implements the
 * matching handler interface. For every call, the enter behaviour runs before the exit behaviour.
 * The parent layer is found lazily through the owner and then cached. Setting a behaviour deletes
 * the one it replaces, and destroying the node deletes both behaviours.
 */
using UnityEngine;

namespace GalteVel
{
	public class Node : StateMachineObject, IOnEnterHandler, IAction, IOnExitHandler, IOnUpdateHandler
	{
		[SerializeField]
		protected Vector2 position = Vector2.zero;
		[SerializeField]
		private string nodeName;
		[SerializeField]
		private NodeEnterBehaviour nodeEnterBehaviour;
		[SerializeField]
		private NodeExitBehaviour nodeExitBehaviour;

		/// <summary>
		/// This cache is empty until ParentLayer is first read. It is not a serialized field.
		/// </summary>
		private NodeLayer layer;

		public Vector2 Position
		{
			get
			{
				return position;
			}
		}

		public NodeLayer ParentLayer
		{
			get
			{
				if (layer == null)
				{
					// Searches the owner for the layer whose ContainsNode accepts this node. If no
					// layer matches, the value stays null and the search runs again on the next
					// read.
					layer = Owner.Find<GalteVel.NodeLayer>(x => x.ContainsNode(this));
				}
				
					return layer;
			}
		}

		public virtual bool HasBehaviour(NodeBehaviour behaviour)
		{
			return behaviour == NodeEnterBehaviour || behaviour == NodeExitBehaviour;
		}

		public NodeEnterBehaviour NodeEnterBehaviour
		{
			get
			{
				return nodeEnterBehaviour;
			}
		}

		public NodeEnterBehaviour SetEnterBehaviour(System.Type type)
		{
			return SetEnterExitBehaviour(type) as NodeEnterBehaviour;
		}

		public T SetEnterBehaviour<T>()where T:NodeEnterBehaviour, new()
		{
			return SetEnterExitBehaviour(typeof(T)) as T;
		}


		public NodeExitBehaviour NodeExitBehaviour
		{
			get
			{
				return nodeExitBehaviour;
			}
		}
		public string NodeName
		{
			get
			{
				return nodeName;
			}

			set
			{
				nodeName = value;
			}
		}

		public NodeExitBehaviour SetExitBehaviour(System.Type type)
		{
			return SetEnterExitBehaviour(type) as NodeExitBehaviour;
		}

		public T SetExitBehaviour<T>() where T : NodeExitBehaviour, new()
		{
			return SetExitBehaviour(typeof(T)) as T;
		}

		/// <summary>
		/// IsSubclassOf is strict, so passing NodeEnterBehaviour or NodeExitBehaviour itself logs
		/// an error and returns null. For a type derived from NodeEnterBehaviour, the current enter
		/// behaviour is deleted, and the new object is created through the owner and stored in
		/// nodeEnterBehaviour.
		/// </summary>
		protected StateMachineObject SetEnterExitBehaviour(System.Type type)
		{
			StateMachineObject prevBehaviuor = null;
			bool isEnter = false;
			if (type.IsSubclassOf(typeof(NodeEnterBehaviour)))
			{
				prevBehaviuor = nodeEnterBehaviour;
				isEnter = true;
			}
			else
			if (type.IsSubclassOf(typeof(NodeExitBehaviour)))
			{
				prevBehaviuor = nodeExitBehaviour;

			}
			else
			{
				Debug.LogError(type.Name + " is not a enter or exit behaviour");
				return null;
			}

			if (prevBehaviuor != null)
			{
				prevBehaviuor.Delete();
			}

			var behaviour = Owner.CreateStateMachineObject(type);

			if (isEnter)
			{
				nodeEnterBehaviour = behaviour as NodeEnterBehaviour;
			}
			else
			{
				nodeExitBehaviour = behaviour as NodeExitBehaviour;
			}
			return behaviour;
		}

		/// <summary>
		/// Deletes the exit behaviour first, then the enter behaviour. Each one is deleted only if
		/// it is set.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (nodeExitBehaviour != null)
			{
				nodeExitBehaviour.Delete();
			}

			if (nodeEnterBehaviour != null)
			{
				nodeEnterBehaviour.Delete();
			}
		}

		public virtual void OnEnter(Transition transition)
		{
			IOnEnterHandler handler = nodeEnterBehaviour as IOnEnterHandler;
			if (handler != null)
				handler.OnEnter(transition);

			handler = nodeExitBehaviour as IOnEnterHandler;
			if (handler != null)
				handler.OnEnter(transition);
		}

		public virtual void OnExit(Transition transition)
		{
			IOnExitHandler handler = nodeEnterBehaviour as IOnExitHandler;
			if (handler != null)
				handler.OnExit(transition);

			handler = nodeExitBehaviour as IOnExitHandler;
			if (handler != null)
				handler.OnExit(transition);
		}

		public virtual void Update()
		{
			IOnUpdateHandler handler = nodeEnterBehaviour as IOnUpdateHandler;
			if (handler != null)
				handler.Update();

			handler = nodeExitBehaviour as IOnUpdateHandler;
			if (handler != null)
				handler.Update();
		}
	}
}
