/*
 * Shows a row of save slot buttons, colours them by whether a save exists, and opens SaveDialogue
 * for the chosen slot. Button 0 is the IAP slot and button i is slot i - 1, a mapping that
 * UpdateItems and the listeners built in Start must share. Labels are refreshed when the game is
 * saved, when the player dies, and through the dialogue's callbacks.
 */
using Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadWindow : MonoBehaviour
{
    [SerializeField]
    private SaveDialogue dialogue;
    private static Sprite defaultImage;
    [SerializeField]
    private Color activeColor = Color.green;
    [SerializeField]
    private Color unactiveColor = Color.red;
    [SerializeField]
    private List<Button> saveButtons;
    [SerializeField]
    private LocalizedStringBundle autosave;
    [SerializeField]
    private LocalizedStringBundle save;

    private void UpdateItems()
    {
        for (int i = 0; i < saveButtons.Count; i++)
        {
            // With four buttons, the slots are IAP, 0, 1 and 2.
            int save_index = i == 0 ? SaveInfo.IAPSaveIndex : i - 1;

            string realSaveName = ApplicationManager.GetSaveName(save_index);

            Button button = saveButtons[i];

            bool hasSave = PlayerSaveManager.HasSave(realSaveName);

			// An existing save shows its date and time. An empty slot 0 shows the autosave text,
			// and other empty slots show the save text followed by IAP or the slot number, as in
			// save 2.
			button.GetComponentInChildren<Text>().text = hasSave 
                                                   ? PlayerSaveManager.GetSaveDateTime(realSaveName).ToString() 
                                                   : save_index == 0 
                                                        ? autosave 
                                                        : save + " " + (save_index == SaveInfo.IAPSaveIndex ? "IAP" : save_index.ToString());

            if (hasSave)
                button.image.color = activeColor;
            else 
                button.image.color = unactiveColor;
        }
    }

    private void Start()
    {
		if (defaultImage == null)
        {
            // Built once and shared by every window through the static field, at one hundredth of
            // the screen size.
            Texture2D texture = new Texture2D(Screen.width / 100, Screen.height / 100);
            defaultImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * .5f);
        }

        EventManager.Instance.OnPlayerDie += OnPayerDie;
        EventManager.Instance.OnGameSaved += UpdateItems;
		{
			Button button = saveButtons[0];

			// The index and name are locals declared inside this block and inside the loop below,
			// so each listener captures its own slot.
			int save_index = SaveInfo.IAPSaveIndex;
			string realSaveName = ApplicationManager.GetSaveName(save_index);

			button.onClick.AddListener(() =>
			{
				// UpdateItems is passed as both callback arguments, so the labels are redrawn
				// through either one.
				dialogue.Show(save_index, realSaveName, UpdateItems, UpdateItems);
			});
		}
        for (int i = 1; i < saveButtons.Count; i++)
        {
            Button button = saveButtons[i];

            int buttonIndex = i - 1;
			string realSaveName = ApplicationManager.GetSaveName(buttonIndex);

            button.onClick.AddListener(() =>
            {
                dialogue.Show(buttonIndex, realSaveName, UpdateItems, UpdateItems);
            });
        }

        UpdateItems();
    }

    private void OnPayerDie(Player player)
    {
        UpdateItems();
    }

	private void OnDestroy()
	{
		EventManager.Instance.OnPlayerDie -= OnPayerDie;
        EventManager.Instance.OnGameSaved -= UpdateItems;
	}
}
