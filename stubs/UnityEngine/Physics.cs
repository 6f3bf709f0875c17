// Stand-in for the Unity engine's physics queries, colliders and layers. Nothing is drawn or
// simulated, so no geometry says what a ray meets: what lies under the pointer is the object the
// user's input put it over (PointerOver), and any ray hits the enabled colliders of that object
// and its active children; with nothing under the pointer a ray hits nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get; set; }

		public Vector3 direction
		{
			get { return m_direction; }
			set { m_direction = value.normalized; }
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	/// <summary>Ray queries: a ray hits the colliders of the object under the pointer.</summary>
	public static class Physics
	{
		static GameObject s_pointerObject;

		/// <summary>Puts the pointer over an object (null: over nothing), as the user's input says.</summary>
		public static void PointerOver(GameObject go)
		{
			s_pointerObject = go;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		/// <summary>The hits: the colliders of the object under the pointer, then its children's.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			if (s_pointerObject == null || !s_pointerObject.activeInHierarchy)
			{
				return new RaycastHit[0];
			}
			return s_pointerObject.GetComponentsInChildren<Collider>(false).Where(c => c.enabled)
				.Select(c => new RaycastHit { collider = c, point = c.transform.position, distance = Vector3.Distance(origin, c.transform.position) })
				.Where(h => h.distance <= maxDistance).ToArray();
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	/// <summary>Layer names beyond the engine's built-in ones get the free layers (8..31) in the order first asked.</summary>
	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string>(new string[32]);

		static LayerMask()
		{
			s_names[0] = "Default";
			s_names[1] = "TransparentFX";
			s_names[2] = "Ignore Raycast";
			s_names[4] = "Water";
			s_names[5] = "UI";
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int i = s_names.IndexOf(layerName);
			if (i >= 0)
			{
				return i;
			}
			for (i = 8; i < 32; i++)
			{
				if (s_names[i] == null)
				{
					s_names[i] = layerName;
					return i;
				}
			}
			return -1;
		}

		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_names[layer] ?? "" : "";
	}
}
