/*
 * Swaps the material on a set of Images between a world material and a UI material, following the
 * Show and Hide events of the Collectible in its children. Show switches to the UI material and
 * Hide switches back to the world one. Enabling subscribes and resets to the world material;
 * disabling unsubscribes.
 */
using System.Collections.Generic;
using Collectibles;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component that changes metarial for particle systems inside of collectible
/// </summary>
public class CollectibleMaterialSwitcher : MonoBehaviour
{
    [SerializeField] private Material worldMaterial, uiMaterial;
    [SerializeField] private List<Image> images;

    private void OnEnable()
    {
        Collectible collectible = GetComponentInChildren<Collectible>();
        collectible.OnShow.AddListener(OnShow);
        collectible.OnHide.AddListener(OnHide);
        SetWorldMaterial();
    }

    private void OnDisable()
    {
        Collectible collectible = GetComponentInChildren<Collectible>();
        collectible.OnShow.RemoveListener(OnShow);
        collectible.OnHide.RemoveListener(OnHide);
    }

    private void OnShow()
    {
        SetMaterialForAll(uiMaterial);
    }

    private void OnHide()
    {
        SetWorldMaterial();
    }

    private void SetWorldMaterial()
    {
        SetMaterialForAll(worldMaterial);
    }

    private void SetMaterialForAll(Material material)
    {
        for (int i = 0; i < images.Count; i++)
        {
            Image image = images[i];
            // Destroyed or unassigned entries in the list are skipped.
            if (image)
            {
                image.material = material;
            }
        }
    }
}
