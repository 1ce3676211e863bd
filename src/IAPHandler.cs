/*
 * Attaches to a store button and grants the configured contents of its product. Start registers
 * the handler in a static list and subscribes to purchase completion. Once the store knows the
 * product, it marks non-consumables that have a receipt as owned, turning the button into a free
 * re-grant. AddItems grants every entry, or one random entry, through ProcessItem and then hands
 * the result to the parent window's bought panel. The static AddPurcases replays product ids by
 * finding the matching registered handler and waiting for each display to finish.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class IAPHandler : MonoBehaviour
{
    [Serializable]
    public class IAPInfo
    {
        public Type type;
        public ItemReference item;
        public Sprite icon;
        public int count;

        public enum Type
        {
            Item,
            Money,
            SkillPoint
        }
    }

    /// <summary>
    /// Keys used as a save setting and as item property names in OnPurchased and AddItem.
    /// </summary>
    public static readonly string IsPurchasingPlayer = "Is purchasing player";
    public static readonly string IsPurchased = "Is purchased";
    public static readonly string IsPermanentPurchase = "Is permanent purchase";

    /// <summary>
    /// Handlers join in Start and leave in OnDestroy, so AddPurcases finds only handlers whose
    /// Start has already run.
    /// </summary>
    private static List<IAPHandler> allHandlers = new List<IAPHandler>();
    [SerializeField]
    private List<IAPInfo> iaps = new List<IAPInfo>();
    [SerializeField]
    private Sprite purchasedImage;
    [SerializeField]
    private bool isRandom;
    private Button uiButton;
    private IAPListener listener;

    public List<IAPInfo> Iaps => iaps;

    /// <summary>
    /// Runs every frame through Update; while no Player exists, the button keeps its current state.
    /// </summary>
    private void UpdateButton()
    {
        if (!Singleton<Player>.Instance)
            return;
        uiButton.interactable = !Singleton<Player>.Instance.IsGameFailed;
    }

    private IEnumerator Start()
    {
        this.uiButton = GetComponent<Button>();
        UpdateButton();
        allHandlers.Add(this);
        GetComponent<IAPButton>().onPurchaseComplete.AddListener(OnPurchased);
        var button = GetComponent<IAPButton>();
        // Polls until the store manager has the product, since UpdateState reads its definition
        // and receipt.
        while (IAPButton.IAPButtonStoreManager.Instance.GetProduct(button.productId) == null)
            yield return null;
        UpdateState();
    }

    private void OnDestroy()
    {
        allHandlers.Remove(this);
    }

    private void Update()
    {
        UpdateButton();
    }

    public static IEnumerator AddPurcases(List<string> purchases, System.Action onComplete)
    {
        foreach (var purchase in purchases)
        {
            // Takes the first handler whose IAPButton product id matches; ids with no handler are
            // skipped but still cost the 0.1 second pause.
            var handler = allHandlers.Find(x => x.GetComponent<IAPButton>() != null && x.GetComponent<IAPButton>().productId == purchase);
            if (handler != null)
            {
                bool ready = false;
                // The flag is set by the bought window's completion callback, so each product's
                // display finishes before the next one starts.
                handler.AddItems(IAPButton.IAPButtonStoreManager.Instance.GetProduct(purchase), () => ready = true);
                while (!ready)
                    yield return null;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
        onComplete?.Invoke();
    }

    public void OnAddItem()
    {
        var iapBtn = GetComponent<IAPButton>();
        var product = IAPButton.IAPButtonStoreManager.Instance.GetProduct(iapBtn.productId);
        // Returns while the IAPButton is enabled; UpdateState disables it for non-consumables that
        // have a receipt.
        if (iapBtn.enabled)
            return;
        AddItems(product);
    }

    private void UpdateState()
    {
        var iapBtn = GetComponent<IAPButton>();
        var product = IAPButton.IAPButtonStoreManager.Instance.GetProduct(iapBtn.productId);
        // Consumables keep whatever enabled state the IAPButton already has.
        if (product.definition.type == ProductType.NonConsumable)
            iapBtn.enabled = !product.hasReceipt;
        if (!iapBtn.enabled)
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(OnAddItem);
            iapBtn.priceText.gameObject.SetActive(false);
            button.image.sprite = purchasedImage;
        }
    }

    private void AddItem(BaseItem item, bool isPermanent)
    {
        // Grants are flagged as purchased, and non-consumable ones also as permanent.
        item.Properties.Add(IsPurchased, true);
        if (isPermanent)
            item.Properties.Add(IsPermanentPurchase, true);
        // Goes into the shop UI while the shop is active, otherwise into an inventory icon.
        if (Singleton<UIManager>.Instance.ShopActive)
            Singleton<UIManager>.Instance.CreateItem(item);
        else
            Inventory.Instance.CreateIcon(item, true);
    }

    private void ProcessItem(IAPInfo item, bool isPermanent)
    {
        switch (item.type)
        {
            case IAPInfo.Type.Item:
                {
                    try
                    {
                        // A count of zero or less becomes 1: count 0 copies 1 item, count 5 copies
                        // 5. Failures are logged, so the remaining entries still process.
                        var itemCopy = item.item.Item.Copy(item.count <= 0 ? 1 : item.count);

                        AddItem(itemCopy, isPermanent);
                    }
                    catch(Exception e)
                    {
                        Debug.LogError("Error while adding item." + e);
                    }
                }
                break;
            case IAPInfo.Type.Money:
                Singleton<Player>.Instance.Money += item.count;
                break;
            case IAPInfo.Type.SkillPoint:
                StatStateHolder.Instance.AddStatPoints(item.count);
                break;
        }

    }

    /// <summary>
    /// Checks the receipt with the Google Play and Apple tangle data and the app identifier,
    /// logging each receipt. It returns false only on IAPSecurityException; other exceptions
    /// propagate.
    /// </summary>
    public static bool IsPurchaseValid(Product product)
    {
        var result = true;
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);
        try
        {
            IPurchaseReceipt[] result1 = validator.Validate(product.receipt);
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result1)
            {
                Debug.Log("Product ID: " + productReceipt.productID
                    + " purchaseDate " + productReceipt.purchaseDate
                    + " transaction id " + productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            result = false;
        }

        return result;
    }

    private void OnPurchased(Product product)
    {
        // Completion events for other product ids are ignored.
        if (product.definition.id != GetComponent<IAPButton>().productId)
            return;
        Debug.Log("Purchased product " + product.definition.id);
        // Non-consumable completions that arrive while the loading scene controller exists are
        // dropped, with no state update and no grant.
        if (LoadingSceneController.Controller != null && product.definition.type == ProductType.NonConsumable)
            return;
        UpdateState();
        Debug.Log("State updated");
        // Grants only while the parent window is open; afterwards it marks the player as
        // purchasing and saves.
        if (GetComponentInParent<IAPSWindow>().State)
        {
            AddItems(product, () =>
            {
                PlayerSaveManager.UpdateSettings(IsPurchasingPlayer, true);
                Singleton<ApplicationManager>.Instance.SaveGame(SaveInfo.IAPSaveIndex);
            });
        }
    }

    private void AddItems(Product product, System.Action onCompleted = null)
    {
        IAPBoughtWindow packagesBoughtPanel = null;
        try
        {
            packagesBoughtPanel = GetComponentInParent<IAPSWindow>().BoughtPanel;
        }
        catch(Exception e)
        {
            // On failure the panel stays null, and the ShowAll or ShowRandom call below then
            // throws.
            Debug.LogError("Error getting bought window." + e);
        }
        bool isPermanent = product.definition.type == ProductType.NonConsumable;
        if (!isRandom)
        {
            foreach (var item in iaps)
            {
                ProcessItem(item, isPermanent);
            }
            packagesBoughtPanel.ShowAll(iaps, onCompleted);
        }
        else
        {
            IAPInfo res = null;
            try
            {
                // The integer Range excludes its max, so the index runs from 0 to Count - 1. An
                // empty list throws here, which is caught and logged, leaving res null.
                res = iaps[UnityEngine.Random.Range(0, iaps.Count)];
                ProcessItem(res, isPermanent);
            }
            catch(Exception e)
            {
                Debug.LogError("Error adding item." + e);
            }   
            packagesBoughtPanel.ShowRandom(res, iaps, onCompleted);
        }
    }
}
