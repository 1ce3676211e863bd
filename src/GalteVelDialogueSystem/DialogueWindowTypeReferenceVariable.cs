/*
 * State machine variable that holds a serialized DialogueWindowTypeReference, exposed to code
 * through a getter with no setter.
 */
using UnityEngine;
using GalteVel;

namespace GalteVelDialogueSystem
{
    [MenuLocation("Dialogue system/Window type reference")]
    public class DialogueWindowTypeReferenceVariable : Variable
    {
        [SerializeField]
        private DialogueWindowTypeReference reference;
        public DialogueWindowTypeReference Reference
        {
            get
            {
                return reference;
            }
        }
    }
}
