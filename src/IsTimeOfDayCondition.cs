/*
 * Tests whether the normalized time of day lies within the hour range from..to, both ends
 * included, where a range with from above to wraps past midnight.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Time/Is time of day")]
public class IsTimeOfDayCondition : Condition
{
    [SerializeField]
    private float from = 9.0f;

    [SerializeField]
    private float to = 18.0f;

    public override int Complexity { get { return 10; } }

    public override bool IsSatisfied
    {
        get
        {
            var val = TimeCounter.Instance.NormalizedTimeOfDay;
            float left = Mathf.Min(from, to) / 24.0f;
            float right = Mathf.Max(from, to) / 24.0f;
            var isSatisfied = val >= left && val <= right;
            // Example: from 22 and to 6 give the window 6/24..22/24, which is daytime, so the
            // result is negated and 23:00 or 3:00 passes; 6:00 and 22:00 then fail.
            if (from > to) return !isSatisfied;
            return isSatisfied;
        }
    }
}
