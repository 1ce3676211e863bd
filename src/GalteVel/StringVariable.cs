using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Basic/String")]
    public class StringVariable : Variable
    {
        [SerializeField]
        private string value;

        public string Value
        {
            get
            {
                return value;
            }
        }

        [EqualMethod]
        public void Equal(StringVariable other, BoolVariable result)
        {
            // The comparison is ordinal, so case matters and culture is ignored. Two null values
            // count as equal.
            result.BoolValue = string.Equals(value, other.value, System.StringComparison.Ordinal);
        }

        [AssignValueMethod]
        public void Assign(StringVariable from)
        {
            value = from.value;
        }
    }
}
