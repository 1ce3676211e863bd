using UnityEngine;

/// <summary>
/// Maths that Mathf lacks.
/// </summary>
public static class MathfHelper
{
    /// <summary>
    /// Rounds the value in place to the given number of decimals, e.g. 0.0666 to 2 gives 0.07.
    /// </summary>
    public static void Round(ref float value, int digits)
    {
        float scale = Mathf.Pow(10f, digits);
        value = Mathf.Round(value * scale) / scale;
    }
}
