// Stand-in for Unity IAP's products (UnityEngine.Purchasing.Product, ProductDefinition, ProductType,
// ProductCollection): a product of the catalog, with a receipt only once the store has sold it.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string title, string description, string price)
        {
            this.definition = definition;
            this.title = title;
            this.description = description;
            this.price = price;
        }

        public ProductDefinition definition { get; }

        public string receipt { get; internal set; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        // The store's texts for the product, which IAPButton shows.
        internal string title { get; }

        internal string description { get; }

        internal string price { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(x => x.definition.id == id);
    }
}
