/*
 * Abstract serializable base giving every feature a settable integer Power.
 */
using UnityEngine;

[System.Serializable]
public abstract class Feature
{
	public int Power { get; set; }

	protected Feature()
	{
	}
}
