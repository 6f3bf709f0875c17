// Stand-in for the Unity engine's MonoBehaviour: coroutines, Invoke timers and print. The life
// cycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy ...) are found
// by reflection and called by the frame loop (Engine).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_enabledNow;
		internal bool m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal readonly List<InvokeTimer> m_invokes = new List<InvokeTimer>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			// A null routine gives null here, unlike Unity, which throws a NullReferenceException.
			if (routine == null)
			{
				return null;
			}
			if (m_go is null || !m_go.activeInHierarchy || m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			m_coroutines.Add(co);
			Engine.StartCoroutine(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return StartCoroutine(m.Invoke(this, args) as IEnumerator, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_coroutines.ToArray())
			{
				if (co.m_root == routine)
				{
					co.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines.ToArray())
			{
				co.Stop();
			}
		}

		/// <summary>Calls the named method after <paramref name="time"/> seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			m_invokes.Add(new InvokeTimer(methodName, Time.time + time, -1f));
		}

		public void CancelInvoke()
		{
			m_invokes.Clear();
		}
	}

	internal sealed class InvokeTimer
	{
		public readonly string m_method;
		public float m_due;
		public readonly float m_repeat;

		public InvokeTimer(string method, float due, float repeat)
		{
			m_method = method;
			m_due = due;
			m_repeat = repeat;
		}
	}
}
