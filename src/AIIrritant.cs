/*
 * Tracks NPC targets inside this trigger and, while armed, periodically pushes those that can see
 * it into alert-and-check behaviour. An entering target starts a single check loop. The loop runs
 * until the list empties, then clears its handle so a later entry restarts it. Alerting a target,
 * or finding one in battle, disarms the irritant until Activate is called; only the armed flag is
 * saved and restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TacticalAI;
using UnityEngine;

public class AIIrritant : MonoBehaviour, INPCStateProvider
{
    [SerializeField]
    private float checkPerioud = 0.5f;
    private List<TargetScript> targets = new List<TargetScript> ();
    private bool isActive;

    [Serializable]
    private class IrritantState
    {
        [SerializeField]
        private bool isActive;
        public IrritantState(AIIrritant irritant)
        {
            isActive = irritant.isActive;
        }

        public void Restore(AIIrritant irritant)
        {
            irritant.isActive = isActive;
        }
    }

    private Coroutine checkCoroutine;

    public void Activate()
    {
        isActive = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        TargetScript target = other.GetComponent<TargetScript>();
        if (target == null)
        {
            return;
        }
        if (!targets.Contains(target))
        {
            targets.Add(target);
            if (checkCoroutine == null)
            {
                checkCoroutine = StartCoroutine(CheckVisibility());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        TargetScript target = other.GetComponent<TargetScript>();
        if (target == null)
        {
            return;
        }
        targets.Remove(target);
    }

    private IEnumerator CheckVisibility()
    {
        yield return null;
        // Created once per loop run, so a changed checkPerioud takes effect only when a new loop
        // starts.
        WaitForSeconds checkPerioudDelay = new WaitForSeconds(checkPerioud);
        while (targets.Count > 0)
        {
            // While disarmed the loop keeps waiting rather than exiting, so it stays alive as long
            // as any target remains inside.
            if (!isActive)
            {
                yield return checkPerioudDelay;
                continue;
            }
            // Destroyed targets compare equal to null under Unity's operator, and they must go
            // before the next pass reads a field of each entry.
            targets.RemoveAll(x => x == null);
            targets.RemoveAll(x => x.myAIBaseScript == null);
            bool shouldDeactivate = false;
            // The loop does not stop at the first hit, so every qualifying target in one pass is
            // alerted; e.g. two seeing targets both switch behaviour, then the irritant disarms
            // once.
            for (int i = 0; i < targets.Count; i++)
            {
                TargetScript target = targets[i];
                if (target.myAIBaseScript.IsInBattle)
                {
                    shouldDeactivate = true;
                    continue;
                }
                if (target.CanSeePoint(transform.position) &&
                    !target.myAIBaseScript.IsCurrentBehaviourOfType<AlertAndCheck>())
                {
                    AlertAndCheck alertAndCheckState = target.myAIBaseScript.GetBehaviour<AlertAndCheck>();
                    target.myAIBaseScript.SetOverrideBehaviour(alertAndCheckState, false);
                    shouldDeactivate = true;
                }
            }
            if (shouldDeactivate)
            {
                isActive = false;
            }
            yield return checkPerioudDelay;
        }
        checkCoroutine = null;
    }

    object INPCStateProvider.GetState()
    {
        return new IrritantState(this);
    }

    IEnumerator INPCStateProvider.RestoreState(NPCStateSaver.State state)
    {
        state.GetState<IrritantState>().Restore(this);
        yield break;
    }
}
