/*
 * Preserve keeps this type and its List<bool> field from being stripped.
 */
using System.Collections.Generic;
using UnityEngine.Scripting;

[Preserve]
public class TemporaryClassToPreserveTypesFromStripping {
    [Preserve]
    static List<bool> booleanList = new List<bool>();
}
