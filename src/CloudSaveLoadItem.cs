using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cloud save in the list of CloudSaveLoadWindow: its name and time, a delete button and a
/// load (or save over) button; each asks the window's yes/no question first and shows its
/// progress window while the cloud works.
/// </summary>
public class CloudSaveLoadItem : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Button actionButton;

    [SerializeField]
    private Button deleteButton;

    public void Init(int index, string saveName, DateTime modificationTime, Action<Action> onDelete, Action<Action> onAction, bool isLoading)
    {
        // Items are listed in the order the window numbers them.
        transform.SetSiblingIndex(index);
        nameText.text = saveName;
        timeText.text = modificationTime.ToString();
        CloudSaveLoadWindow window = GetComponentInParent<CloudSaveLoadWindow>();

        deleteButton.onClick.RemoveAllListeners();
        deleteButton.onClick.AddListener(() => window.ShowDeleteSaveDialogue(() =>
        {
            window.ShowProgressWindow();
            onDelete(() =>
            {
                window.HideProgressWindow();
                window.UpdateSaves();
            });
        }));

        actionButton.onClick.RemoveAllListeners();
        actionButton.onClick.AddListener(() =>
        {
            Action run = () =>
            {
                window.ShowProgressWindow();
                onAction(() =>
                {
                    window.HideProgressWindow();
                    window.UpdateSaves();
                });
            };
            if (isLoading)
            {
                window.ShowLoadSaveDialogue(run);
            }
            else
            {
                window.ShowSaveGameDialogue(run);
            }
        });
    }
}
