// Stand-in for the Unity engine's Component and Behaviour: the link to the owning GameObject
// and the lookups that forward to it.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject
		{
			get { return m_go; }
		}

		public Transform transform
		{
			get { return m_go?.m_transform; }
		}

		public override string name
		{
			get { return m_go is null ? base.name : m_go.name; }
			set
			{
				if (m_go is null)
				{
					base.name = value;
				}
				else
				{
					m_go.name = value;
				}
			}
		}

		public bool CompareTag(string tag)
		{
			return m_go.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_go.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_go.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			m_go.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				if (this is MonoBehaviour mb && !(m_go is null))
				{
					Engine.Sync(mb);
				}
			}
		}

		internal void CopyEnabled(Behaviour source)
		{
			m_enabled = source.m_enabled;
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && !(m_go is null) && m_go.activeInHierarchy; }
		}
	}
}
