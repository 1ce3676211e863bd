using UnityEngine;
using UnityEngine.UI;

namespace Link
{
    /// <summary>
    /// A modal question on its own canvas: a text and yes/no buttons that the caller wires up.
    /// </summary>
    public class ModalWindow : MonoBehaviour
    {
        [SerializeField]
        private Text textField;

        [SerializeField]
        private Button yesButton;

        [SerializeField]
        private Button noButton;

        public Text TextField
        {
            get { return textField; }
        }

        public Button YesButton
        {
            get { return yesButton; }
        }

        public Button NoButton
        {
            get { return noButton; }
        }
    }
}
