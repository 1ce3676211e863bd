using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Basic/Float")]
    public class FloatVariable : Variable
    {
        [SerializeField]
        private float value;

        public float FloatValue
        {
            get
            {
                return value;
            }
        }

        [EqualMethod]
        public void Equal(FloatVariable other, BoolVariable result)
        {
            // This is exact float equality, so a sum such as 0.1 + 0.2 can differ from 0.3.
            result.BoolValue = value == other.value;
        }

        [GreaterMethod]
        public void Greater(FloatVariable other, BoolVariable result)
        {
            result.BoolValue = value > other.value;
        }

        [LessMethod]
        public void Less(FloatVariable other, BoolVariable result)
        {
            result.BoolValue = value < other.value;
        }

        [AddMethod]
        public void Add(FloatVariable other, FloatVariable result)
        {
            result.value = value + other.value;
        }

        [SubstractMethod]
        public void Substract(FloatVariable other, FloatVariable result)
        {
            result.value = value - other.value;
        }

        [MultiplyMethod]
        public void Multiply(FloatVariable other, FloatVariable result)
        {
            result.value = value * other.value;
        }

        [DivideMethod]
        public void Divide(FloatVariable other, FloatVariable result)
        {
            // A zero divisor is not checked. By IEEE rules, 1/0 gives Infinity and 0/0 gives NaN.
            result.value = value / other.value;
        }

        [AssignValueMethod]
        public void Assign(FloatVariable from)
        {
            value = from.value;
        }
    }
}
