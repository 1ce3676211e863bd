/*
 * Sets an NPC's markup from a float variable when the owning state is entered. The NPC is chosen
 * by a string variable id, falling back to the NPC component on the state machine owner's
 * GameObject. If no NPC with that id is in the scene, a helper waits for the next save and writes
 * the value into the player save under the id followed by " markup".
 */
using System;
using UnityEngine;
using GalteVel;

[MenuLocation("Quest system/NPC/Set markup")]
public class SetMarkup : GalteVel.Action, IOnEnterHandler
{
    [SerializeField]
    private StringVariable charactedId;

    [SerializeField]
    private FloatVariable markup;

    public void OnEnter(Transition transition)
    {
        if(markup == null)
        {
            Debug.LogError("Markup can't be null");
            return;
        }

        // A null or empty id means the owner's own NPC is used.
        var id = charactedId != null ? charactedId.Value : null;
        if(string.IsNullOrEmpty(id))
        {
            var ownerNpc = Owner.StateMachineOwner.GameObject.GetComponent<NPC>();
            if (ownerNpc == null)
            {
                Debug.LogError("Can't get NPC component of " + charactedId);
                return;
            }

            id = ownerNpc.CharacterId;
        }

        // Scans every NPC in the scene and uses the first one whose CharacterId matches.
        var npc = Array.Find(FindObjectsOfType<NPC>(), x => x.CharacterId == id);
        if (npc == null)
        {
            var changer = new MarkupChanger();
            changer.markup = markup.FloatValue;
            changer.charactedId = id;
            EventManager.Instance.OnSaveGame += changer.Save;
            EventManager.Instance.OnLevelReloadStart += changer.Unsubscribe;
            return;
        }
        npc.Markup = markup.FloatValue;
    }

    /// <summary>
    /// Holds a markup for an NPC that is not in the scene. It writes at most once: Save removes
    /// itself from OnSaveGame after writing, and the start of a level reload removes it without
    /// saving.
    /// </summary>
    private class MarkupChanger
    {
        public float markup;
        public string charactedId;

        public void Unsubscribe()
        {
            EventManager.Instance.OnSaveGame -= Save;
        }

        public void Save()
        {
            Debug.Log("Markup change saved for " + charactedId + ". New markup is " + markup);
            PlayerSaveManager.AddSave(charactedId + " markup", markup);
            EventManager.Instance.OnSaveGame -= Save;
        }
    }
}
