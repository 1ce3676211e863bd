using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// Base of the machine's variables. Each kind declares the methods that the comparing
    /// conditions and the math and assign actions find by their attributes.
    /// </summary>
    public abstract class Variable : StateMachineObject
    {
        [SerializeField]
        private string variableName;

        public string VariableName
        {
            get
            {
                return variableName;
            }
            set
            {
                variableName = value;
            }
        }
    }
}
