// The frame loop that the Unity engine runs and the start drives here: life cycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutine
// steps, Invoke timers, scene loads and Destroy at the end of a frame. One Step() is one frame of
// a fixed 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int s_endOfFramePass;
		static List<MonoBehaviour> s_deferred;

		/// <summary>The length of one frame in seconds (unscaled).</summary>
		public static float FrameTime = 1f / 60f;

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			WWW.WaitPending();
			SceneManagement.SceneManager.ProcessPending();
			RunStarts();
			// Unlike Unity's player loop, no FixedUpdate or OnGUI pass runs in a frame here: only
			// Start, Update, coroutines, Invoke timers and LateUpdate.
			CallAll("Update");
			RunCoroutines(null);
			RunInvokes();
			CallAll("LateUpdate");
			s_endOfFramePass++;
			RunCoroutines(typeof(WaitForEndOfFrame));
			RunDestroys();
			s_objects.RemoveAll(o => o.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>Runs frames until <paramref name="condition"/> holds (checked before each frame); returns whether it did.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Step();
			}
			return condition();
		}

		/// <summary>When the object came into view, on the instance ids' count: the last that it or a parent was made or shown.</summary>
		public static int ShownAt(GameObject go)
		{
			int at = 0;
			for (Transform t = go.m_transform; !(t is null); t = t.m_parent)
			{
				at = Math.Max(at, Math.Max(t.m_go.GetInstanceID(), t.m_go.m_shownAt));
			}
			return at;
		}

		/// <summary>Destroys every object and clears time, input and scenes (for a fresh start in one process).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_transform.m_parent is null)
				{
					DestroyNow(go);
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_pendingStart.Clear();
			s_coroutines.Clear();
			s_pendingDestroy.Clear();
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			Application.Reset();
			Resources.ClearCache();
		}

		internal static void Register(GameObject go)
		{
			go.m_scene = SceneManagement.SceneManager.GetActiveScene();
			s_objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return s_objects.Where(o => !o.m_destroyed).ToArray();
		}

		internal static List<Object> FindLive(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found;
		}

		/// <summary>Finds an instance method by name, private ones of base classes too, preferring the given parameter count.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount = 0)
		{
			var key = (type, name, paramCount);
			if (s_methods.TryGetValue(key, out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
				found = ms.FirstOrDefault(m => m.GetParameters().Length == paramCount) ?? ms.FirstOrDefault();
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message; an exception is logged as the engine does, not thrown on.</summary>
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				if (args == null && m.GetParameters().Length == 1)
				{
					ParameterInfo p = m.GetParameters()[0];
					args = new object[] { p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null };
				}
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static object Message(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null)
			{
				return null;
			}
			return Call(mb, m, m.GetParameters().Length == 0 ? null : args);
		}

		/// <summary>Sends a message to every active behaviour (OnApplicationQuit, OnApplicationPause ...).</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.m_enabledNow)
				{
					Message(mb, message, args);
				}
			}
		}

		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && !c.m_go.m_isAsset)
			{
				RegisterBehaviour(mb);
				Sync(mb);
			}
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
			s_pendingStart.Add(mb);
		}

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its activity.</summary>
		internal static void Sync(MonoBehaviour mb)
		{
			GameObject go = mb.m_go;
			if (mb.m_destroyed || go is null || go.m_isAsset)
			{
				return;
			}
			if (s_deferred != null)
			{
				if (!s_deferred.Contains(mb))
				{
					s_deferred.Add(mb);
				}
				return;
			}
			bool active = go.activeInHierarchy;
			if (active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				Message(mb, "Awake");
				if (mb.m_destroyed)
				{
					return;
				}
				active = go.activeInHierarchy;
			}
			bool enable = active && mb.enabled;
			if (enable && !mb.m_enabledNow)
			{
				mb.m_enabledNow = true;
				Message(mb, "OnEnable");
			}
			else if (!enable && mb.m_enabledNow)
			{
				mb.m_enabledNow = false;
				Message(mb, "OnDisable");
			}
			if (!active)
			{
				mb.StopAllCoroutines();
			}
		}

		/// <summary>
		/// Builds objects as a scene load does: Awake/OnEnable of the behaviours added or activated in
		/// <paramref name="build"/> run after it, so the builder can set their fields first.
		/// </summary>
		public static void Build(Action build)
		{
			if (s_deferred != null)
			{
				build();
				return;
			}
			s_deferred = new List<MonoBehaviour>();
			try
			{
				build();
			}
			finally
			{
				List<MonoBehaviour> list = s_deferred;
				s_deferred = null;
				foreach (MonoBehaviour mb in list)
				{
					Sync(mb);
				}
			}
		}

		/// <summary>A new scene object whose added components get blank placeholders in their serialized fields (as a loaded prefab's do).</summary>
		public static GameObject NewPlaceholder(string name)
		{
			return new GameObject(name) { m_placeholderDepth = 0 };
		}

		internal static void SyncTree(GameObject root)
		{
			if (root.m_isAsset)
			{
				return;
			}
			foreach (Transform t in root.m_transform.SelfAndDescendants())
			{
				foreach (Component c in t.m_go.m_components.ToArray())
				{
					if (c is MonoBehaviour mb)
					{
						Sync(mb);
					}
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100 && s_pendingStart.Count > 0; pass++)
			{
				MonoBehaviour[] ready = s_pendingStart.Where(b => b.m_destroyed || b.m_enabledNow).ToArray();
				if (ready.Length == 0)
				{
					return;
				}
				foreach (MonoBehaviour mb in ready)
				{
					s_pendingStart.Remove(mb);
					if (mb.m_destroyed || mb.m_started)
					{
						continue;
					}
					mb.m_started = true;
					if (Message(mb, "Start") is IEnumerator routine)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.m_enabledNow && mb.m_started)
				{
					MethodInfo m = FindMethod(mb.GetType(), message);
					if (m != null)
					{
						Call(mb, m, null);
					}
				}
			}
		}

		internal static void StartCoroutine(Coroutine co)
		{
			s_coroutines.Add(co);
			Advance(co);
		}

		/// <summary>Resumes the coroutines whose wait is over; <paramref name="phase"/> picks the end-of-frame waits.</summary>
		static void RunCoroutines(Type phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
				{
					continue;
				}
				if (co.m_owner.m_destroyed || !co.m_owner.m_go.activeInHierarchy)
				{
					co.Stop();
					continue;
				}
				object w = co.m_wait;
				bool ready;
				if (phase != null)
				{
					ready = phase.IsInstanceOfType(w) && (phase != typeof(WaitForEndOfFrame) || co.m_yieldFrame < s_endOfFramePass);
				}
				else if (w is WaitForEndOfFrame)
				{
					ready = false;
				}
				else if (w is Coroutine inner)
				{
					ready = inner.m_done;
				}
				else if (w is AsyncOperation op)
				{
					ready = op.isDone && co.m_yieldFrame < Time.frameCount;
				}
				else if (w is WaitForSeconds)
				{
					ready = co.m_yieldFrame < Time.frameCount && Time.time >= co.m_resumeTime;
				}
				else
				{
					ready = co.m_yieldFrame < Time.frameCount;
				}
				if (ready)
				{
					Advance(co);
				}
			}
		}

		/// <summary>Runs a coroutine to its next wait. Yielded enumerators (and CustomYieldInstructions) run nested.</summary>
		static void Advance(Coroutine co)
		{
			int nested = 0;
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					return;
				}
				if (co.m_done)
				{
					return;
				}
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0)
					{
						co.Stop();
						// Coroutines that wait for this one go on in the same frame.
						foreach (Coroutine waiting in s_coroutines.ToArray())
						{
							if (!waiting.m_done && waiting.m_wait == co)
							{
								Advance(waiting);
							}
						}
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner && nested++ < 10000)
				{
					co.m_stack.Push(inner);
					continue;
				}
				if (y is Coroutine waited && waited.m_done)
				{
					continue;
				}
				co.m_wait = y;
				co.m_yieldFrame = y is WaitForEndOfFrame ? s_endOfFramePass : Time.frameCount;
				if (y is WaitForSeconds ws)
				{
					co.m_resumeTime = Time.time + ws.m_Seconds;
				}
				return;
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || mb.m_invokes.Count == 0)
				{
					continue;
				}
				foreach (InvokeTimer inv in mb.m_invokes.ToArray())
				{
					if (Time.time < inv.m_due || !mb.m_invokes.Contains(inv))
					{
						continue;
					}
					if (inv.m_repeat > 0f)
					{
						inv.m_due += inv.m_repeat;
					}
					else
					{
						mb.m_invokes.Remove(inv);
					}
					MethodInfo m = FindMethod(mb.GetType(), inv.m_method);
					if (m == null)
					{
						Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.m_method + " couldn't be called.");
					}
					else
					{
						Call(mb, m, null);
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			obj.m_destroyPending = true;
			s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void RunDestroys()
		{
			foreach (var kv in s_pendingDestroy.ToArray())
			{
				if (kv.Value <= Time.time)
				{
					s_pendingDestroy.Remove(kv);
					DestroyNow(kv.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.m_destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<Transform> tree = go.m_transform.SelfAndDescendants().ToList();
				foreach (Transform t in tree)
				{
					foreach (Component c in t.m_go.m_components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.m_enabledNow)
						{
							mb.m_enabledNow = false;
							Message(mb, "OnDisable");
						}
					}
				}
				foreach (Transform t in tree)
				{
					foreach (Component c in t.m_go.m_components.ToArray())
					{
						DestroyComponent(c);
					}
					t.m_go.m_destroyed = true;
				}
				go.m_transform.m_parent?.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb && mb.m_enabledNow)
				{
					mb.m_enabledNow = false;
					Message(mb, "OnDisable");
				}
				DestroyComponent(comp);
				comp.m_go?.m_components.Remove(comp);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
			{
				return;
			}
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_awoken)
				{
					Message(mb, "OnDestroy");
				}
			}
			c.m_destroyed = true;
		}
	}
}
