/*
 * Changes which dialogue a character uses. If the character is present as a loaded NPC, its
 * dialogue is replaced at once. Otherwise a DialogueChanger waits for the next game save and
 * writes the new dialogue into that character's save data under its ID.
 */
using UnityEngine;
using GalteVel;
using GalteVelDialogueSystem;
namespace TheSunGalteVel
{
    [MenuLocation("Dialogue system/Change dialogue")]
    public class ChangeDialogue : Action, IOnEnterHandler
    {
        [SerializeField]
        StringVariable charactedId;
        [SerializeField]
        DialogueStateMachine dialogue;
        public void OnEnter(Transition transition)
        {
            var variable = (charactedId != null) ? charactedId.Value : null;
            NPC npc;
            // With no character ID given, the owner's NPC supplies its own ID, so the action
            // targets the character that owns the state machine.
            if(string.IsNullOrEmpty(variable))
            {
                var owner = Owner.StateMachineOwner.GameObject.GetComponent<NPC>();
                if (owner == null)
                {
                    Debug.LogError("Can't get NPC component of " + charactedId);
                    return;
                }
                variable = owner.CharacterId;
            }
            npc = NPC.GetNPC(variable);

            if (npc == null)
            {
                DialogueChanger changer = new DialogueChanger()
                {
                    dialogue = dialogue,
                    charactedId = variable
                };
                EventManager.Instance.OnSaveGame += changer.Save;
                // The changer lives only through these event subscriptions. A level reload
                // detaches it from the save event, so it cannot write after the reload starts.
                EventManager.Instance.OnLevelReloadStart += changer.Unsubscribe;
            }
            else
            {
                npc.Dialogue = dialogue;
            }
        }

        class DialogueChanger
        {
            public DialogueStateMachine dialogue;
            public string charactedId;

            public void Unsubscribe()
            {
                EventManager.Instance.OnSaveGame -= Save;
            }

            public void Save()
            {
                if (dialogue == null)
                {
                    Debug.LogError("No dialogue to change");
                    return;
                }

                Debug.Log("Dialogue change saved for " + charactedId + ". The new dialogue is " + dialogue.DialogueID);
                var data = new DialogueSaveData()
                {
                    CurrentDialogue = dialogue
                };
                PlayerSaveManager.AddSave(charactedId, data.Serialize());
                // Unsubscribing after writing makes this save happen once; later saves do not
                // rewrite it.
                EventManager.Instance.OnSaveGame -= Save;
            }
        }
    }
}
