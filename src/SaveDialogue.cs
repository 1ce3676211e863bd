using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The question asked for one save slot: save the game into it, or delete what it holds. The
/// save name is shown; each answer reports back through its callback so the slot list updates.
/// </summary>
public class SaveDialogue : BaseUIWindow
{
    [SerializeField]
    private Text saveName;

    [SerializeField]
    private Button saveButton;

    [SerializeField]
    private Button deleteButton;

    [SerializeField]
    private Button closeButton;

    private int slot;

    private Action onSaved;

    private Action onDeleted;

    protected override void Awake()
    {
        base.Awake();
        saveButton.onClick.AddListener(Save);
        deleteButton.onClick.AddListener(Delete);
        closeButton.onClick.AddListener(Hide);
    }

    public void Show(int slot, string name, Action onSaved, Action onDeleted)
    {
        this.slot = slot;
        this.onSaved = onSaved;
        this.onDeleted = onDeleted;
        saveName.text = name;
        // Only a slot that holds a save can be deleted.
        deleteButton.interactable = PlayerSaveManager.HasSave(name);
        SetActive(true);
    }

    private void Save()
    {
        Hide();
        ApplicationManager.Instance.SaveGame(slot, onSaved);
    }

    private void Delete()
    {
        Hide();
        PlayerSaveManager.DeleteSave(slot);
        if (onDeleted != null)
        {
            onDeleted();
        }
    }

    private void Hide()
    {
        SetActive(false);
    }
}
