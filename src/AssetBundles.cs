using System;
using System.IO;
using UnityEngine;

public class AssetBundles
{
	public static AssetBundle abMenuPrefabs;

	// The prefabs stay under one inactive object, out of the scene; what is made from them is not.
	static GameObject prefabs;

	// Loads what Resources/ ships: a text as a TextAsset (null if missing), an image as a blank Texture2D.
	// A prefab is not shipped and loads as a placeholder object.
	public static UnityEngine.Object LoadResource(string path, AssetBundle bundle, Type type = null)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
		if (path.EndsWith(".txt") || type == typeof(TextAsset))
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
		if (path.EndsWith(".png") || type == typeof(Texture2D))
			return new Texture2D(0, 0);
		if (prefabs == null)
		{
			prefabs = new GameObject("AssetBundles");
			prefabs.SetActive(false);
		}
		GameObject prefab = GameObject.CreatePlaceholder(Path.GetFileNameWithoutExtension(path));
		prefab.transform.parent = prefabs.transform;
		return prefab;
	}
}
