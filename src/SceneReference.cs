/*
 * Holds a scene asset path that both Unity and Newtonsoft.Json serialize, and derives the bare
 * scene name from it.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class SceneReference
{
	[JsonProperty]
	[SerializeField]
	private string scenePath;

	public SceneReference()
	{ }

	public SceneReference(string path)
	{
		scenePath = path;
	}

	[JsonIgnore]
	public bool IsEmpty { get { return string.IsNullOrEmpty(scenePath); } }
	public string ScenePath { get { return scenePath; } }

	[JsonIgnore]
	public string SceneName
	{
		get
		{
			// Example: "Assets/Scenes/Map.unity" gives start 14 and length 3, so the result is
			// "Map".
			var start = scenePath.LastIndexOf('/') + 1;
			var length = scenePath.LastIndexOf('.') - start;
			return scenePath.Substring(start, length);
		}
	}
}
