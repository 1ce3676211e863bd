/*
 * Compares how many times a dialogue has run with a given NPC against a threshold, as a quest
 * condition. The dialogue info holder is looked up in the scene on first use and cached, and
 * without one the condition is never satisfied.
 */
using UnityEngine;
using GalteVel;
using GalteVelDialogueSystem;

[MenuLocation("Quest system/Dialogues/Check dialogue state")]
public class CheckDialogueState : Condition
{
    public enum Type
    {
        Less,
        More,
        Equal
    }

    [SerializeField]
    private string npc;

    [SerializeField]
    private Type compareType;

    [SerializeField]
    private int count;

    [SerializeField]
    private DialogueStateMachine dialogue;

    private DialogueInfoHolder holder;
    /// <summary>
    /// Searches with FindObjectOfType only while the cached field compares null, so a destroyed
    /// holder is looked for again on the next read.
    /// </summary>
    private DialogueInfoHolder Holder
    {
        get
        {
            if(holder == null)
            {
                holder = FindObjectOfType<DialogueInfoHolder>();
            }
            return holder;
        }
    }

    public override bool IsSatisfied
    {
        get
        {
            if (!Holder) return false;

            // Passes a null dialogue ID when no dialogue asset is assigned. Example: with count 2
            // and Less, a state of 1 passes and a state of 2 fails.
            var state = Holder.Info.GetDialoguesCount(npc, dialogue == null ? null : dialogue.DialogueID);
            if(compareType == Type.Less)
            {
                return state < count;
            }
            else if(compareType == Type.Equal)
            {
                return state == count;
            }
            else if(compareType == Type.More)
            {
                return state > count;
            }

            // Reached only for a compareType value outside the three named members, such as an
            // out-of-range serialized integer.
            Debug.LogError("Unknown compare type");
            return false;
        }
    }
}
