/*
 * Picks which of four splat textures dominates at a raycast hit. Awake caches the shared
 * material's _Control map and its _Splat0 to _Splat3 textures, then GetTextureAtPosition samples
 * the control map at the hit's UV and returns the texture whose channel weight is largest.
 */
using UnityEngine;

public class FootstepTextureProvider : MonoBehaviour
{
	private MeshRenderer meshRenderer;

	private Material sharedMaterial;

	private Texture2D[] textures = new Texture2D[4];

	private Texture2D controlTexture;

	private void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
		sharedMaterial = meshRenderer.sharedMaterial;
		controlTexture = sharedMaterial.GetTexture("_Control") as Texture2D;
		string splatPrefix = "_Splat";
		for (int i = 0; i < textures.Length; i++)
		{
			string property = splatPrefix + i;
			textures[i] = sharedMaterial.GetTexture(property) as Texture2D;
		}
	}

	public Texture GetTextureAtPosition(RaycastHit pos)
	{
		Vector2 textureCoord = pos.textureCoord;
		Color pixel = controlTexture.GetPixel((int)(textureCoord.x * (float)controlTexture.width), (int)(textureCoord.y * (float)controlTexture.height));
		int strongestChannel = 0;
		// Ties keep the lower channel, so an all-zero pixel returns _Splat0.
		float strongestWeight = float.MinValue;
		for (int i = 0; i < 4; i++)
		{
			float weight = pixel[i];
			if (weight > strongestWeight)
			{
				strongestChannel = i;
				strongestWeight = weight;
			}
		}
		return textures[strongestChannel];
	}
}
