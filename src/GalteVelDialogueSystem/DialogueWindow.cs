/*
 * Abstract base for dialogue window components, where subclasses supply Clear, visibility and the
 * show and hide events. Each enable registers the window with DialogueWindowsManager when a
 * manager exists, and destruction unregisters it. On game exit the window's whole root object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GalteVelDialogueSystem
{
    public abstract class DialogueWindow : MonoBehaviour
    {
        public abstract void Clear();

        public abstract UnityEvent OnShow { get; }

        public abstract UnityEvent OnHide { get; }

        public abstract bool IsVisible { get; set; }

        protected virtual void OnEnable()
        {
            var manager = DialogueWindowsManager.Instance;
            if (manager)
            {
                manager.RegisterDialogueWindow(this);
            }
        }

        protected virtual void Start()
        {
            EventManager.Instance.OnGameExit += DestroyWindow;
        }

        void DestroyWindow()
        {
            // Destroys the root GameObject rather than this component, so the window's entire
            // hierarchy goes with it.
            Destroy(transform.root.gameObject);
        }

        protected virtual void OnDestroy()
        {
            var manager = DialogueWindowsManager.Instance;
            if (manager)
            {
                manager.UnregisterWindow(this);
            }

            if (EventManager.Instance != null)
            {
                EventManager.Instance.OnGameExit -= DestroyWindow;
            }
        }
    }
}
