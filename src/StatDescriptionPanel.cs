/*
 * Detail panel for one stat that lets the player spend stat points to raise its level. Show stores
 * the stat and a callback, fills in the image and description, and makes the panel visible.
 * SetState toggles the CanvasGroup and refreshes the button label and name line. The learn button
 * checks the level cap and available points, raises the level, consumes points, updates the
 * free-points text and plays a sound, then runs the callback; the close button hides the panel
 * with a cancel sound.
 */
using Localization;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StatDescriptionPanel : MonoBehaviour {
    [SerializeField]
    private AudioSource source;
    [SerializeField]
    private AudioClip succesClip;
    [SerializeField]
    private AudioClip failedClip;
    [SerializeField]
    private AudioClip cancelClip;

    [SerializeField]
    private LocalizedStringBundle learnText;
    [SerializeField]
    private LocalizedStringBundle notEnoughText;
    [SerializeField]
    private LocalizedStringBundle maxedOutText;

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text description;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Text applyButtonText;
    [SerializeField]
    private Button learnButton;
    [SerializeField]
    private Button closeButton;

    private System.Action onClickLearn;

    private Stat currentStat;

    private CanvasGroup group;

    /// <summary>
    /// Does nothing until a stat has been shown, as with the SetState call from Awake.
    /// </summary>
    private void UpdateTexts() {

        if ( currentStat == null ) {
            return;
        }

        if ( currentStat.Level >= currentStat.MaxLevel ) {
            applyButtonText.text = maxedOutText;
        } else if ( currentStat.GetPointsRequiredForLevel( currentStat.Level ) <= StatStateHolder.Instance.StatsPoints ) {
            applyButtonText.text = string.Format( learnText, currentStat.GetPointsRequiredForLevel( currentStat.Level ) );
        } else {
            applyButtonText.text = notEnoughText;
        }

        if ( currentStat.Level < currentStat.MaxLevel ) {
            // Unlike StatButton, this passes 0 as the second format argument instead of the cost.
            nameText.text = string.Format( currentStat.Text, currentStat.Level + "/" + currentStat.MaxLevel, 0 );
        } else {
            nameText.text = currentStat.MasterText;
        }
    }

    private void Awake() {
        group = GetComponent<CanvasGroup>();

        learnButton.onClick.AddListener(() => {
            if ( currentStat.Level < currentStat.MaxLevel && currentStat.GetPointsRequiredForLevel( currentStat.Level ) <= StatStateHolder.Instance.StatsPoints ) {
                currentStat.IncreaseLevel();
                // The level has already been raised, so the cost is read at Level - 1. Example: at
                // level 2 the check uses the level-2 cost; after IncreaseLevel the level is 3, and
                // 3 - 1 charges that same level-2 cost.
                StatStateHolder.Instance.ComsumePoints( currentStat.GetPointsRequiredForLevel( currentStat.Level - 1 ) );
                FindObjectOfType<FreeSkillPointsText>().UpdateText();
                UpdateTexts();
                source.clip = succesClip;
                source.Play();
            } else {
                source.clip = failedClip;
                source.Play();
            }
            // The callback runs whether learning succeeded or failed, so the caller's button
            // redraws either way.
            OnClickLearn();
        } );
        closeButton.onClick.AddListener( () => {
            OnClickCancel();
        } );
        // Starts hidden; group has to be assigned above because SetState uses it.
        SetState(false);
    }

    public void Show( Stat stat, Action onClickLearn ) {
        currentStat = stat;
        this.onClickLearn = onClickLearn;

        image.sprite = stat.Image;
        description.text = stat.Description;

        SetState(true);
    }

    private void OnClickLearn() {
        if ( onClickLearn != null ) {
            onClickLearn();
        }
    }

    private void OnClickCancel() {
        SetState(false);
        source.clip = cancelClip;
        source.Play();
    }

    private void SetState( bool state ) {
        group.alpha = state ? 1f : 0f;
        group.interactable = state;
        group.blocksRaycasts = state;
        UpdateTexts();
    }
}
