/*
 * Saves the current dialogue as its ID and restores it by matching that ID against the
 * DialogueStateMachine assets loaded from the Resources folder "Dialogues". Serialize writes the
 * instance as indented JSON with Unity's JsonUtility. Deserialize reads that JSON back and returns
 * the matching dialogue, or logs an error and returns null when parsing yields nothing.
 */
using System;
using UnityEngine;
using GalteVelDialogueSystem;
using Newtonsoft.Json;


[Serializable]
public class DialogueSaveData
{
    /// <summary>
    /// Filled on first access to Dialogues and then kept for the rest of the process, shared by
    /// every instance.
    /// </summary>
    private static DialogueStateMachine[] dialogues;


    public static DialogueStateMachine[] Dialogues
    {
        get
        {
            if (dialogues == null)
            {
                GC.Collect();
                dialogues = Resources.LoadAll<DialogueStateMachine>("Dialogues");
            }

            return dialogues;
        }
    }

    [SerializeField, JsonProperty]
    private string currentDialogueId;

    [JsonIgnore]
    public DialogueStateMachine CurrentDialogue
    {
        get
        {
            // Yields null when no loaded dialogue carries the stored ID, including the empty ID
            // stored for a null dialogue.
            return Array.Find(Dialogues, (x) => x.DialogueID == currentDialogueId);
        }

        set
        {
            currentDialogueId = value != null ? value.DialogueID : "";
        }
    }

    public string Serialize()
    {
        return JsonUtility.ToJson(this, true);
    }

    public static DialogueStateMachine Deserialize(string value)
    {
        var saveData = JsonUtility.FromJson<DialogueSaveData>(value);
        if (saveData != null)
            return saveData.CurrentDialogue;

        Debug.LogError("Error while loading dialogue");
        return null;
    }
}
