/*
 * Initializes Unity Purchasing from the default product catalog, acting as its own store listener,
 * and records each processed purchase id. The list starts from ids saved as JSON in PlayerPrefs
 * under Key and is written back on quit or destroy. ActivatePromoItemsButton reads and clears the
 * same key to grant them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPMenuListener : MonoBehaviour, IStoreListener
{
    public static readonly string Key = "Products";

    private List<string> productsToPurchase = new List<string>();
    #region IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP menu listener initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Initialization failed. " + error.ToString());
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.LogError("Purchase failed " + i.definition.id + " " + p.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Processing purchase " + e.purchasedProduct.definition.id);
        productsToPurchase.Add(e.purchasedProduct.definition.id);
        // Completes the transaction at once; granting happens later from the saved list.
        return PurchaseProcessingResult.Complete;
    }


    #endregion

    private void Start()
    {
        Debug.Log("Started IAPMenuListener");
        string json = PlayerPrefs.GetString(Key, "[]");

        var catalogue = ProductCatalog.LoadDefaultCatalog();
        // Loaded before Initialize, so purchases processed during initialization append to the
        // saved ids rather than replacing them.
        productsToPurchase = JsonConvert.DeserializeObject<List<string>>(json);
        // A stored JSON "null" deserializes to null, so it falls back to an empty list.
        if (productsToPurchase == null)
            productsToPurchase = new List<string>();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        UnityEngine.Purchasing.IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalogue);
        Debug.Log("Before IAP menu listener initialized");
        UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
        Debug.Log("After IAP menu listener initialized");

    }

    private void OnApplicationQuit()
    {
        Serialize();
    }

    private void OnDestroy()
    {
        Serialize();
    }

    private void Serialize()
    {
        // An empty list writes nothing, leaving any saved entry as it was.
        if (productsToPurchase.Count == 0)
            return;
        string json = JsonConvert.SerializeObject(productsToPurchase);
        PlayerPrefs.SetString(Key, json);
        PlayerPrefs.Save();
    }
}
