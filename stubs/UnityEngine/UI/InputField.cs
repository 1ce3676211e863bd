// Stand-in for UnityEngine.UI.InputField (Unity's engine is not here): keeps its text; a change of the
// text invokes onValueChanged, and ending the edit (deactivating the focused field) invokes onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                // Null becomes empty, but Unity's character limit and validation are not applied
                // here.
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private bool isFocused;

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            // Focus comes at once; Unity waits for its next update.
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            if (!isFocused)
                return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
