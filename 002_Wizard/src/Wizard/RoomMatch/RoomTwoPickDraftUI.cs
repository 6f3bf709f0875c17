/*
 * Coordinates the two draft seats of a two-pick room and forwards room events to the right
 * RoomTwoPickDraftPlayerDisplay. Initialize must run first: it wires both seats and sets callbacks
 * on the opponent's Player, and on the watched Player when only watching, so decks arriving from
 * the network appear in the seats. The seats are crossed. The opponent's drafted deck is shown on
 * _player, while the deck chosen on this side (SetDeckView, mySelectDeck) goes to _enemy. Before a
 * battle, this side's chosen deck is saved to PlayerPrefs, so SetupRecovery and
 * RestoreLastBattleDeck can rebuild the state afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Wizard.RoomMatch
{
	public class RoomTwoPickDraftUI : MonoBehaviour
	{
		private RoomTwoPickDraftPlayerDisplay _player;
		private RoomTwoPickDraftPlayerDisplay _enemy;
		private RoomSingleDeckUI _parent;
		private DeckData _ownerSelectDeck; //指定デッキ

		public void Initialize(RoomSingleDeckUI parent, RoomTwoPickDraftPlayerDisplay player, RoomTwoPickDraftPlayerDisplay enemy)
		{
			_parent = parent;
			_player = player;
			_enemy = enemy;

			player.Initialize(parent, this);
			enemy.Initialize(parent, this);

			// Only watchers hook the watched player's DraftDeck, and that deck is shown on the
			// enemy seat.
			if (RoomBase.ConnectController.IsWatch) {
				Player watchingTarget = RoomBase.ConnectController.OwnCtrl.Target;
				watchingTarget.DraftDeck = (DeckData deck) => {
					_enemy.SetDeck (deck);
				};
			}

			Player target = RoomBase.ConnectController.OppoCtrl.Target;
			// Assignment replaces any earlier handler on the opponent's Player. On a reset, the
			// local view is cleared. If this client takes part (OwnCtrl is a
			// PlayerControllerForOwn), the reset is also relayed for watchers.
			target.OnTwoPickDeckReset = () => {
				OnOpponentDeckReset ();

				var draftAsOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
				if (draftAsOwn != null) {
					draftAsOwn.SendOpponentResetForWatch ();
				}
			};
			// The opponent's drafted deck fills the player seat and shows its stage-setting
			// button.
			target.DraftDeck = (DeckData deck) => {
				_player.SetDeck (deck);
				_player.SetStageSettingButtonVisible (true);
			};
		}

		//相手デッキ編作開始
		public void OnOpponentDeckReset() {
			// Zeroes the count and closes the room's deck view and card detail. Hiding the player
			// seat's preview then brings its card-count root back.
			SetCardCount (0);
			_parent.DeckViewClose();
			_parent.CardDetail.gameObject.SetActive (false);
			_player.SetDeckViewDisable ();
		}

		//自分クラス選択ボタン
		public void SetEnableDeckSelectButton(bool enable)
		{
			_player.SetEnableDeckSelectButton(enable);
		}

		//相手のカード数を表示
		public void SetCardCountVisible(bool visible)
		{
			_player.SetCardCountVisible(visible);
		}

		//相手のカード枚数
		public void SetCardCount(int count)
		{
			_player.SetCardCount(count);
		}

		//相手が入室
		public void SetExistOpponent(bool exist)
		{
			// The class-select button and the card-count visibility simply follow whether an
			// opponent is present.
			SetEnableDeckSelectButton (exist); //自分クラス選択ボタン
			SetCardCountVisible (exist); //相手のカード数を表示

			if (exist) 
			{
				OnEnterOpponent ();
			}
			else 
			{
				// On departure, the seat also zeroes its count, hides its deck preview and ends
				// with the count hidden.
				_player.OnLeaveOpponent ();
			}
		}

		void OnEnterOpponent() {
			_player.OnEnterOpponent();
			_player.SetStageSettingButtonVisible (false);
		}

		//相手をロビー招待した
		public void OnInviteFriend(RoomVisitor visitor) {
			_enemy.SetInviteDisplay (visitor);
			_enemy.HideKickButton ();
		}

		//デッキ編成開始
		public void OnStartDeckReCreate() {
			_enemy.SetEnableDeckReCreateButton (false);
		}

		//相手がロビーから招待をキャンセルした
		public void OnInviteFriendCancel() {
			_enemy.OnInviteFriendCancel();
		}

		//クラス選択へ
		public void SetDeckCreateEnable() {
			_player.SetEnableDeckSelectButton (true);
			_player.SetStageSettingButtonVisible (false);
			_enemy.SetDeckViewDisable ();
		}

		public void SetDeckView(DeckData deck) {
			// Kept so OnMatchingStart can save this deck's card ids for battle recovery.
			_ownerSelectDeck = deck;
			_player.SetEnableDeckSelectButton (false);
			_enemy.SetEnableDeckSelectButton (false);
			_player.SetStageSettingButtonVisible (true);
			_enemy.SetDeck (deck);
		}

		//指定デッキ作り直すボタン
		public void SetTwoPickDeckReCreateButtonVisible(bool visible){
			if (visible) 
			{
				// Showing re-create hides class select on the player seat; hiding re-create leaves
				// class select as it was.
				_player.SetEnableDeckSelectButton (false);
			}
			_enemy.SetEnableDeckReCreateButton (visible);
		}

		//グレー
		public void SetTwoPickDeckReCreateButtonToGrey(bool grey){
			_enemy.SetTwoPickDeckReCreateButtonToGrey (grey);
		}

	//バトルスタート
		public void OnMatchingStart()
		{
			//バトル復帰用 マイ選択デッキを保存
			PlayerControllerForOwn ownerController = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			if (ownerController != null) 
			{
				// Only participants save; watchers skip this. The ids are written as a JSON array
				// (ids 3 and 5 become "[3,5]"), which SetupRecovery reads back.
				System.Collections.Generic.List<int> idList = _ownerSelectDeck.GetCardIdList ();
				string mySelectDeckStr = JsonMapper.ToJson (idList);
				PlayerPrefsWrapper.SetValue (PlayerPrefsWrapper.ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK, mySelectDeckStr);
			}
		}

		//バトル復帰用
		public void SetupRecovery()
		{
			//マイ選択デッキ
			string mySelectDeckStr = PlayerPrefsWrapper.GetValue (PlayerPrefsWrapper.ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK);
			// Parses the JSON saved by OnMatchingStart and puts the same ids into both the data
			// manager's two-pick deck and RoomTwoPickInfo.
			List<int> mySelectIdList = JsonMapper.ToObject<List<int>> (mySelectDeckStr);
			GameMgr.GetIns ().GetDataMgrIns ()._roomTwoPickDeckData.SetCardIdList (mySelectIdList);
			Data.RoomTwoPickInfo.deckData.cardIds = mySelectIdList.ToArray();
		}

		//デッキ復元
		public void RestoreLastBattleDeck(DeckData mySelectDeck, bool isBattleEnd)
		{
			// Restores only when the connection reports isStartBeforeBattle; otherwise nothing on
			// screen changes.
			bool existsServerDeck = false;
			if (RoomBase.ConnectController != null)
			{
				existsServerDeck = RoomBase.ConnectController.isStartBeforeBattle;
			}

			if (existsServerDeck)
			{
				//対戦前のデッキ（自）
				int classId = Data.RoomTwoPickBeforeBattleInfo.receiveDeck.classId;
				// The pre-battle deck is rebuilt only if its class id is in the class parameter
				// table. Its skin comes from that class's character parameters.
				if (GameMgr.GetIns().GetDataMgrIns().GetClassPrmDictionary().ContainsKey (classId)) {
					DeckData player_deck = new DeckData ();
					player_deck.SetDeckClassID (classId);
					player_deck.SetCardIdList (new System.Collections.Generic.List<int> (Data.RoomTwoPickBeforeBattleInfo.receiveDeck.cardIds));
					player_deck.SetSkinId (GameMgr.GetIns ().GetDataMgrIns ().GetCharaPrmByClassId (classId, true).skin_id);
					_player.SetDeck (player_deck);
					_player.SetStageSettingButtonVisible (true);

					// プレイヤーの指定デッキ
					if (RoomBase.ConnectController != null) 
					{
						PlayerControllerForOwn ownerController = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
						if (ownerController != null) 
						{
							// Relays the restored decks to watchers: the guest choice for the
							// player seat and, below, the owner choice for the enemy seat.
							ownerController.SendDraftGuestChoiceDeckForWatch (player_deck);
						}
					}
				}

				//マイ選択デッキ
				if (mySelectDeck != null) 
				{
					_enemy.SetDeck (mySelectDeck);

					// 指定デッキ
					if (RoomBase.ConnectController != null) 
					{
						PlayerControllerForOwn ownerController = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
						if (ownerController != null) 
						{
							ownerController.SendDraftOwnerChoiceDeckForWatch (mySelectDeck);
						}
					}
				}
			}
		}	

	}
}
