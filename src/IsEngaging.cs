/*
 * Reports whether the tactical AI of the NPC with the configured id is engaging, optionally
 * inverted. A missing NPC or AI script returns the invert flag, so only the inverted check passes
 * then.
 */
using TacticalAI;
using UnityEngine;
using GalteVel;

[MenuLocation("AI/Is engaging")]
public class IsEngaging : Condition
{
    [SerializeField]
    private string id;

    [SerializeField]
    private bool invert;

    private BaseScript baseScript;

    /// <summary>
    /// Same relative cost of 150 as the alerted check.
    /// </summary>
    public override int Complexity { get { return 150; } }

    public override bool IsSatisfied
    {
        get
        {
            var npc = NPC.GetNPC(id);
            if (npc == null || npc.Target.myAIBaseScript == null)
            {
                return invert;
            }
            if (!invert)
            {
                return npc.Target.myAIBaseScript.Engaging;
            }
            else
            {
                return !npc.Target.myAIBaseScript.Engaging;
            }
        }
    }
}
