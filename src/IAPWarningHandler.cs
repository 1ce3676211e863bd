/*
 * Polls every frame until the store knows the parent button's product. The object then stays
 * active only when that product's type matches the serialized type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IAPWarningHandler : MonoBehaviour
{
    [SerializeField]
    private ProductType type;

    private IEnumerator Start()
    {
        var button = GetComponentInParent<IAPButton>();
        Product product = null;
        while ((product = IAPButton.IAPButtonStoreManager.Instance.GetProduct(button.productId)) == null)
            yield return null;
        gameObject.SetActive(product.definition.type == type);
    }
}
