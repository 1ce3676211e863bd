using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TacticalAI;
using UnityEngine;

/// <summary>
/// A character made while the game runs (by a spawner, an encounter or a quest) and kept with its
/// scene: NPCSaveHandler saves it and makes it again from the prefab at prefabPath in Resources.
/// Its AI stays off until StartAI, which runs once its setup is done.
/// </summary>
public class NPCSaver : MonoBehaviour
{
    [SerializeField]
    private string prefabPath;

    public string PrefabPath => prefabPath;

    public string SceneName => gameObject.scene.name;

    private void Awake()
    {
        NPCSaveHandler.Register(this);
    }

    private void OnDestroy()
    {
        NPCSaveHandler.Unregister(this);
    }

    public void StartAI()
    {
        foreach (BaseScript ai in GetComponentsInChildren<BaseScript>(true))
        {
            ai.enabled = true;
        }
        foreach (IStartNPCHandler handler in GetComponentsInChildren<IStartNPCHandler>(true))
        {
            handler.StartNPC();
        }
    }

    /// <summary>
    /// The place, the team and personal relations, and what each INPCStateSaver part keeps, by
    /// its tag.
    /// </summary>
    public SaveData GetSaveData()
    {
        SaveData data = new SaveData();
        data.prefabPath = prefabPath;
        data.position = transform.position;
        data.rotation = transform.rotation;
        TargetScript target = GetComponentInChildren<TargetScript>(true);
        if (target)
        {
            data.team = target.myTeamID;
            data.relations = new List<TargetScript.RelationInfo>(target.Relations);
        }
        foreach (INPCStateSaver saver in GetComponentsInChildren<INPCStateSaver>(true))
        {
            data.states[saver.Tag] = saver.SaveInfo;
        }
        return data;
    }

    public void Restore(SaveData data)
    {
        transform.position = data.position;
        transform.rotation = data.rotation;
        TargetScript target = GetComponentInChildren<TargetScript>(true);
        if (target)
        {
            target.myTeamID = data.team;
            foreach (TargetScript.RelationInfo relation in data.relations)
            {
                target.SetPersonalRelation(relation.TeamId, relation.Value);
            }
        }
        foreach (INPCStateSaver saver in GetComponentsInChildren<INPCStateSaver>(true))
        {
            object state;
            if (data.states.TryGetValue(saver.Tag, out state))
            {
                saver.Restore(state);
            }
        }
    }

    [Serializable]
    public class SaveData
    {
        [JsonProperty]
        public string prefabPath;
        [JsonProperty]
        public Vector3 position;
        [JsonProperty]
        public Quaternion rotation;
        [JsonProperty]
        public int team;
        [JsonProperty]
        public List<TargetScript.RelationInfo> relations = new List<TargetScript.RelationInfo>();
        [JsonProperty]
        public Dictionary<string, object> states = new Dictionary<string, object>();
    }
}
