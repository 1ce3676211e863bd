/*
 * On Awake, moves this object to the scene's probe anchor, copies the anchor's box size to the
 * ReflectionProbe, then renders the probe once from a coroutine. If the probe is missing or the
 * time counter is not a TimeController, the component destroys itself and nothing is rendered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReflectionProbeController : MonoBehaviour
{
    private ReflectionProbe probe;

    private void Awake()
    {
        var anchor = FindObjectOfType<ReflectionProbeAnchor>();
        if (anchor)
        {
            transform.position = anchor.transform.position;
        }
        probe = GetComponent<ReflectionProbe>();
        if(probe && anchor != null)
        {
            probe.size = anchor.Size;
        }


        TimeController controller = TimeCounter.Instance as TimeController;
        if (probe == null || controller == null)
        {
            // Destroys only this component; the GameObject and its probe remain.
            Destroy(this);
            return;
        }

        StartCoroutine(RenderProbe(controller));
    }

    private IEnumerator RenderProbe(TimeController controller)
    {
        // Waits one frame, advances the controller by 0.25, waits another frame, then renders. The
        // Locker stays in scope across all of these steps and is disposed when the coroutine
        // finishes.
        using (new TimeController.Locker(controller))
        {
            yield return null;
            controller.Update(0.25f);
            yield return null;
            probe.RenderProbe();
        }
    }

    /// <summary>
    /// Does nothing when no probe was found.
    /// </summary>
    public void SetIntensity(float power)
    {
        if(probe)
        {
            probe.intensity = power;
        }
    }
}
