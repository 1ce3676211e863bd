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
		string text = "_Splat";
		for (int i = 0; i < textures.Length; i++)
		{
			string property = text + i;
			textures[i] = sharedMaterial.GetTexture(property) as Texture2D;
		}
	}

	public Texture GetTextureAtPosition(RaycastHit pos)
	{
		Vector2 textureCoord = pos.textureCoord;
		// The hit UV is mapped to control-map pixels. The four channels give the weight of each
		// splat layer at that point.
		Color pixel = controlTexture.GetPixel((int)(textureCoord.x * (float)controlTexture.width), (int)(textureCoord.y * (float)controlTexture.height));
		int num = 0;
		float num2 = float.MinValue;
		// Pick the channel (r, g, b, a) with the highest weight. On a tie, the lower index wins.
		for (int i = 0; i < 4; i++)
		{
			float num3 = pixel[i];
			if (num3 > num2)
			{
				num = i;
				num2 = num3;
			}
		}
		return textures[num];
	}
}
