/*
 * Controls the top and bottom bars of the in-game UI and switches the top bar between default
 * items and option items. It also runs a touch-driven edit mode in which the on-screen game
 * buttons can be dragged and their layout saved. Saved positions are loaded at Start and stored
 * through PlayerSaveManager under one key, matched to buttons by array index. Entering edit mode
 * makes every game button non-interactive and temporarily activates hidden buttons, recording them
 * in changeList. Leaving edit mode, or returning the top bar to Default through Reset, undoes
 * both.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    #region Buttons
    [Header("Default")]
    public Button openOptions;
    public Button closeOptions;
    public Button totalSettings;
    public Button buttonsSettings;
    public Button exitGame;

    /// <summary>
    /// The order of this array is the order of saved positions, so reordering it maps saved layouts
    /// onto different buttons.
    /// </summary>
    [SerializeField]
    private RectTransform[] gameButton;

    [Header("UI items")]
    [SerializeField]
    private RectTransform[] optionsUIItems;
    [SerializeField]
    private RectTransform[] defaultUIItems;

    [Header("Edit Mode")]
    public Button saveButtons;
    [SerializeField]
    private Text editModeDescription;


    public enum TopBarState
    {
        Default,
        Options
    }

    public TopBarState State { get; private set; }
    #endregion

    public enum Mode
    { 
        None,
        Edit
    }

    public Mode EditMode { get; private set; }

    [SerializeField]
    private RectTransform topBar;
    [SerializeField]
    private RectTransform bottomBar;

    [SerializeField]
    private Image optionsBacklight;
    [SerializeField]
    private Image settingsBacklight;

    private RectTransform selectedRect;
    /// <summary>
    /// Settings key under which the button layout array is loaded and saved.
    /// </summary>
    private const string saveName = "buttonsPosition";

    /// <summary>
    /// Restores the saved layout first, then starts with the edit-mode UI hidden and the options
    /// backlight on.
    /// </summary>
    void Start()
    {
        LoadButtonsPosition();

        if (editModeDescription.enabled)
        {
            editModeDescription.enabled = false;
        }

        saveButtons.onClick.AddListener(SaveButtonsPosition); 
        if (saveButtons.gameObject.activeSelf)
        {
            saveButtons.gameObject.SetActive(false);
        }

        optionsBacklight.enabled = true;
        settingsBacklight.enabled = false;
    }

    void Update()
    {
        if (EditMode == Mode.Edit)
        {
            // Only the first touch is tracked. A touch begin picks a button, and later moves drag
            // it.
            if (Input.touchCount > 0)
            {
                switch (Input.touches[0].phase)
                {
                    case TouchPhase.Began:
                        SelectGameButton(Input.touches[0].position);
                        break;

                    case TouchPhase.Moved:
                        if (selectedRect != null)
                        {
                            SetGameButtonPosition(Input.touches[0].position);
                        }
                        break;

                    case TouchPhase.Canceled:
                    case TouchPhase.Ended:
                        if (selectedRect != null)
                        {
                            SetGameButtonPosition(Input.touches[0].position);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The first button in array order that contains the point is selected. A touch that misses
    /// every button clears the selection, so later moves drag nothing.
    /// </summary>
    private void SelectGameButton(Vector3 position)
    {
        for (int i = 0; i < gameButton.Length; i++)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(gameButton[i], position))
            {
                selectedRect = gameButton[i];
                return;
            }
        }

        if (selectedRect != null)
        {
            selectedRect = null;
        }
    }
    
    /// <summary>
    /// Converts the screen point into this object's local space, passing no camera, and assigns it
    /// as the button's local position.
    /// </summary>
    private void SetGameButtonPosition(Vector3 position)
    {
        Vector2 newPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, position, null, out newPosition);

        selectedRect.localPosition = newPosition;
    }

    /// <summary>
    /// Without saved settings, the scene layout is kept. Only the shorter length is restored: for
    /// example, with 5 buttons and 3 saved entries, only the first 3 buttons move.
    /// </summary>
    private void LoadButtonsPosition()
    {
        var settings = PlayerSaveManager.GetSettings<SerializableRectTransform[]>(saveName);
        if (settings != null)
        {
            for (int i = 0; i < gameButton.Length && i < settings.Length; i ++)
            {
                settings[i].SetupRectTransform(ref gameButton [i]);
            }
        }
    }

    /// <summary>
    /// Stores one entry per game button, in array order.
    /// </summary>
    private void SaveButtonsPosition()
    {
        var setting = new SerializableRectTransform[gameButton.Length];

        if (gameButton != null)
        {
            for (int i = 0; i < gameButton.Length; i ++)
            {
                setting [i] = new SerializableRectTransform(gameButton [i]);
            }
        }

        PlayerSaveManager.UpdateSettings(saveName, setting);
    }

    /// <summary>
    /// Leaves edit mode if it is active, hides the edit UI, and deactivates the buttons that were
    /// turned on only for editing.
    /// </summary>
    private void Reset()
    {
        if (EditMode == Mode.Edit)
        {
            ChangeMode();
        }
        
        this.editModeDescription.enabled = false;
        saveButtons.gameObject.SetActive(false);

        if (changeList.Count > 0)
        {
            for (int i = 0; i < changeList .Count; i ++)
            {
                changeList [i].gameObject.SetActive(false);
            }
            changeList.Clear();   
        }
    }

    /// <summary>
    /// Buttons that were inactive before edit mode began, so they can be hidden again afterwards.
    /// </summary>
    List<RectTransform> changeList = new List<RectTransform>();
    /// <summary>
    /// Toggles between normal and edit mode, flipping button interactivity and the backlights in
    /// both directions.
    /// </summary>
    public void ChangeMode()
    {
        if (EditMode == Mode.None)
        {
            this.editModeDescription.enabled = true;
            saveButtons.gameObject.SetActive(true);
            foreach (var item in gameButton)
            {
                Singleton<UIManager>.Instance.Binoculars.StartEditButtons();
                if (!item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                    changeList.Add(item);
                }
                // Plain buttons are made non-interactive, and other items fall back to disabling
                // their EventTrigger.
                var button = item.GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = false;
                }
                else
                {
                    var eventTrigger = item.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    if (eventTrigger != null)
                    {
                        eventTrigger.enabled = false;
                    }
                }
            }

            optionsBacklight.enabled = false;
            settingsBacklight.enabled = true;

            EditMode = Mode.Edit;
        }
        else
        {
            this.editModeDescription.enabled = false;
            saveButtons.gameObject.SetActive(false);
            foreach (var item in gameButton)
            {
                Singleton<UIManager>.Instance.Binoculars.StopEditButtons();
                var button = item.GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = true;
                }
                else
                {
                    var eventTrigger = item.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    if (eventTrigger != null)
                    {
                        eventTrigger.enabled = true;
                    }
                }
            }

            if (changeList.Count > 0)
            {
                for (int i = 0; i < changeList.Count; i++)
                {
                    changeList[i].gameObject.SetActive(false);
                }
                changeList.Clear();
            }

            optionsBacklight.enabled = true;
            settingsBacklight.enabled = false;

            EditMode = Mode.None;
        }
    }

    public void SetActive(bool enable)
    {
        topBar.gameObject.SetActive(enable);
        bottomBar.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Does nothing when the state is unchanged, and State starts as Default. Returning to Default
    /// also calls Reset, so edit mode cannot outlive the options bar.
    /// </summary>
    public void SetTopBar(TopBarState state)
    {
        if (State != state)
        {
            switch (state)
            {
                case TopBarState.Default:

                        foreach (var item in optionsUIItems)
                        {
                            item.gameObject.SetActive(false);
                        }

                        foreach (var item in defaultUIItems)
                        {
                            item.gameObject.SetActive(true);
                        }

                        Reset();

                        optionsBacklight.enabled = false;
                        settingsBacklight.enabled = true;

                    break;

                case TopBarState.Options:
                        foreach (var item in defaultUIItems)
                        {
                            item.gameObject.SetActive(false);
                        }

                        foreach (var item in optionsUIItems)
                        {
                            item.gameObject.SetActive(true);
                        }

                        optionsBacklight.enabled = true;
                        settingsBacklight.enabled = false;
                    break;
            }

            State = state;
        }
    }
}
