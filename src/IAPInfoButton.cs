/*
 * On click, finds the nearest parent handler and fills the scene's package info panel with that
 * product's button, description text and configured contents.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPInfoButton : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            var handler = GetComponentInParent<IAPHandler>();
            var iapButton = handler.GetComponent<IAPButton>();
            FindObjectOfType<PackageInfoPanel>().Init(iapButton, iapButton.descriptionText.text, handler.Iaps);
        });
    }
}
