/*
 * Waits until the store controller's product list exists and is non-empty, then wires the click to
 * Restore. Restore re-reads all products, keeps the non-consumables that have a receipt, and
 * replays their ids through IAPHandler.AddPurcases, which grants only those with a matching
 * registered handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class RestorePurchasedButton : MonoBehaviour
{
    private List<Product> allProducts;

    private IEnumerator Start()
    {
        while (IAPButton.IAPButtonStoreManager.Instance.StoreController.products == null)
            yield return null;
        while (IAPButton.IAPButtonStoreManager.Instance.StoreController.products.all.Length == 0)
            yield return null;
        this.allProducts = new List<Product>(IAPButton.IAPButtonStoreManager.Instance.StoreController.products.all);
        this.allProducts.RemoveAll(x => x.definition.type != ProductType.NonConsumable);
        GetComponent<Button>().onClick.AddListener(Restore);
    }

    private void Restore()
    {
        var products = new List<Product>(IAPButton.IAPButtonStoreManager.Instance.StoreController.products.all);
        products.RemoveAll(x => x.definition.type != ProductType.NonConsumable || !x.hasReceipt);
        StartCoroutine(IAPHandler.AddPurcases(products.ConvertAll(x => x.definition.id), null));
    }
}
