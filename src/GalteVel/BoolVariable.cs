using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Basic/Bool")]
    public class BoolVariable : Variable
    {
        [SerializeField]
        private bool value;

        public bool BoolValue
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
        public void Equal(BoolVariable other, BoolVariable result)
        {
            // Only result is written, and result may be this or other.
            result.BoolValue = value == other.value;
        }

        [AssignValueMethod]
        public void Assign(BoolVariable from)
        {
            value = from.value;
        }
    }
}
