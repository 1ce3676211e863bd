/*
 * SerializedStateMachine saves and restores the state of state machine objects as JSON. Serialize
 * rebuilds a list of id-tagged JSON entries for each object that the state machine allows to be
 * saved and whose type carries the serializable marker attribute, then returns the whole list as
 * JSON. Deserialize reads that list back. Restore overwrites each live object's fields from the
 * entry with the same ID. Objects without a matching entry are left as they are.
 */
using System;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVel
{
	[Serializable]
	public class StateMachineObjectEvent : UnityEngine.Events.UnityEvent<StateMachineObject> { }

	[Serializable]
	public class SerializedStatemachineElement
	{
		[SerializeField]
		private string serializedData;

		[SerializeField]
		private int id = -1;

		public int Id
		{
			get
			{
				return id;
			}

			set
			{
				id = value;
			}
		}
		public string SerializedData
		{
			get
			{
				return serializedData;
			}

			set
			{
				serializedData = value;
			}
		}
	}
	[Serializable]
	public class SerializedStateMachine
	{
		[SerializeField]
		private System.Collections.Generic.List<SerializedStatemachineElement> savedElements = new System.Collections.Generic.List<SerializedStatemachineElement>(); 

		public string Serialize(System.Collections.Generic.List<StateMachineObject> objects, StateMachine stateMachine)
		{
			// Earlier entries are cleared, so each call saves only the objects passed in this
			// time.
			savedElements.Clear();
			for (int i = 0; i < objects.Count; i++)
			{
				var obj = objects[i];
				if (obj == null)
				{
					Debug.LogError("Found null object while saving");
					continue;
				}

				if(stateMachine.CanBeSaved(obj))
				{
					// Passing false to HasAttribute means the attribute must be declared on the
					// type itself.
					if(ReflectionUtility.GetDescriptor(obj.GetType()).AttributesInfoHolder.HasAttribute< SerializableStateMachineObjectAttribute>(false))
						savedElements.Add(new SerializedStatemachineElement() { Id = obj.ID, SerializedData = JsonUtility.ToJson(obj) });
				}
			}
			
			// Passing true produces indented JSON.
			return JsonUtility.ToJson(this, true);
		}

		public static SerializedStateMachine Deserialize(string value)
		{
			return JsonUtility.FromJson<SerializedStateMachine >(value);
		}

		public void Restore(System.Collections.Generic.List<StateMachineObject> objects)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				var obj = objects[i];
				if (obj == null)
				{
					Debug.LogError("Found null object while loading");
					continue;
				}

				// Matches are made by ID only. If two entries share an ID, Find returns the first
				// one.
				var saveElement = savedElements.Find(x => x.Id == obj.ID);

				if (saveElement != null)
				{
					var state = saveElement.SerializedData;
					Debug.Log(state);
					// FromJsonOverwrite writes into the existing object instead of creating a new
					// one, so references to it stay valid.
					JsonUtility.FromJsonOverwrite(state, obj);
				}
			}
			
		}

		
	}
}
