using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The choice of a multi-deck room's decks (two for best of three, three for best of five):
	/// the deck dialog opens once per slot, one class each, and OnDecide gets the set.
	/// </summary>
	public class RoomDeckMultiSelect
	{
		private readonly List<DeckData> _decks;
		private DialogBase _dialog;
		private int _slot;

		public Action<List<DeckData>> OnDecide;
		public Action OnClose;

		private RoomDeckMultiSelect(List<DeckData> decks)
		{
			_decks = decks;
		}

		/// <summary>Opens the choice of deckCount decks, starting from the given set (null slots are empty).</summary>
		public static RoomDeckMultiSelect Create(int deckCount, List<DeckData> decks)
		{
			var list = new List<DeckData>(decks ?? new List<DeckData>());
			while (list.Count < deckCount)
			{
				list.Add(null);
			}
			var select = new RoomDeckMultiSelect(list.Take(deckCount).ToList());
			select.OpenSlot(0);
			return select;
		}

		private void OpenSlot(int slot)
		{
			_slot = slot;
			_dialog = UIManager.GetInstance().CreateDeckDialog(0, false, null, OnSelectDeck);
			_dialog.onCloseWithoutSelect = Close;
		}

		private void OnSelectDeck(DeckData deck)
		{
			// One deck per class: a class already chosen for another slot is not taken again.
			if (_decks.Where((d, i) => i != _slot && d != null).Any(d => d.GetDeckClassID() == deck.GetDeckClassID()))
			{
				return;
			}
			_decks[_slot] = deck;
			if (_slot + 1 < _decks.Count)
			{
				OpenSlot(_slot + 1);
				return;
			}
			_dialog = null;
			if (OnDecide != null)
			{
				OnDecide(_decks.ToList());
			}
			Close();
		}

		public void Close()
		{
			if (_dialog != null)
			{
				_dialog.Close();
				_dialog = null;
			}
			if (OnClose != null)
			{
				Action onClose = OnClose;
				OnClose = null;
				onClose();
			}
		}
	}
}
