/*
 * Runs as a post-processing pass on every rendered frame. Before each copy, the shader receives
 * the size of one source pixel in texture coordinates, and then the frame is copied through the
 * assigned material.
 */
using UnityEngine;

public class Antialiasing : MonoBehaviour
{
    private int HorizontalPixelShiftHash;

    private int VerticalPixelShiftHash;

    [SerializeField]
    private Material antialiasingMaterial;

    private void Awake()
    {
        HorizontalPixelShiftHash = Shader.PropertyToID("_HorizontalPixelSize");
        VerticalPixelShiftHash = Shader.PropertyToID("_VerticalPixelSize");
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // One pixel in UV units: a source 1920 pixels wide gives 1/1920, about 0.00052.
        antialiasingMaterial.SetFloat(HorizontalPixelShiftHash, 1f / source.width);
        antialiasingMaterial.SetFloat(VerticalPixelShiftHash, 1f / source.height);
        Graphics.Blit(source, destination, antialiasingMaterial);
    }
}
