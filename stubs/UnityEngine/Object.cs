// Stand-in for the Unity engine's UnityEngine.Object: names, liveness (== null after Destroy),
// Instantiate (deep clone of a GameObject hierarchy), Destroy at the end of the frame, finding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal static int s_nextId;

		int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
		internal bool m_destroyed;
		internal bool m_destroyPending;
		string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o is null)
			{
				return false;
			}
			return this == o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsAlive(Object o)
		{
			return !(o is null) && !o.m_destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aa = IsAlive(a);
			bool ba = IsAlive(b);
			if (!aa || !ba)
			{
				// A destroyed object equals null.
				return !aa && !ba;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>Copies a plain asset (texture, material ...); GameObjects and components override the copy.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = System.Threading.Interlocked.Increment(ref s_nextId);
			copy.m_destroyPending = false;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// Always marks the root of the object's tree, whereas Unity applies DontDestroyOnLoad only
		/// to a root GameObject or a component on one and just logs a warning for a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component c)
			{
				go = c.gameObject;
			}
			if (!(go is null))
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindLive(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				arr.SetValue(found[i], i);
			}
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.FindLive(typeof(T)).Cast<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.FindLive(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}
}
