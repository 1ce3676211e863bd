/*
 * Walks the agent to another agent. Once close, it faces the other agent, starts the talking
 * animation after a random delay of up to 3 seconds, and ends itself after the time given to Init.
 * On ending it restores the stopping distance, stops the animation, and ends the partner's
 * override behaviour if the partner is still talking, so both stop together.
 */
using UnityEngine;

namespace TacticalAI
{
    public class TalkWithSomeone : CustomAIBehaviour
    {
        private static readonly float range = 1.5f;
        private BaseScript other;
        private bool isWaitingForFinish;
        private float time, startTime;

        public void Init(BaseScript other, float time)
        {
            startTime = Time.time + Random.value * 3;
            isWaitingForFinish = false;
            this.time = time;
            this.other = other;

        }

        public void Finish()
        {
            KillBehaviour();
        }

        public override void EachFrame()
        {
            if (other == null)
            {
                KillBehaviour();
                return;
            }
            baseScript.navmeshInterfaceClass.SetStoppingDistance(range);
            float distPow = range * 2;
            // Compares the squared distance with range*2 = 3, so talking starts within about 1.73
            // units.
            if ((other.transform.position - transform.position).sqrMagnitude < distPow)
            {
                transform.LookAt(other.transform);
                // The flag makes the Invoke calls run only once; Init clears it for a new
                // conversation.
                if (!isWaitingForFinish)
                {
                    Invoke("SetIsTalking", Random.value * 3);
                    Invoke("Finish", time);
                    isWaitingForFinish = true;
                }
            }

            TargetVector = other.transform.position;
            Debug.DrawLine(transform.position, other.transform.position, Color.red, 0.1f);
        }

        public void SetIsTalking()
        {
            baseScript.animationScript.SetIsTalking(true);
        }

        public override void OnEndBehaviour()
        {
            baseScript.SetOrigStoppingDistance();
            baseScript.animationScript.SetIsTalking(false);
            if (other && other.IsTalking)
            {
                other.KillOverrideBehaviour();
            }
        }
    }
}
