/*
 * Mirrors a watched player's two-pick deck building onto the room's two-pick UI. WatchState is a
 * never-ending coroutine that waits for the first watch data, lets StepSet choose an entry step
 * from what has already arrived, and then polls the controller's TwoPickData every frame. A
 * WatchStep switch copies that data into Data.RoomTwoPickInfo and Data.TwoPickInfo and drives the
 * UI transitions. CardSelect compares the deck with a saved snapshot to work out which candidate
 * pair was picked. ResetDeck clears the pick-tracking fields that SetCardData and CardSelect
 * share.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	public class TwoPickWatch :MonoBehaviour
	{
		
		/// <summary>
		/// Member order matters because WatchState compares Step with "&gt;". The Direct steps are
		/// one-shot entry points for joining mid-build, and each then moves on to its polling step.
		/// </summary>
		public enum WatchStep
		{
			RoomDeckNone,
			ClassSelectDirect,
			ClassSelect,
			CardSelectDirect,
			CardSelect,
			RoomDeckCreatedInit,
			RoomDeckCreated,
		}

		public WatchStep Step{ get; set; }

		[SerializeField]
		private RoomTwoPickUI _roomTwoPickUI;

		private PlayerControllerForWatching _watchPlayer;

		/// <summary>
		/// Must run as a coroutine. OwnCtrl has to be a PlayerControllerForWatching, because the
		/// "as" cast yields null otherwise.
		/// </summary>
		public IEnumerator WatchState()
		{
			_watchPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
			// A sequence number of 0 means no watch data has been received yet.
			while (_watchPlayer.SeqenceNo == 0) {
				yield return null;
			}
			//エントリー 情報を送った後表示させる
			_roomTwoPickUI.Set2PickWatchDeckButton(false);
			// The info object is created before StepSet so that the Set*Data methods write into
			// fresh storage.
			Data.RoomTwoPickInfo = new RoomTwoPickInfo();
			StepSet();
			while (true) {
				if (_watchPlayer.TwoPickData.IsBeginDeckStart) {
					StepSet ();
					_watchPlayer.TwoPickData.IsBeginDeckStart = false;
				}

				if (_watchPlayer.TwoPickData.IsReset) {
					// Only ClassSelect and later steps reset. Replacing the struct with a default
					// value clears every flag and id, so RoomDeckNone then waits for new
					// candidates.
					if (Step > WatchStep.ClassSelectDirect) {
						//デッキ未完成状態
						_watchPlayer.TwoPickData = new TwoPickWatchData ();
						Data.RoomTwoPickInfo.candidateClassIds = null;
						ResetDeck ();
						_roomTwoPickUI.OnEnemyExitRoom();
						Step = WatchStep.RoomDeckNone;
					} else {
						// In RoomDeckNone or ClassSelectDirect there is nothing on screen to undo,
						// so the flag is just cleared.
						_watchPlayer.TwoPickData.IsReset = false;
					}
				}
				if (_watchPlayer.TwoPickData.IsRetryDeckCreate) {
					//デッキ作成失敗
					_roomTwoPickUI.Set2PickWatchDeckButton (false);
					// Only the pick tracking is cleared, and Step is kept.
					ResetDeck ();

					_watchPlayer.TwoPickData.IsRetryDeckCreate = false;
				}

				switch (Step) {
				case WatchStep.RoomDeckNone:
					if (_watchPlayer.TwoPickData.CandidateClassIds != null) {
						//プレイヤーが入室時
						Step = WatchStep.ClassSelectDirect;
					}
					break;
				case WatchStep.ClassSelectDirect:
					SetCandidateClassData ();
					_roomTwoPickUI.MoveFromRoomToClassSelect ();
					Step = WatchStep.ClassSelect;

					break;
				case WatchStep.ClassSelect:
					// isCreateObject gates progress until the UI objects exist, so a selection
					// that arrives early is handled on a later frame.
					if (_roomTwoPickUI.isCreateObject) {
						if (_watchPlayer.TwoPickData.SelectedClassId != 0) {
							Step = WatchStep.CardSelect;
							SetClassData ();
							SetCardData ();
							_roomTwoPickUI.MoveFromClassToCardSelect ();
						}
					}
					break;
				case WatchStep.CardSelectDirect:
					SetClassData ();
					SetCardData ();
					_roomTwoPickUI.MoveFromRoomToCardSelect (Data.TwoPickInfo.classInfo.selectedClassId);
					if ( Data.RoomTwoPickInfo.deckData.cardIds.Length >0) {
						List<int> loadList = new List<int>();
						loadList.AddRange(Data.RoomTwoPickInfo.deckData.cardIds);
						_roomTwoPickUI.CardLoad( loadList, false);
					}
					Step = WatchStep.CardSelect;

					// The current turn is seeded here so that CardSelect does not replay picks
					// that were already loaded above.
					_pickPlayTurn = _watchPlayer.TwoPickData.PickGetTurn;

					break;
				case WatchStep.CardSelect:
					if (_roomTwoPickUI.isCreateObject) {
						CardSelect ();
					}
					break;

				case WatchStep.RoomDeckCreatedInit:
					SetClassData ();
					SetCardData ();
					_roomTwoPickUI.Set2PickWatchDeckButton (true);
					Step = WatchStep.RoomDeckCreated;
					break;
				// This is a terminal state that lasts until a reset arrives.
				case WatchStep.RoomDeckCreated:
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Later checks override earlier ones. For example, candidates set, SelectedClassId 5 and a
		/// 30-card deck end in RoomDeckCreatedInit. If nothing is set, Step is left unchanged.
		/// </summary>
		protected void StepSet()
		{
			if (_watchPlayer.TwoPickData.CandidateClassIds != null) {
				//クラス立候補作成済
				Step = WatchStep.ClassSelectDirect;
				_watchPlayer.TwoPickData.IsReset = false;
			}
			
			if (_watchPlayer.TwoPickData.SelectedClassId != 0) {
				//クラス作成済
				Step = WatchStep.CardSelectDirect;
				_watchPlayer.TwoPickData.IsReset = false;
			}
			
			if (_watchPlayer.TwoPickData.Deck != null) {
				if (_watchPlayer.TwoPickData.Deck.cardIds.Length == 30) {
					//デッキ完成
					Step = WatchStep.RoomDeckCreatedInit;
					_watchPlayer.TwoPickData.IsReset = false;
					return;
				}
			}
		}

		#region DataSet
		/// <summary>
		/// Copies the ids into a new array and takes exactly three character ids, so
		/// CandidateCharacterIds needs at least 3 entries.
		/// </summary>
		protected void SetCandidateClassData()
		{
			Data.RoomTwoPickInfo.candidateClassIds = new int[_watchPlayer.TwoPickData.CandidateClassIds.Length];
			Data.TwoPickInfo.classInfo = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateClass ();
			_watchPlayer.TwoPickData.CandidateClassIds.CopyTo (Data.RoomTwoPickInfo.candidateClassIds, 0);
			Data.TwoPickInfo.classInfo.charaId1 = _watchPlayer.TwoPickData.CandidateCharacterIds [0];
			Data.TwoPickInfo.classInfo.charaId2 = _watchPlayer.TwoPickData.CandidateCharacterIds [1];
			Data.TwoPickInfo.classInfo.charaId3 = _watchPlayer.TwoPickData.CandidateCharacterIds [2];
		}
		protected void SetClassData()
		{
			// Replacing classInfo drops the charaIds set by SetCandidateClassData.
			Data.TwoPickInfo.classInfo = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateClass ();
			Data.TwoPickInfo.classInfo.selectedClassId = _watchPlayer.TwoPickData.SelectedClassId;
			Data.TwoPickInfo.classInfo.selectedCharacterId = _watchPlayer.TwoPickData.SelectedCharacterId;
		}

		/// <summary>
		/// _beforeDeckData is the deck as it stood when the last pick was shown, and
		/// _beforeCandidateCard is the left pair that was offered before that pick.
		/// </summary>
		protected Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck _beforeDeckData;
		protected Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard _beforeCandidateCard;
		protected void SetCardData()
		{
			// Saves the left pair being replaced, but only when a pick was made, so that
			// CardSelect can tell which side was taken.
			if (_watchPlayer.TwoPickData.IsSendCardPick) {
				if( Data.RoomTwoPickInfo.candidateCardInfo != null ){
					_beforeCandidateCard = Data.RoomTwoPickInfo.candidateCardInfo.candidateCards [0];
				}
			}
			Data.RoomTwoPickInfo.candidateCardInfo = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo ();
			Data.RoomTwoPickInfo.candidateCardInfo.candidateCards = new List<Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard> ();
			// Scans rows from last to first and uses only the highest row whose column 0 is
			// filled. For example, with rows 0–2 filled, row 2 is used.
			for (int i = _watchPlayer.TwoPickData.CandidateCardIds.GetLength(0)-1; 0 <= i; i--) {
				if (_watchPlayer.TwoPickData.CandidateCardIds[i,0] != null) {
					Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard candidateCard01 = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard ();
					// Each cell list must hold at least two card ids.
					candidateCard01.cardId1 = _watchPlayer.TwoPickData.CandidateCardIds [i, 0] [0];
					candidateCard01.cardId2 = _watchPlayer.TwoPickData.CandidateCardIds [i, 0] [1];
					Data.RoomTwoPickInfo.candidateCardInfo.candidateCards.Add (candidateCard01);

					Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard candidateCard02 = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.CandidateCard ();
					candidateCard02.cardId1 = _watchPlayer.TwoPickData.CandidateCardIds [i, 1] [0];
					candidateCard02.cardId2 = _watchPlayer.TwoPickData.CandidateCardIds [i, 1] [1];
					Data.RoomTwoPickInfo.candidateCardInfo.candidateCards.Add (candidateCard02);
					if (_watchPlayer.TwoPickData.Deck != null) {
						Data.RoomTwoPickInfo.deckData = _watchPlayer.TwoPickData.Deck;
					}
					break;
				}
			}
			if (_watchPlayer.TwoPickData.IsSendCardPick) {
				if (Data.RoomTwoPickInfo.deckData.cardIds.Length == 30) {
					_isDeckCompleted = true;
				}
			}
			// Clearing the flag stops the same pick from being handled twice.
			_watchPlayer.TwoPickData.IsSendCardPick = false;
		}
		#endregion

		#region CardSelectWatch
		protected bool _isDeckCompleted;
		protected int _pickPlayTurn;
		/// <summary>
		/// Acts only after the UI shows its first card, and only when the pick turn has changed or
		/// the deck has just completed.
		/// </summary>
		protected void CardSelect()
		{
			if (_watchPlayer.TwoPickData.IsSendCardPick) {
				SetCardData ();
			}

			if (_roomTwoPickUI.IsFirstCardDisp ()) {
				if (_watchPlayer.TwoPickData.PickGetTurn != _pickPlayTurn || _isDeckCompleted) {
					List<int> diffCards = new List<int> ();
					// Removes one copy of each snapshot card, which leaves only the cards the last
					// pick added. For example, a deck [10,11,20,21] with snapshot [10,11] leaves
					// [20,21].
					diffCards.AddRange (Data.RoomTwoPickInfo.deckData.cardIds);
					if (_beforeDeckData != null) {
						for (int i = 0; i < _beforeDeckData.cardIds.Length; i++) {
							int cardNo = diffCards.IndexOf (_beforeDeckData.cardIds [i]);
							diffCards.RemoveAt (cardNo);
						}
					}

					TwoPickCardSelectBase.PICK_SIDE pickSide;
					// If both ids of the saved left pair were added, LEFT was picked. For example,
					// a saved pair (20,21) against [20,21] gives LEFT.
					if (0 <= diffCards.IndexOf (_beforeCandidateCard.cardId1)
						&& 0 <= diffCards.IndexOf (_beforeCandidateCard.cardId2)) {
						pickSide = TwoPickCardSelectBase.PICK_SIDE.LEFT;
					} else {
						pickSide = TwoPickCardSelectBase.PICK_SIDE.RIGHT;
					}
					_beforeDeckData = Data.RoomTwoPickInfo.deckData;

					_roomTwoPickUI.NextCardSelect (pickSide);
					_pickPlayTurn = _watchPlayer.TwoPickData.PickGetTurn;
					// A completed deck skips RoomDeckCreatedInit because the data is already set.
					if (_isDeckCompleted) {
						_roomTwoPickUI.Set2PickWatchDeckButton (true);
						Step = WatchStep.RoomDeckCreated;
					}else{
						List<int> deckCards = new List<int> ();
						deckCards.AddRange (Data.RoomTwoPickInfo.deckData.cardIds);
						_roomTwoPickUI.CardLoad (deckCards, true);
					}
				}
			}
		}
		/// <summary>
		/// Clears the pick-tracking fields so that the next deck starts without a prior snapshot.
		/// </summary>
		protected void ResetDeck()
		{
			_isDeckCompleted = false;
			_pickPlayTurn = 0;
			_beforeDeckData = null;
			_beforeCandidateCard = null;
		}
		#endregion
	}
}
