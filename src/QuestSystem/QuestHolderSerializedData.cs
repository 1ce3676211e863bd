/*
 * Holds a quest holder's save data: the ids of completed quests, and each active quest's id with
 * its stored state. The data is converted to and from JSON with Unity's JsonUtility. Quest assets
 * are loaded once from Resources and shared by all instances, and CompletedQuests and Quests map
 * the saved ids back onto those assets. LayerReference and DeactivatedLayersData describe layers
 * tied to a quest id in a serializable form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0649
namespace QuestSystem
{
	[Serializable]
	public class DeactivatedLayersData
	{
		[SerializeField] private List<LayerReference> references;
		public List<LayerReference> References { get { return references; } }

		/// <summary>
		/// Wraps the given list itself in a new instance, so later changes to that list show
		/// through References.
		/// </summary>
		public static DeactivatedLayersData Serialize (List<LayerReference> reference)
		{
			return new DeactivatedLayersData {
				references = reference
			};
		}
	}

	[Serializable]
	public class QuestHolderSerializedData
	{
		[SerializeField] List<string> completedQuestsIds = new List<string>();
		[SerializeField] List<ActiveQuestData> activeQuestsData = new List<ActiveQuestData>();

		private static QuestStateMachine[] availableQuests = null;
		/// <summary>
		/// Loaded on first access and kept in a static field for the rest of the run. Every
		/// instance shares the same array.
		/// </summary>
		public static QuestStateMachine[] AvailableQuests { get { 
				if (availableQuests == null) {
					GC.Collect ();
					availableQuests = Resources.LoadAll<QuestStateMachine> ("Quests");
				}
				return availableQuests; } }

		public List<QuestStateMachine> CompletedQuests {
			get {
				List<QuestStateMachine> questStateMachines = new List<QuestStateMachine> ();
				// The result follows the order of AvailableQuests, not completion order. Saved ids
				// with no matching asset are dropped.
				questStateMachines.AddRange (Array.FindAll (AvailableQuests, x => completedQuestsIds.Contains(x.QuestId)));
				return questStateMachines;
			}
		}

		/// <summary>
		/// Returns null both for a quest with no active entry and for one saved without a state.
		/// </summary>
		public string GetQuestState(string id) {
			ActiveQuestData data = this.activeQuestsData.Find (x => x.questID == id);
			if (data == null) {
				return null;
			}
			return data.questState;
		}

		public List<QuestStateMachine> Quests {
			get {
				List<QuestStateMachine> availableQuests = new List<QuestStateMachine> ();
				// Keeps each loaded quest asset whose QuestId has an entry in activeQuestsData, in
				// the order of AvailableQuests.
				QuestStateMachine[] answer = Array.FindAll (AvailableQuests, x => activeQuestsData.Find (y => y.questID == x.QuestId) != null);
				availableQuests.AddRange (answer);
				return availableQuests;
			}
		}

		/// <summary>
		/// Replaces all saved data with the arguments and returns the JSON of this instance. Only
		/// each pair's Key is read. Its state is looked up in questStates by quest id and is null
		/// when absent.
		/// </summary>
		public string Serialize (List<KeyValuePair<QuestStateMachine, QuestStateMachine>> questsList, List<QuestStateMachine> completedQuestsList, Dictionary<string, string> questStates)
		{
			completedQuestsIds.Clear ();
			activeQuestsData.Clear ();

			completedQuestsIds.AddRange (completedQuestsList.ConvertAll (x => x.QuestId));

			for (int i = 0; i < questsList.Count; i++) {
				KeyValuePair<QuestStateMachine, QuestStateMachine> pair = questsList [i];
				string state = null;
				questStates.TryGetValue (pair.Key.QuestId, out state);
				activeQuestsData.Add (new ActiveQuestData {
					questID = pair.Key.QuestId,
					questState = state
				});
			}
			// JsonUtility writes the serialized instance fields; the static asset cache is not
			// part of the output.
			return JsonUtility.ToJson (this);
		}

		public static QuestHolderSerializedData Deserialize (string value)
		{
			// Returns a new instance read from the given JSON text.
			return JsonUtility.FromJson<QuestHolderSerializedData> (value);
		}
	}	

	[Serializable]
	public class ActiveQuestData
	{
		[SerializeField] public string questID;
		[SerializeField] public string questState;
	}

	[Serializable]
	public class LayerReference
	{
		[SerializeField] private string questId;
		[SerializeField] private string layerName;

		public string QuestId
		{
			get
			{
				return questId;
			}
		}

		public string LayerName
		{
			get
			{
				return layerName;
			}
		}

		public LayerReference(string questID, string layerName)
		{
			questId = questID;
			this.layerName = layerName;
		}
	}
}
