// Stand-in for UnityEngine.Purchasing.IAPButton (Unity IAP's codeless button) and its store manager
// IAPButton.IAPButtonStoreManager: the button shows its product's texts and buys it when clicked; the
// manager initializes the store with the default catalog and tells the buttons what the store answers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        public Text titleText;

        public Text descriptionText;

        public Text priceText;

        private void Start()
        {
            IAPButtonStoreManager.Instance.buttons.Add(this);
            Button button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(OnClick);
            Product product = IAPButtonStoreManager.Instance.GetProduct(productId);
            if (product == null)
                return;
            if (titleText != null)
                titleText.text = product.title;
            if (descriptionText != null)
                descriptionText.text = product.description;
            if (priceText != null)
                priceText.text = product.price;
        }

        private void OnDestroy()
        {
            IAPButtonStoreManager.Instance.buttons.Remove(this);
        }

        // A disabled button does not buy.
        private void OnClick()
        {
            if (enabled)
                PurchaseItem();
        }

        public void PurchaseItem()
        {
            IAPButtonStoreManager.Instance.InitiatePurchase(productId);
        }

        public class IAPButtonStoreManager : IStoreListener
        {
            private static IAPButtonStoreManager instance;

            internal readonly List<IAPButton> buttons = new List<IAPButton>();

            public static IAPButtonStoreManager Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new IAPButtonStoreManager();
                        instance.Reinit();
                    }
                    return instance;
                }
            }

            public IStoreController StoreController { get; private set; }

            public void Reinit()
            {
                StoreController = null;
                ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, ProductCatalog.LoadDefaultCatalog());
                UnityPurchasing.Initialize(this, builder);
            }

            public Product GetProduct(string productId) => StoreController?.products.WithID(productId);

            internal void InitiatePurchase(string productId)
            {
                if (StoreController == null)
                {
                    Debug.LogError("Purchase of " + productId + " failed: the store is not initialized");
                    return;
                }
                StoreController.InitiatePurchase(productId);
            }

            public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
            {
                StoreController = controller;
            }

            public void OnInitializeFailed(InitializationFailureReason error)
            {
                Debug.LogError("The store failed to initialize: " + error);
            }

            public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
            {
                // A failed purchase is only logged here; unlike in Unity IAP, no button's
                // onPurchaseFailed event is raised.
                Debug.Log("Purchase of " + i.definition.id + " failed: " + p);
            }

            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
            {
                buttons.RemoveAll(x => x == null);
                foreach (IAPButton button in buttons.ToArray())
                    if (button.productId == e.purchasedProduct.definition.id)
                        button.onPurchaseComplete.Invoke(e.purchasedProduct);
                // Every purchase is answered Complete here, whatever the buttons do, while Unity
                // IAP's manager answers Pending when no matching button consumes the purchase.
                return PurchaseProcessingResult.Complete;
            }
        }
    }
}
