// Stand-in for UnityEngine.Purchasing.ProductCatalog (Unity IAP): the products the game sells, read from
// the text asset "IAPProductCatalog" in Resources (JSON: {"products": [{"id", "type", "title",
// "description", "price"}]}). With no such asset the catalog is empty.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
        internal class Item
        {
            public string id;
            public ProductType type;
            public string title;
            public string description;
            public string price;
        }

        [JsonProperty("products")]
        internal List<Item> items = new List<Item>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
                return new ProductCatalog();
            return JsonConvert.DeserializeObject<ProductCatalog>(asset.text) ?? new ProductCatalog();
        }
    }
}
