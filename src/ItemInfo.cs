/*
 * Holds a serializable list of named features, each with a sign flag, a coloring flag and a value.
 * HasFeature reports whether any entry's name exactly equals the given one, so duplicate entries
 * make no difference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpecialItemFeature
{
    [SerializeField]
    public bool isPositive;
    [SerializeField]
    public bool useColoring;
    [SerializeField]
    public string featureName;
    [SerializeField]
    public float featureValue;
}

[Serializable]
public class ItemInfo
{
    [SerializeField]
    public List<SpecialItemFeature> features = new List<SpecialItemFeature> ();

    public bool HasFeature (string feature) {
        return features.Find(x => x.featureName == feature) != null;
    }
}
