/*
 * Asset holding one achievement's icon, localized texts, database-variable references for
 * visibility, value and bounds, integer fallback bounds, and a color gradient.
 */
using System;
using Localization;
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(fileName = "Achivement data", menuName = "Achivements")]
public class AchivementData : ScriptableObject
{
    [SerializeField] public Sprite icon;
    [SerializeField, ReferenceType(typeof(BoolDatabaseVariable))] public DatabaseVaribleReference isVisible;
    [SerializeField, ReferenceType(typeof(IntegerDatabaseVariable))] public DatabaseVaribleReference minValue;
    [SerializeField, ReferenceType(typeof(IntegerDatabaseVariable))] public DatabaseVaribleReference maxValue;
    [SerializeField] public int fallbackMin;
    /// <summary>
    /// The value reference accepts either an integer or a boolean database variable, unlike the
    /// bounds, which accept integers only.
    /// </summary>
    [ReferenceType(typeof(IntegerDatabaseVariable), typeof(BoolDatabaseVariable))]
    [SerializeField] public DatabaseVaribleReference value;
    [SerializeField] public LocalizedStringBundle achivementName;
    [SerializeField] public LocalizedStringBundle achivementDescription;
    /// <summary>
    /// Default gradient runs from red at time 0 to green at time 1.
    /// </summary>
    [SerializeField] public Gradient colorOverValue = new Gradient()
    {
        colorKeys = new []{new GradientColorKey(Color.red,0),new GradientColorKey(Color.green,1)},
    };
    [SerializeField] public int fallbackMax = 1;
}
