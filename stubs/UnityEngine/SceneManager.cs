// Stand-in for the Unity engine's UnityEngine.SceneManagement. A scene is built in code: the start
// registers a builder per scene name (RegisterScene); a load runs it at the start of the next frame.
// A single-mode load first destroys every object not marked DontDestroyOnLoad. As in the engine,
// the scene's behaviours get Awake/OnEnable after the whole scene is built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal int m_handle;
		internal string m_name;

		public string name => m_name;

		internal GameObject[] GetRootGameObjects()
		{
			int h = m_handle;
			return Engine.LiveObjects().Where(o => o.m_transform.m_parent is null && o.m_scene.m_handle == h).ToArray();
		}
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> s_builders = new List<KeyValuePair<string, Action>>();
		static readonly List<Scene> s_loaded = new List<Scene>();
		static readonly List<Pending> s_pending = new List<Pending>();
		static Scene s_active;
		static int s_nextHandle;

		sealed class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
		}

		/// <summary>Registers the code that builds a scene (its objects) when the scene is loaded.</summary>
		public static void RegisterScene(string name, Action build)
		{
			s_builders.RemoveAll(kv => kv.Key == name);
			s_builders.Add(new KeyValuePair<string, Action>(name, build));
		}

		static int BuildIndex(string name) => s_builders.FindIndex(kv => kv.Key == name);

		static bool IsLoaded(Scene s) => s_loaded.Any(l => l.m_handle == s.m_handle);

		/// <summary>The scene new objects go to; before any load, a first scene named "Main".</summary>
		public static Scene GetActiveScene()
		{
			if (s_active.m_handle == 0)
			{
				s_active = new Scene { m_handle = ++s_nextHandle, m_name = "Main" };
				s_loaded.Add(s_active);
			}
			return s_active;
		}

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

		/// <summary>Queues a load; the scene is built at the start of the next frame, and then the operation is done.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (BuildIndex(sceneName) < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_pending.Add(new Pending { name = sceneName, mode = mode, op = op });
			return op;
		}

		static void Unload(Scene s)
		{
			foreach (GameObject go in s.GetRootGameObjects())
			{
				if (!go.m_dontDestroyOnLoad)
				{
					Engine.DestroyNow(go);
				}
			}
			s_loaded.RemoveAll(l => l.m_handle == s.m_handle);
		}

		internal static void ProcessPending()
		{
			while (s_pending.Count > 0)
			{
				Pending p = s_pending[0];
				s_pending.RemoveAt(0);
				if (p.mode == LoadSceneMode.Single)
				{
					// What a tap between frames destroyed went at the end of its frame, before this load.
					Engine.RunDestroys();
					foreach (Scene old in s_loaded.ToArray())
					{
						Unload(old);
					}
				}
				Scene scene = new Scene { m_handle = ++s_nextHandle, m_name = p.name };
				s_loaded.Add(scene);
				// Objects the builder makes belong to the new scene; an additive load keeps the active scene after.
				Scene previous = s_active;
				s_active = scene;
				try
				{
					Engine.Build(s_builders[BuildIndex(p.name)].Value);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (p.mode == LoadSceneMode.Additive && previous.m_handle != 0 && IsLoaded(previous))
				{
					s_active = previous;
				}
				Debug.Log("Scene loaded: " + p.name + " (" + p.mode + ")");
				p.op.Complete();
			}
		}

		internal static void Reset()
		{
			s_loaded.Clear();
			s_pending.Clear();
			s_active = default(Scene);
		}
	}
}
