// Stands in for the BestHTTP plug-in's HTTPManager and its update delegator: the one place where
// work finished on network threads is handed to the engine's main thread. The Socket.IO client
// queues its callbacks here, and a hidden object's Update runs them once per frame.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
	public static class HTTPManager
	{
		private static readonly ConcurrentQueue<Action> _mainThreadQueue = new ConcurrentQueue<Action>();
		private static HTTPUpdateDelegator _delegator;

		/// <summary>Makes sure the object whose Update runs <see cref="OnUpdate"/> exists. Call on the main thread.</summary>
		public static void Setup()
		{
			if (_delegator != null)
			{
				return;
			}
			var go = new GameObject("HTTP Update Delegator");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_delegator = go.AddComponent<HTTPUpdateDelegator>();
		}

		/// <summary>Queues an action to run on the main thread at the next <see cref="OnUpdate"/>. Safe from any thread.</summary>
		internal static void RunOnMainThread(Action action)
		{
			_mainThreadQueue.Enqueue(action);
		}

		/// <summary>
		/// Runs the actions queued so far. As the engine's WWW waits for its requests, a frame waits
		/// (half a second at most) for what a socket is owed on loopback, its connection and the acks
		/// of its messages: frames run far faster than the network, so these came frames late at random.
		/// </summary>
		public static void OnUpdate()
		{
			RunQueued();
			while (SocketIO.SocketManager.IsAnyAwaitingReply())
			{
				Thread.Sleep(1);
				RunQueued();
			}
		}

		/// <summary>Runs the actions queued so far; actions queued while it runs wait for the next call.</summary>
		private static void RunQueued()
		{
			int count = _mainThreadQueue.Count;
			for (int i = 0; i < count; i++)
			{
				Action action;
				if (!_mainThreadQueue.TryDequeue(out action))
				{
					break;
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}

	/// <summary>Pumps <see cref="HTTPManager.OnUpdate"/> from the engine's frame loop.</summary>
	public sealed class HTTPUpdateDelegator : MonoBehaviour
	{
		private void Update()
		{
			HTTPManager.OnUpdate();
		}
	}
}
