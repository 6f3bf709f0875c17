// Stands in for Steam's side of a micro-transaction: the Web API calls the game's server makes
// (opening an order, settling it) and the overlay in which the user authorizes the order. No
// Steam wallet exists here, so the user authorizes nothing: an opened order is answered unpaid
// (MicroTxnAuthorizationResponse_t with m_bAuthorized 0) and can't be settled. Only a test's own
// call to AuthorizeNextOrder makes the next order paid.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamMicroTxn
	{
		public enum OrderStatus
		{
			/// <summary>The user did not authorize it: unpaid.</summary>
			Denied,
			/// <summary>The user authorized it; the game's server has not settled it yet.</summary>
			Approved,
			/// <summary>Settled: paid.</summary>
			Succeeded,
		}

		/// <summary>One order a game server opened.</summary>
		public sealed class Order
		{
			public ulong OrderId;
			public uint AppId;
			public ulong SteamId;
			public string ItemId;
			public OrderStatus Status;
		}

		private static readonly List<Order> s_orders = new List<Order>();
		private static bool s_authorizeNext;

		/// <summary>Every order opened, oldest first (copies).</summary>
		public static List<Order> Orders
		{
			get
			{
				lock (s_orders)
				{
					return s_orders.ConvertAll(o => new Order { OrderId = o.OrderId, AppId = o.AppId, SteamId = o.SteamId, ItemId = o.ItemId, Status = o.Status });
				}
			}
		}

		/// <summary>For a test only: the user authorizes (pays) the next order opened.</summary>
		public static void AuthorizeNextOrder()
		{
			lock (s_orders)
			{
				s_authorizeNext = true;
			}
		}

		/// <summary>
		/// The server opens an order for the user; the overlay asks the user, whose answer reaches
		/// the game through SteamAPI.RunCallbacks.
		/// </summary>
		public static void InitTxn(ulong orderId, uint appId, ulong steamId, string itemId)
		{
			Order order = new Order { OrderId = orderId, AppId = appId, SteamId = steamId, ItemId = itemId };
			lock (s_orders)
			{
				order.Status = s_authorizeNext ? OrderStatus.Approved : OrderStatus.Denied;
				s_authorizeNext = false;
				s_orders.Add(order);
			}
			MicroTxnAuthorizationResponse_t answer = new MicroTxnAuthorizationResponse_t();
			answer.m_unAppID = appId;
			answer.m_ulOrderID = orderId;
			answer.m_bAuthorized = (byte)(order.Status == OrderStatus.Approved ? 1 : 0);
			string log = "[Steam] order " + orderId + " (" + itemId + "): " + (answer.m_bAuthorized != 0 ? "authorized" : "not authorized, unpaid");
			// Logged where the answer is handed to the game (its frame), not on the server's thread.
			SteamAPI.Post(() =>
			{
				UnityEngine.Debug.Log(log);
				Callback<MicroTxnAuthorizationResponse_t>.Dispatch(answer);
			});
		}

		/// <summary>The server settles an order: true only for one the user authorized and not settled before.</summary>
		public static bool FinalizeTxn(ulong orderId, uint appId)
		{
			lock (s_orders)
			{
				Order order = s_orders.Find(o => o.OrderId == orderId && o.AppId == appId);
				if (order == null || order.Status != OrderStatus.Approved)
				{
					return false;
				}
				order.Status = OrderStatus.Succeeded;
				return true;
			}
		}
	}
}
