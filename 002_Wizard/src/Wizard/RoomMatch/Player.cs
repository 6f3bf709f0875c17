/*
 * Holds one room seat's profile, room state and 2Pick or multi-deck choices; subclasses supply
 * whether the seat is the owner and which deck it holds. Each action method first updates the
 * seat's state flags and then raises its matching event, so listeners already see the new state. A
 * seat whose ViewerId is 0 is empty.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// One seat of a room (owner or visitor): who sits there and what they did. Each action sets
	/// the seat's state and raises its event, which the room UI listens to.
	/// </summary>
	public abstract class Player
	{
		/// <summary>What the other side learns of one deck of a multi-deck rule.</summary>
		public class MultiDeckSendInfo
		{
			public int classId;
			public int charaId;
			public int sleeveId;
		}

		#region プロフィール
		public int ViewerId { get; set; }
		public string Name { get; set; }
		public int Emblem { get; set; }
		public int Degree { get; set; }
		public string Country { get; set; }
		public int Rank { get; set; }
		public int BattlePoint { get; set; }
		public int MasterPoint { get; set; }
		public bool IsOfficialUser { get; set; }
		public bool IsFriend { get; set; }
		#endregion

		#region ルーム内の状態
		/// <summary>Someone sits here (the viewer id is known).</summary>
		public bool IsValid { get { return ViewerId != 0; } }
		public bool IsReady { get; private set; }
		public bool IsSelectingDeck { get; private set; }
		public int LastEmoteId { get; set; }
		public int OwnerWins { get; set; }
		public int GuestWins { get; set; }
		public int DeckCreateNumber { get; set; }
		#endregion

		#region 2Pick・マルチデッキ
		public int[] CandiateClassIds { get; set; }
		public int SelectedClassId { get; set; }
		public List<int> SelectedCardIds { get; set; }
		public List<CandidateCard> CandidateCard { get; set; }
		public List<MultiDeckSendInfo> MultiDeckList { get; set; }
		#endregion

		#region イベント
		public Action OnReady;
		public Action OnCancelReady;
		public Action OnRoomReady;
		public Action OnStartBattle;
		public Action OnEnterRoom;
		public Action OnExitRoom;
		public Action OnSelectDeck;
		public Action OnSelectDeckOpen;
		public Action OnSelectDeckClose;
		public Action OnKickRoom;
		public Action OnCloseRoom;
		public Action OnForceCloseRoom;
		public Action<int> OnEmote;
		public Action<Dictionary<string, object>> OnNotifyWin;
		public Action<Dictionary<string, object>> OnNotifyDeckCreateNumber;
		public Action OnTwoPickDeckReset;
		public Action<DeckData> DraftDeck;
		public Action<List<object>> OnMultiDeck;
		/// <summary>A watcher gets both sides' multi-deck lineups (the owner's, then the guest's).</summary>
		public Action<List<object>, List<object>> OnMultiDeckWatch;
		public Action OnMultiDeckRematch;
		public Action OnMultiDeckRematchDecide;
		#endregion

		protected Player()
		{
			// A fresh seat has empty strings and empty lists rather than nulls, and LastEmoteId -1
			// marks that no emote has been shown yet.
			Name = string.Empty;
			Country = string.Empty;
			LastEmoteId = -1;
			SelectedCardIds = new List<int>();
			CandidateCard = new List<CandidateCard>();
			MultiDeckList = new List<MultiDeckSendInfo>();
		}

		/// <summary>オーナーか</summary>
		public abstract bool IsOwner { get; }

		/// <summary>選んだデッキ</summary>
		public abstract DeckData Deck { get; }

		public virtual void Ready()
		{
			// The flag is set before the event, so handlers read IsReady as true.
			IsReady = true;
			OnReady.Call();
		}

		public virtual void CancelReady()
		{
			IsReady = false;
			OnCancelReady.Call();
		}

		/// <summary>Both seats are ready: the room's battle begins.</summary>
		public virtual void ReadyRoom()
		{
			// Unlike Ready, this changes no flag on the seat; it only raises OnRoomReady.
			OnRoomReady.Call();
		}

		public virtual void StartBattle()
		{
			OnStartBattle.Call();
		}

		public virtual void SelectDeck(DeckData deck)
		{
			OnSelectDeck.Call();
		}

		public virtual void SelectDeckOpen()
		{
			// IsSelectingDeck stays true from here until SelectDeckClose or ExitRoom clears it.
			IsSelectingDeck = true;
			OnSelectDeckOpen.Call();
		}

		public virtual void SelectDeckClose()
		{
			IsSelectingDeck = false;
			OnSelectDeckClose.Call();
		}

		/// <summary>
		/// CreateRoom does nothing here and raises no event; any behaviour comes from overrides.
		/// </summary>
		public virtual void CreateRoom()
		{
		}

		public virtual void EnterRoom()
		{
			OnEnterRoom.Call();
		}

		public virtual void ExitRoom()
		{
			// Leaving clears both the ready and the deck-selecting flags, so a seat that enters
			// again starts idle.
			IsReady = false;
			IsSelectingDeck = false;
			OnExitRoom.Call();
		}

		public virtual void KickRoom()
		{
			// A kick clears only the ready flag; IsSelectingDeck keeps its value.
			IsReady = false;
			OnKickRoom.Call();
		}

		public virtual void CloseRoom()
		{
			OnCloseRoom.Call();
		}

		public virtual void ForceCloseRoom()
		{
			OnForceCloseRoom.Call();
		}

		public virtual void Emote(int id)
		{
			// The id is stored before the event, which receives the same id.
			LastEmoteId = id;
			OnEmote.Call(id);
		}

		/// <summary>
		/// The received dictionary is passed on unchanged; this class reads none of its keys.
		/// </summary>
		public virtual void NotifyWin(Dictionary<string, object> received)
		{
			OnNotifyWin.Call(received);
		}

		public virtual void NotifyDeckCreateNumber(Dictionary<string, object> received)
		{
			OnNotifyDeckCreateNumber.Call(received);
		}
	}
}
