using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefabs by their Resources path, each loaded once.
/// </summary>
public class PrefabLoader
{
	private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	public GameObject GetPrefab(string path)
	{
		GameObject prefab;
		if (false == _prefabs.TryGetValue(path, out prefab) || null == prefab)
		{
			prefab = Resources.Load<GameObject>(path);
			_prefabs[path] = prefab;
		}
		return prefab;
	}
}
