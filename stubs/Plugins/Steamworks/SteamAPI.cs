// Stands in for Steamworks.NET's SteamAPI: the pump that hands Steam's answers to registered
// callbacks. No Steam client runs here: the only answers are those of SteamMicroTxn, which
// answers every micro-transaction unpaid unless a test's own call authorizes it.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		private static readonly Queue<Action> s_pending = new Queue<Action>();

		/// <summary>Hands every answer posted so far to the callbacks registered for its type.</summary>
		public static void RunCallbacks()
		{
			int count;
			lock (s_pending)
			{
				count = s_pending.Count;
			}
			for (int i = 0; i < count; i++)
			{
				Action dispatch;
				lock (s_pending)
				{
					dispatch = s_pending.Dequeue();
				}
				dispatch();
			}
		}

		/// <summary>Queues the delivery of an answer from "Steam"; the next RunCallbacks runs it.</summary>
		internal static void Post(Action dispatch)
		{
			lock (s_pending)
			{
				s_pending.Enqueue(dispatch);
			}
		}
	}

	/// <summary>A registration for one kind of Steam answer.</summary>
	public sealed class Callback<T> : IDisposable where T : struct
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> s_registered = new List<Callback<T>>();
		private readonly DispatchDelegate _func;

		private Callback(DispatchDelegate func)
		{
			_func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			var callback = new Callback<T>(func);
			lock (s_registered)
			{
				s_registered.Add(callback);
			}
			return callback;
		}

		public void Unregister()
		{
			lock (s_registered)
			{
				s_registered.Remove(this);
			}
		}

		public void Dispose()
		{
			Unregister();
		}

		internal static void Dispatch(T data)
		{
			Callback<T>[] targets;
			lock (s_registered)
			{
				targets = s_registered.ToArray();
			}
			foreach (var callback in targets)
			{
				callback._func(data);
			}
		}
	}

	/// <summary>Steam's answer to a micro-transaction the game's server started: whether the user authorized it.</summary>
	public struct MicroTxnAuthorizationResponse_t
	{
		public uint m_unAppID;
		public ulong m_ulOrderID;
		/// <summary>1 when authorized, 0 when declined.</summary>
		public byte m_bAuthorized;
	}
}
