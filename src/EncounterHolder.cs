/*
 * Holds a weighted list of encounter scenes and picks one at random in proportion to the weights.
 * The sum of weights is cached in Start. Layer reports how deep the holder sits in the transform
 * hierarchy, which GlobalMapCharacter uses to prefer the innermost of several overlapping holders.
 */
using System.Collections.Generic;
using UnityEngine;

public class EncounterHolder : MonoBehaviour
{
    [System.Serializable]
    public class EncounterInfo
    {
        [SerializeField]
        private SceneReference scene;
        public SceneReference Scene
        {
            get
            {
                return scene;
            }
        }

        public float Weight
        {
            get
            {
                return weight;
            }
        }
        [SerializeField]
        private float weight = 1f;
    }

    [SerializeField]
    private List<EncounterInfo> encounters;

    private float totalWeight;

    private void Start()
    {
        foreach(var enc in encounters)
        {
            totalWeight += enc.Weight;
        }
    }

    public EncounterInfo Random
    {
        get
        {
            if (encounters.Count == 0)
            {
                return null;
            }

            // Scales a 0..1 draw onto the summed weights. With weights 1 and 3 the total is 4, and
            // a draw of 0.5 gives 2: the first running sum, 1, misses it and the second, 4,
            // reaches it. Before Start runs, totalWeight is 0, so the first entry is returned.
            float randomValue = UnityEngine.Random.value * totalWeight;

            float accumulatedValue = 0f;

            for (int i = 0; i < encounters.Count; i++)
            {
                accumulatedValue += encounters[i].Weight;
                if (accumulatedValue >= randomValue)
                {
                    return encounters[i];
                }
            }

            // Reached only if float rounding leaves the last running sum below randomValue.
            return encounters[encounters.Count - 1];
        }
    }

    /// <summary>
    /// -1 means not yet computed; CalcLayer adds one per level, so a root object ends at 0 and an
    /// object with one parent at 1.
    /// </summary>
    private int layer = -1;

    public int Layer
    {
        get
        {
            if (layer < 0)
            {
                CalcLayer(transform, ref layer);
            }
            return layer;
        }
    }

    private void CalcLayer(Transform tranform, ref int value)
    {
        value++;
        if (tranform.parent != null)
        {
            CalcLayer(tranform.parent, ref value);
        }
    }
}
