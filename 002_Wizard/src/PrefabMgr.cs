using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the prefabs the game loads by resource path and makes their copies.
/// </summary>
public class PrefabMgr
{
	private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	public void Load(string path)
	{
		if (!_prefabs.ContainsKey(path))
		{
			_prefabs[path] = Resources.Load<GameObject>(path);
		}
	}

	/// <summary>Loads a prefab over frames. Run it as a coroutine.</summary>
	public IEnumerator LoadAync(string path)
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>(path);
		while (!request.isDone)
		{
			yield return null;
		}
		_prefabs[path] = request.asset as GameObject;
	}

	public void UnLoad(string path)
	{
		_prefabs.Remove(path);
	}

	/// <summary>A loaded prefab, loading it first when needed.</summary>
	public GameObject Get(string path)
	{
		Load(path);
		return _prefabs[path];
	}

	/// <summary>A new copy of a loaded prefab.</summary>
	public Object CreateIns(string path)
	{
		return Object.Instantiate(Get(path));
	}

	/// <summary>A copy of an object under a parent, keeping its local placement.</summary>
	public GameObject CloneObjectToParent(GameObject original, GameObject parent)
	{
		GameObject clone = (GameObject)Object.Instantiate(original);
		clone.transform.parent = parent.transform;
		clone.transform.localPosition = original.transform.localPosition;
		clone.transform.localRotation = original.transform.localRotation;
		clone.transform.localScale = original.transform.localScale;
		return clone;
	}
}
