/*
 * Shows the button only while product ids saved under the menu listener's key are waiting. On
 * click it grants them through the purchase handlers, clears the saved list, disables the button
 * and saves the game.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ActivatePromoItemsButton : MonoBehaviour
{
    private void Start()
    {
        string json = PlayerPrefs.GetString(IAPMenuListener.Key, "[]");
        var productsToPurchase = JsonConvert.DeserializeObject<List<string>>(json);
        var button = GetComponent<Button>();
        button.onClick.AddListener(() => {

            StartCoroutine(IAPHandler.AddPurcases(productsToPurchase, () => gameObject.SetActive(false)));
            // The saved list is cleared at once, while granting goes on in the coroutine, which
            // hides the button when done.
            PlayerPrefs.SetString(IAPMenuListener.Key, "[]");
            button.interactable = false;
            Singleton<ApplicationManager>.Instance.SaveGame(SaveInfo.IAPSaveIndex);
        });
        gameObject.SetActive(productsToPurchase.Count > 0);
    }
}
