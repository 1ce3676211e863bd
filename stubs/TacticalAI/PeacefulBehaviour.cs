// Stand-in for TacticalAI.PeacefulBehaviour of the AI package: chooses what a calm character does
// (stay still, move to a point, wander); BaseScript runs the chosen behaviour when it is idle.
using UnityEngine;

namespace TacticalAI
{
    public class PeacefulBehaviour : MonoBehaviour
    {
        public enum BehaviourType
        {
            StayStill,
            MoveToPoint,
            Wander
        }

        [SerializeField]
        private BehaviourType typeOfBehaviour;

        /// <summary>
        /// A change ends the running calm behaviour, so the new one starts at once.
        /// </summary>
        public BehaviourType TypeOfBehaviour
        {
            get
            {
                return typeOfBehaviour;
            }
            set
            {
                if (value == typeOfBehaviour)
                {
                    return;
                }
                CustomAIBehaviour old = CurrentBehaviour;
                typeOfBehaviour = value;
                BaseScript ai = GetComponent<BaseScript>();
                if (ai && ai.CurrentBehaviour == old)
                {
                    ai.Reconsider();
                }
            }
        }

        public CustomAIBehaviour CurrentBehaviour => GetBehaviour(typeOfBehaviour);

        public CustomAIBehaviour GetBehaviour(BehaviourType type)
        {
            switch (type)
            {
                case BehaviourType.MoveToPoint:
                    return GetComponent<MoveToPoint>();
                case BehaviourType.Wander:
                    return GetComponent<WanderBehaviour>();
                default:
                    return GetComponent<StayStill>();
            }
        }
    }
}
