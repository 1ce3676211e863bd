/*
 * Crosshair sprite and display size set in the inspector, 30 by 30 by default, exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class CrosshairSetup
{
	[SerializeField] private Sprite sprite;
	[SerializeField] private Vector2 size = new Vector2(30, 30);
	public Sprite Sprite { get => sprite; }
	public Vector2 Size { get => size; }
}
