/*
 * Serializable armor feature pairing a TYPE with the Power inherited from Feature.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[System.Serializable]
public class ArmorFeature : Feature, IEquatable<ArmorFeature>
{
	public enum TYPE
	{
		Chemical,
		Heat,
		Psycho,
		Radiation,
		Slowdown,
		SlotsCount,
		FeaturesCount
	}

	[JsonProperty]
	public TYPE Type { get; private set; }

	public ArmorFeature()
	{
	}

	public ArmorFeature(TYPE type, int power)
	{
		this.Type = type;
		this.Power = power;
	}

	/// <summary>
	/// Hashing and equality use only Type, not Power, so features that differ only in Power are
	/// equal and collide as set entries or dictionary keys.
	/// </summary>
	public override int GetHashCode()
	{
		return Type.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ArmorFeature))
		{
			return false;
		}
		return Equals((ArmorFeature)obj);
	}

	public bool Equals(ArmorFeature other)
	{
		if (other == null)
		{
			return false;
		}
		if (this == other)
		{
			return true;
		}
		return Type == other.Type;
	}
}
