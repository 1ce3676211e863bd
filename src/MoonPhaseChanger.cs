/*
 * Each frame, picks a moon texture from phases by the time controller's month progress and puts it
 * on this object's material. The update is skipped while the object's forward vector has a y of
 * more than -0.3.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoonPhaseChanger : MonoBehaviour
{
    [SerializeField]
    private List<Texture2D> phases = new List<Texture2D>();
    private TimeController timeController;
    private new MeshRenderer renderer;

    private void Start()
    {
        renderer = GetComponent<MeshRenderer>();
        timeController = FindObjectOfType<TimeController>();
    }

    private void Update()
    {
        if (transform.forward.y > -0.3f) return;

        var norm = (float)timeController.NormalizedTimeOfMounth;

        // Example: with 5 phases and a value of 0.6, 0.6 × 4 = 2.4 rounds to index 2; 0 gives the
        // first texture and 1 the last.
        int id = Mathf.RoundToInt(norm * (phases.Count - 1));

        renderer.material.mainTexture = phases[id];
    }
}
