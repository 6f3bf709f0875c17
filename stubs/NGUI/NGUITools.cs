// Stand-in for NGUI's NGUITools: helpers to add children and components.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// An instance of the prefab under the parent, keeping the prefab's name, at the parent's
	/// origin with no rotation and unit scale, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			go.name = prefab.name;
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The component of type T on the object, added if missing.</summary>
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		return comp;
	}

	/// <summary>The first component of type T already on the object; unlike GetComponent, never adds one to a placeholder.</summary>
	internal static T Existing<T>(GameObject go) where T : class
	{
		T[] found = go.GetComponents<T>();
		return found.Length > 0 ? found[0] : null;
	}

	/// <summary>Detaches every child and destroys it (at the end of the frame).</summary>
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}
}
