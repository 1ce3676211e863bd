using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Basic/Integer")]
    public class IntegerVariable : Variable
    {
        [SerializeField]
        private int value;

        public int IntegerValue
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        [EqualMethod]
        public void Equal(IntegerVariable other, BoolVariable result)
        {
            result.BoolValue = value == other.value;
        }

        [GreaterMethod]
        public void Greater(IntegerVariable other, BoolVariable result)
        {
            result.BoolValue = value > other.value;
        }

        [LessMethod]
        public void Less(IntegerVariable other, BoolVariable result)
        {
            result.BoolValue = value < other.value;
        }

        [AddMethod]
        public void Add(IntegerVariable other, IntegerVariable result)
        {
            // Overflow wraps without an error. For example, int.MaxValue + 1 gives int.MinValue.
            result.value = value + other.value;
        }

        [SubstractMethod]
        public void Substract(IntegerVariable other, IntegerVariable result)
        {
            result.value = value - other.value;
        }

        [MultiplyMethod]
        public void Multiply(IntegerVariable other, IntegerVariable result)
        {
            // This wraps on overflow in the same way as Add.
            result.value = value * other.value;
        }

        /// <summary>
        /// Integer division; a zero divisor is logged and leaves the result as it was.
        /// </summary>
        [DivideMethod]
        public void Divide(IntegerVariable other, IntegerVariable result)
        {
            if (other.value == 0)
            {
                Debug.LogError("Division by zero in " + VariableName);
                return;
            }
            // Division truncates toward zero, so -7 / 2 gives -3. int.MinValue / -1 throws
            // OverflowException.
            result.value = value / other.value;
        }

        [AssignValueMethod]
        public void Assign(IntegerVariable from)
        {
            value = from.value;
        }
    }
}
