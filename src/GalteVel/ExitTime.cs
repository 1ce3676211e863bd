/*
 * A time-based condition that becomes satisfied once a set number of seconds has passed since
 * InitCondition recorded the entry time; OnFailed disarms it until the next InitCondition.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Time/Exit time")]
    public class ExitTime : Condition, ISecondaryCondition
    {
        float enterTime;
        [SerializeField]
        FloatVariable exitTime;

        public FloatVariable ExitTimeVariable
        {
            get
            {
                return exitTime;
            }
            set
            {
                exitTime = value;
            }
        }
        public override bool IsSatisfied
        {
            get
            {
                // With no exit time set it is always satisfied. For example, entered at 10 s with
                // 2.5 s configured, it holds from Time.time 12.5 on. The -1 set by OnFailed keeps
                // it false until the next InitCondition.
                return exitTime == null || enterTime >= 0 && Time.time - enterTime >= exitTime.FloatValue;
            }
        }

        void ISecondaryCondition.InitCondition()
        {
            enterTime = Time.time;
        }

        void ISecondaryCondition.OnFailed()
        {
            enterTime = -1;
        }
    }
}
