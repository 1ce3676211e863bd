/*
 * Serializable data holders: a component listing name/value properties plus a Replace or Append
 * mode for whatever reads it, where each property carries a coloring flag and a positive flag that
 * defaults to true.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomPropertiesList : MonoBehaviour
{
	[SerializeField] private List<Property> properties = new List<Property>();
	[SerializeField] private ListType type;

	public List<Property> Properties { get => properties; }
	public ListType Type { get => type; }

	public enum ListType
	{
		Replace,
		Append
	}
}

[System.Serializable]
public class Property
{
	[SerializeField] private bool useColoring;
	[SerializeField] private string propertyName;
	[SerializeField] private string value;
	[SerializeField] private bool isPositive = true;

	public bool IsPositive { get => isPositive; }
	public bool UseColoring { get => useColoring; }
	public string PropertyName { get => propertyName; }
	public string Value { get => value; }
}
