/*
 * Runs a dialogue window whose visibility lives in its CanvasGroup. ShowStatement fills the author
 * and statement texts. ShowVariant spawns answer buttons under variantsPanel and returns an action
 * that removes each one. The finish button, wired in Awake, clears the window, hides it and raises
 * OnDialogueFinished. The canvas group is looked up on first use, so IsVisible works before Awake
 * has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalteVelDialogueSystem
{
    /// <summary>
    /// The dialogue window of conversations with characters: the last statement with its author,
    /// a button per offered answer, and the bottom buttons (trading and leaving the talk).
    /// Visibility goes through the canvas group, so a hidden window stays registered.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class MainDialogueWindow : DialogueWindow
    {
        [SerializeField]
        private Text authorText;

        [SerializeField]
        private Text statementText;

        [SerializeField]
        private Button variantPrefab;

        [SerializeField]
        private RectTransform variantsPanel;

        [SerializeField]
        private GameObject bottomButtons;

        [SerializeField]
        private Button finishButton;

        [SerializeField]
        private UnityEvent onShow = new UnityEvent();

        [SerializeField]
        private UnityEvent onHide = new UnityEvent();

        [SerializeField]
        private UnityEvent onDialogueFinished = new UnityEvent();

        private CanvasGroup canvasGroup;

        public override UnityEvent OnShow => onShow;

        public override UnityEvent OnHide => onHide;

        /// <summary>
        /// Raised when the player leaves the talk with the finish button.
        /// </summary>
        public UnityEvent OnDialogueFinished => onDialogueFinished;

        public override bool IsVisible
        {
            get
            {
                // Any alpha above zero reads as visible, so an alpha of 0.3 counts as shown.
                return CanvasGroup.alpha > 0f;
            }
            set
            {
                // Setting the state the window already has returns here, so onShow and onHide fire
                // only on a real change.
                if (value == IsVisible)
                {
                    return;
                }
                CanvasGroup.alpha = value ? 1f : 0f;
                // A hidden window also stops taking input and raycasts, so its invisible buttons
                // cannot be clicked.
                CanvasGroup.interactable = value;
                CanvasGroup.blocksRaycasts = value;
                (value ? onShow : onHide).Invoke();
            }
        }

        /// <summary>
        /// Found on first use and then cached; RequireComponent guarantees the component is there
        /// to find.
        /// </summary>
        private CanvasGroup CanvasGroup
        {
            get
            {
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                }
                return canvasGroup;
            }
        }

        private void Awake()
        {
            // The finish button is optional; without it, FinishDialogue must be called from
            // elsewhere.
            if (finishButton)
            {
                finishButton.onClick.AddListener(FinishDialogue);
            }
        }

        public void SetBottomButtonsState(bool state)
        {
            if (bottomButtons)
            {
                bottomButtons.SetActive(state);
            }
        }

        public void FinishDialogue()
        {
            // Clearing comes first and the finished event comes last, so its listeners see an
            // empty, hidden window after onHide has fired.
            Clear();
            IsVisible = false;
            onDialogueFinished.Invoke();
        }

        public override void Clear()
        {
            authorText.text = string.Empty;
            statementText.text = string.Empty;
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // the loop and every child is reached.
            for (int i = 0; i < variantsPanel.childCount; i++)
            {
                Destroy(variantsPanel.GetChild(i).gameObject);
            }
        }

        [ShowStatementMethod]
        public void ShowStatement(DialogueTextStatement statement)
        {
            // A statement with no author blanks the author text so the previous speaker's name
            // does not linger.
            authorText.text = string.Empty;
            statementText.text = statement.Localized;
        }

        [ShowStatementMethod]
        public void ShowStatement(DialogueTextStatement author, DialogueTextStatement statement)
        {
            authorText.text = author.Localized;
            statementText.text = statement.Localized;
        }

        [ShowVariantMethod]
        public System.Action<bool> ShowVariant(DialogueTextStatement variant, UnityAction onSelected)
        {
            // A null author makes a pick of this button show the variant through the
            // single-argument ShowStatement.
            return ShowVariant(null, variant, onSelected);
        }

        /// <summary>
        /// Adds an answer button; a pick shows the answer as said by its author and calls
        /// onSelected. The returned action removes the button when the node is left.
        /// </summary>
        [ShowVariantMethod]
        public System.Action<bool> ShowVariant(DialogueTextStatement author, DialogueTextStatement variant, UnityAction onSelected)
        {
            // Each call adds another button; earlier ones stay until Clear or their returned
            // action removes them.
            Button button = Instantiate(variantPrefab, variantsPanel);
            button.GetComponentInChildren<Text>().text = variant.Localized;
            button.onClick.AddListener(() =>
            {
                if (author == null)
                {
                    ShowStatement(variant);
                }
                else
                {
                    ShowStatement(author, variant);
                }
                onSelected.Invoke();
            });
            // The bool passed to the returned action is ignored; the button is destroyed whatever
            // value it gets.
            return chosen => Destroy(button.gameObject);
        }
    }
}
