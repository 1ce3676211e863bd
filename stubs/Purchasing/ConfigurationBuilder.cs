// Stand-in for Unity IAP's set-up (UnityEngine.Purchasing.ConfigurationBuilder, StandardPurchasingModule,
// IAPConfigurationHelper): the products that UnityPurchasing.Initialize offers.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        /// <summary>
        /// A new module is made on each call here, while Unity IAP's Instance returns one shared
        /// module.
        /// </summary>
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductCatalog.Item> products = new List<ProductCatalog.Item>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            builder.products.AddRange(catalog.items);
        }
    }
}
