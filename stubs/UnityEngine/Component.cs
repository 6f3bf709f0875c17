// Stand-in for the Unity engine's Component and Behaviour: the link to the owning GameObject
// and the lookups that forward to it.
using System;
using System.Collections.Generic;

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

		public string tag
		{
			get { return m_go.tag; }
			set { m_go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_go.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_go.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return m_go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_go.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return m_go.GetComponents(type);
		}

		public void GetComponents<T>(List<T> results)
		{
			m_go.GetComponents(results);
		}

		public T GetComponentInChildren<T>()
		{
			return m_go.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return m_go.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_go.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			m_go.GetComponentsInChildren(includeInactive, results);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return m_go.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_go.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return m_go.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_go.SendMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			m_go.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			m_go.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			m_go.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_go.BroadcastMessage(methodName, options);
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
