using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// One side of a multi-deck room (best of three or five): its decks (class, leader, sleeve) and
	/// how many battles it has won. Each won battle retires the deck that won it, so the next battle
	/// uses the next deck.
	/// </summary>
	public class RoomMultiDeckPlayerDisplay : RoomPlayerDisplayBase
	{
		/// <summary>The decks kept while the room is left for a battle, per side.</summary>
		private static readonly Dictionary<bool, List<DeckData>> _savedDecks = new Dictionary<bool, List<DeckData>>();

		[SerializeField] private UILabel[] _deckLabels;
		[SerializeField] private UIButton _deckSelectButton;
		[SerializeField] private GameObject _watchReadyLabelRoot;

		private RoomMultiDeckUI _room;
		private List<DeckData> _decks = new List<DeckData>();
		private int _winCount;

		public void Initialize(RoomMultiDeckUI room)
		{
			_room = room;
			InitializeBase(room);
			if (_deckSelectButton != null)
			{
				_deckSelectButton.onClick.Clear();
				_deckSelectButton.onClick.Add(new EventDelegate(room.OnPushChangeDeckButton));
			}
		}

		/// <summary>Every deck slot is filled.</summary>
		public bool DeckSelectEnoughBattle
		{
			get { return _decks.Count > 0 && _decks.All(d => d != null); }
		}

		/// <summary>The side has won with all its decks: the series is over.</summary>
		public bool IsAllWin
		{
			get { return _decks.Count > 0 && _winCount >= _decks.Count; }
		}

		/// <summary>The deck of the next battle.</summary>
		public DeckData BattleUseDeck
		{
			get { return GetSelectDeck(); }
		}

		public DeckData GetSelectDeck()
		{
			if (_decks.Count == 0)
			{
				return null;
			}
			return _decks[Mathf.Min(_winCount, _decks.Count - 1)];
		}

		public void OnSelectAllDeck(List<DeckData> decks)
		{
			_decks = decks.ToList();
			ShowDecks();
		}

		/// <summary>The other side's decks, as it told them.</summary>
		public void OnDeckReceive(List<DeckData> decks)
		{
			OnSelectAllDeck(decks);
		}

		/// <summary>The chosen decks are final for the series.</summary>
		public void OnDeckListDecide()
		{
			SetDeckButtonOpenDeckSelectUIEnable(false);
		}

		public void SetDeckButtonOpenDeckSelectUIEnable(bool enable)
		{
			if (_deckSelectButton != null)
			{
				_deckSelectButton.isEnabled = enable;
			}
		}

		public void SaveDeckList()
		{
			_savedDecks[IsEnemy] = _decks.ToList();
		}

		/// <summary>Back in the room after a battle: the decks and the side's wins come back.</summary>
		public void RestoreDeckList(int deckCount, RoomMultiDeckUI room)
		{
			List<DeckData> saved;
			_decks = _savedDecks.TryGetValue(IsEnemy, out saved) ? saved.ToList() : new List<DeckData>();
			while (_decks.Count < deckCount)
			{
				_decks.Add(null);
			}
			_winCount = PlayerPrefsWrapper.GetValue(IsEnemy ? PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY : PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE);
			ShowDecks();
		}

		/// <summary>A new series: the decks stay, the wins start over.</summary>
		public void ResetForRematch()
		{
			_winCount = 0;
			SetDeckButtonOpenDeckSelectUIEnable(true);
			ShowDecks();
		}

		/// <summary>The other side's slots start empty.</summary>
		public void ResetEnemy(List<DeckData> emptyDecks)
		{
			_decks = emptyDecks.ToList();
			_winCount = 0;
			ShowDecks();
		}

		public void OnLeaveOpponentForPlayer()
		{
			_winCount = 0;
			SetDeckButtonOpenDeckSelectUIEnable(true);
			ShowDecks();
		}

		public void OnLeaveOpponentForEnemy()
		{
			_decks = _decks.Select(d => (DeckData)null).ToList();
			_winCount = 0;
			SetExistEnemy(false);
			ShowDecks();
		}

		/// <summary>A watcher sees the ready state of both sides.</summary>
		public void SetReadyLabelEnableForWatch()
		{
			if (_watchReadyLabelRoot != null)
			{
				_watchReadyLabelRoot.SetActive(true);
			}
		}

		private void ShowDecks()
		{
			if (_deckLabels == null)
			{
				return;
			}
			for (int i = 0; i < _deckLabels.Length; i++)
			{
				DeckData deck = i < _decks.Count ? _decks[i] : null;
				_deckLabels[i].text = deck == null ? string.Empty : (i < _winCount ? "WIN " : string.Empty) + GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(deck.GetDeckClassID());
			}
		}
	}
}
