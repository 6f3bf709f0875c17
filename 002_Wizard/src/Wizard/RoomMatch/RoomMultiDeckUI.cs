/*
 * Drives a room-match lobby screen where each side picks a set of decks rather than one. It shows
 * the local player and the opponent through two display components, built from prefabs chosen by
 * whether this client is only watching. A private SelectState decides which single center button
 * (deck set, ready or rematch) is shown and whether it is greyed, while watchers get no center
 * buttons at all. Network callbacks attached in AttachPlayerEvent feed received deck lists into
 * the displays, and rematch requests reset both displays and replace the stored result maps.
 * Initialize must run before the other members, because they dereference the two displays it
 * creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tellalin.Extensions;
using Tellalin.Result;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckUI : RoomBase
	{
		[SerializeField]
		private GameObject _roomMultiDeckPlayeryPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckEnemyPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckWatchOwnerPrefab;
		[SerializeField]
		private GameObject _roomMultiDeckWatchGuestPrefab;

		[SerializeField]
		private UIButton _deckSetButton;
		[SerializeField]
		private GameObject _rematchButton;

		/// <summary>
		/// Values double as indices into the array built in SetCenterButton, so their order must
		/// match it: deck set is 0 and rematch is 2. Ready (1) and ready cancel (3) have null slots
		/// there and are switched separately.
		/// </summary>
		private enum CenterButton
		{
			BUTTON_DECK_SET,
			BUTTON_READY,
			BUTTON_REMATCH,
			BUTTON_READY_CANCEL
		}

		private enum SelectState
		{
			NoGuest,
			DeckSelect,
			DeckSelectAfter,
			WaitReadyPush,
			WaitReadyCommand,
			FinishBattle,
			FinishBattleWaitRematch,
		}

		private RoomDeckMultiSelect _deckSelect;
		private RoomMultiDeckPlayerDisplay _playerDisplay;
		private RoomMultiDeckPlayerDisplay _enemyDisplay;

		public RoomMultiDeckUI()
		{
		}


		public DeckData BattleUseDeck
		{
			get
			{
				return _playerDisplay.BattleUseDeck;
			}
		}

		/// <summary>
		/// Falls back to 1 when there is no connection controller, so the deck-list helpers still
		/// produce one slot.
		/// </summary>
		public int DeckCount{
			get{
				return (ConnectController != null) ? ConnectController.DeckCount : 1;
			}
		}

		/// <summary>
		/// Builds a list of deckCount null entries, e.g. 3 gives [null, null, null]; zero or a
		/// negative count gives an empty list. Used as the blank selection when opening the picker
		/// or resetting a display.
		/// </summary>
		static List<DeckData> CreateEmptyDeckList(int deckCount){
			var list = new List<DeckData>();
			for (int i = 0; i < deckCount; i++) {
				list.Add(null);	
			}
			return list;
		}

		/// <summary>
		/// Runs when the opponent requests a rematch. The owner resets at once and tells watchers;
		/// a guest instead shows the rematch button enabled so it can answer with its own press.
		/// </summary>
		private void OnRematch(){
			if (ConnectController != null) {
				if (ConnectController.IsOwner) {
					ResetForRematch();
					var ctrl = ConnectController.OwnCtrl as PlayerControllerForOwn;
					if (ctrl != null) {
						ctrl.SendRematchForWatch();
					}
				} else {
					SetSelectState(SelectState.FinishBattle);
				}
			}
		}

		public override void Initialize ()
		{
			base.Initialize ();
			// Watching clients get the watch-owner and watch-guest prefabs, players get the player
			// and enemy prefabs; both pairs use the same display component.
			if (ConnectController.IsWatch) {
				_playerDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckWatchOwnerPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
				_enemyDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckWatchGuestPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
			} else {
				_playerDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckPlayeryPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
				_enemyDisplay = NGUITools.AddChild(gameObject, _roomMultiDeckEnemyPrefab).GetComponent<RoomMultiDeckPlayerDisplay>();
			}
			UIEventListener.Get(_deckSetButton.gameObject).onClick += OnPushDeckSetButton;
			UIEventListener.Get(_rematchButton.gameObject).onClick += OnPushHistroyResetButton;

			_playerDisplay.Initialize(this);
			_enemyDisplay.Initialize(this);

			// Starts with no opponent, so only the deck set button shows, greyed.
			SetSelectState(SelectState.NoGuest);

			if (ConnectController.IsWatch) {
				_playerDisplay.SetReadyLabelEnableForWatch();
			}
			_playerDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
		}

		void OnEnterOpponent(){
			SetSelectState(SelectState.DeckSelect);
			_enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
			_enemyDisplay.KickButtonEnable = true;

		}

		public void OnSelectAllDeck(List<DeckData> deckSet){
			_playerDisplay.OnSelectAllDeck(deckSet);
			SetSelectState(SelectState.DeckSelect);
		}
				
		protected override void CloseDialog ()
		{
			if (_deckSelect != null) {
				_deckSelect.Close();	
			}
		}

		public void OnPushChangeDeckButton()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The picker opens with one empty slot per deck. The dialog is kept so CloseDialog can
			// close it, and either callback drops the reference.
			_deckSelect = RoomDeckMultiSelect.Create(DeckCount, CreateEmptyDeckList(DeckCount));
			_deckSelect.OnDecide = OnSelectMultiDeck;
			_deckSelect.OnClose = OnSelectMultiDeckFinish;
		}

		void OnSelectMultiDeckFinish(){
			_deckSelect = null;
		}

		void OnSelectMultiDeck(List<DeckData> deckSet)
		{
			OnSelectAllDeck(deckSet);
			_deckSelect = null;
		}

		void SaveDeckList(){
			_playerDisplay.SaveDeckList();
			_enemyDisplay.SaveDeckList();
		}

		public void OnLeaveOpponent(){
			ClearResultHistory();
			SetReadyButtonGameObjectActive(false);
			SetReadyCancelButtonGameObjectActive(false);
			SetSelectState(SelectState.NoGuest);
			_playerDisplay.OnLeaveOpponentForPlayer();
			_enemyDisplay.OnLeaveOpponentForEnemy();
		}


		/// <summary>
		/// Restores saved lists for both displays after returning to the room. If either display
		/// reports all wins, the match is over: the owner gets an enabled rematch button and the
		/// guest a greyed one.
		/// </summary>
		public void RestoreDeckList(int deckCount){
			_playerDisplay.RestoreDeckList(deckCount, this);			
			SetSelectState(SelectState.WaitReadyPush);
			_enemyDisplay.RestoreDeckList(deckCount, this);
			if (_playerDisplay.IsAllWin || _enemyDisplay.IsAllWin) {
				if (ConnectController != null) {
					if (ConnectController.IsOwner) {
						SetSelectState(SelectState.FinishBattle);
					} else {
						SetSelectState(SelectState.FinishBattleWaitRematch);
					}
				}
			}
		}

		/// <summary>
		/// A received opponent deck list moves the screen on to waiting for the ready press.
		/// </summary>
		private void OnDeckReceive(List<object> receiveParam){
			DeckReceive(receiveParam, _enemyDisplay);
			SetSelectState(SelectState.WaitReadyPush);
		}

		private void OnDeckReceiveOwner(List<object> receiveParam){
			DeckReceive(receiveParam, _playerDisplay);
		}


		/// <summary>
		/// Each entry must be a string-keyed dictionary holding sleeveId, classId and charaId as
		/// boxed longs, hence the double cast. Only these three fields are filled on each DeckData,
		/// and received order is kept.
		/// </summary>
		private void DeckReceive(List<object> receiveParam, RoomMultiDeckPlayerDisplay display){
			List<DeckData> deckList = new List<DeckData>();
			for (int i = 0; i < receiveParam.Count; i++) {
				object obj = receiveParam [i];
				var datas = obj as Dictionary<string, System.Object>;
				var item_big = new DeckData ();
				item_big.SetDeckSleeveID ((int)(long)datas ["sleeveId"]);
				item_big.SetDeckClassID ((int)(long)datas ["classId"]);
				item_big.SetSkinId ((int)(long)datas ["charaId"]);
				deckList.Add (item_big);
			}
			display.OnDeckReceive(deckList);
		}

		public override void OnInviteCancel(){
			_enemyDisplay.OnInviteFriendCancel();
		}

		public override IEnumerator DisplayInviteFriendInfo (RoomVisitor friend)
		{
			_enemyDisplay.SetInviteDisplay(friend);
			_enemyDisplay.HideKickButton();
			yield return null;
		}

		/// <summary>
		/// Watchers ignore the requested state and hide every center button.
		/// </summary>
		private void SetSelectState(SelectState state){
			if (ConnectController.IsWatch) {
				SetCenterButtonForWatch ();
				return;
			}

			switch (state) {
			case SelectState.NoGuest:
				SetCenterButton (CenterButton.BUTTON_DECK_SET, true);
				break;
			case SelectState.DeckSelect:
				_playerDisplay.SetDeckButtonOpenDeckSelectUIEnable (true);
				// The deck set button is enabled only when an opponent is present and the player's
				// selection is enough for battle; otherwise it stays grey.
				if (IsExistOppo && _playerDisplay.DeckSelectEnoughBattle) {
					SetCenterButton (CenterButton.BUTTON_DECK_SET, false);
				} else {
					SetCenterButton (CenterButton.BUTTON_DECK_SET, true);
				}
				break;
			case SelectState.DeckSelectAfter:
				SetCenterButton (CenterButton.BUTTON_DECK_SET, true);
				break;
			case SelectState.WaitReadyPush:
				SetCenterButton (CenterButton.BUTTON_READY, false);
				break;
			case SelectState.WaitReadyCommand:
				SetCenterButton (CenterButton.BUTTON_READY, true);
				break;
			case SelectState.FinishBattle:
				SetCenterButton (CenterButton.BUTTON_REMATCH, false);
				break;
			case SelectState.FinishBattleWaitRematch:
				SetCenterButton (CenterButton.BUTTON_REMATCH, true);
				break;
			}
		}

		private void SetCenterButtonForWatch()
		{
			SetReadyButtonGameObjectActive(false);
			SetReadyCancelButtonGameObjectActive(false);
			_deckSetButton.gameObject.SetActive (false);
			_rematchButton.gameObject.SetActive (false);
		}

		/// <summary>
		/// Walks the array indexed by CenterButton: the slot equal to buttonType is shown and
		/// greyed as asked, other non-null slots are hidden. The ready button has no slot, so it is
		/// toggled afterwards; e.g. BUTTON_READY hides deck set and rematch and shows only ready.
		/// </summary>
		void SetCenterButton(CenterButton buttonType, bool grey){
			var objects = new GameObject[] { _deckSetButton.gameObject, null, _rematchButton.gameObject, null};
			for (int i = 0; i < objects.Length; i++) {
				if (objects [i] == null) {
					continue;
				}
				var isActive = i == (int)buttonType;
				objects[i].SetActive(isActive);
				if (isActive) {
					SetButtonGrey(objects[i], grey);
				}
			}
			SetReadyButtonGameObjectActive(buttonType == CenterButton.BUTTON_READY);
		}

		static void SetButtonGrey(GameObject obj, bool gray)
		{
			UIManager.SetObjectToGrey (obj, gray);
		}


		void OnPushDeckSetButton(GameObject obj)
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_playerDisplay.OnDeckListDecide();
			SetSelectState(SelectState.DeckSelectAfter);
		}
		/// <summary>
		/// Saves both lists, copies the chosen deck's id, card list, skin and sleeve into the data
		/// manager, then sends the deck. Ready is sent only from the completion callback, so it
		/// follows the deck send.
		/// </summary>
		protected override void SendReady ()
		{
			SaveDeckList();
			DeckData deckData = _playerDisplay.GetSelectDeck();
			DataMgr dmgIns = GameMgr.GetIns().GetDataMgrIns();
			GameMgr.GetIns().GetDataMgrIns().SetSelectDefDeck(deckData.IsDefaultDeck());
			dmgIns.SetSelectDefDeck(deckData.IsDefaultDeck());
			dmgIns.SetSelectDeckId( deckData.GetDeckID() );
			dmgIns.SetPlayerCharaIdBySkinId(deckData.GetSkinId(false));
			dmgIns.SetCurrentDeckData( deckData.GetCardIdList() );
			dmgIns.SetPlayerSleeveId(deckData.GetDeckSleeveID());

			var ctrl = ConnectController.OwnCtrl as PlayerControllerForOwn;
			ctrl.SelectDeckForMutliDeck(deckData, deckData.IsDefaultDeck(), SendDeckReadyFinish);
		}

		void SendDeckReadyFinish(){
			ConnectController.OwnCtrl.Ready();
		}

		/// <summary>
		/// Returns to deck selection, resets the player display, gives the enemy display empty
		/// slots and replaces the result maps.
		/// </summary>
		void ResetForRematch(){
			SetSelectState(SelectState.DeckSelect);
			_playerDisplay.ResetForRematch();
			_enemyDisplay.ResetEnemy(CreateEmptyDeckList(DeckCount));
			ClearResultHistory();
		}

		void ClearResultHistory(){
			// Both maps are swapped for new empty dictionaries.
			Data.InitializeRoomBattle.MyResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
			Data.InitializeRoomBattle.OppoResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
		}

		/// <summary>
		/// Sends the rematch request first. The owner then waits with a greyed rematch button until
		/// the guest's request arrives through OnRematch, while a guest resets at once.
		/// </summary>
		void OnPushHistroyResetButton(GameObject obj)
		{
			bool isOwner = false;
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			if (ConnectController != null) {
				isOwner = ConnectController.IsOwner;
			}
			var ctrl = ConnectController.OwnCtrl as PlayerControllerForOwn;
			if (ctrl != null) {
				ctrl.MultiDeckRematch();
			}
			if (isOwner) {
				SetSelectState(SelectState.FinishBattleWaitRematch);
			} else {
				ResetForRematch();
			}
		}

		protected override IEnumerator SetupOnlyReturnRoom (bool isBattleEnd)
		{
			RestoreDeckList(DeckCount);
			// Only the owner fills in the opponent's data here.
			if (ConnectController.OwnCtrl.Target.IsOwner) {
				_enemyDisplay.SetPlayerData(ConnectController.OppoCtrl.Target);
			}
			yield return null;
		}

		protected override void SetupFirstOnly(){
			base.SetupFirstOnly ();
			SetReady (false);
			SetReadyButtonGameObjectActive (false);
		}

		protected override IEnumerator SetupAfterNodeConnect (bool isBattleEnd)
		{
			_playerDisplay.SetPlayerData (ConnectController.OwnCtrl.Target);
			yield return null;
		}



		protected override IEnumerator SetupFinish (bool isBattleEnd)
		{
			if (IsExistOppo) {
				_enemyDisplay.SetPlayerData(ConnectController.OppoCtrl.Target);
			}
			SetReadyCancelButtonGameObjectActive(false);
			yield return null;
		}

		public void ReceiveDeckListOwnerForWatch(List<DeckData> deckList)
		{
			_playerDisplay.OnDeckReceive (deckList);
			SaveDeckList ();
		}

		public void ReceiveDeckListGuestForWatch(List<DeckData> deckList)
		{
			_enemyDisplay.OnDeckReceive (deckList);
			SaveDeckList ();
		}


		protected override void AttachPlayerEvent ()
		{
			if (ConnectController.IsWatch) {
				var watchOwner = ConnectController.OwnCtrl.Target;
				// Watchers receive both lists together: the first goes to the player display, the
				// second to the enemy display.
				watchOwner.OnMultiDeckWatch = (deckListOwner, deckListGuest) => {
					OnDeckReceiveOwner (deckListOwner);
					OnDeckReceive (deckListGuest);
				};

				// When a rematch is decided, watchers replace the results, empty both displays and
				// show the player's ready label again.
				watchOwner.OnMultiDeckRematchDecide = () => {
					ClearResultHistory ();
					_playerDisplay.ResetEnemy (CreateEmptyDeckList (DeckCount));
					_playerDisplay.SetReadyLabelEnableForWatch();
					_enemyDisplay.ResetEnemy (CreateEmptyDeckList (DeckCount));
				};
			}

			var oppo = ConnectController.OppoCtrl.Target;
			// Watchers ignore opponent rematch requests.
			oppo.OnMultiDeckRematch = () => {
				if (!ConnectController.IsWatch) {
					OnRematch ();
				}
			};

			oppo.OnMultiDeckWatch = (deckListOwner, deckListGuest) => {
				OnDeckReceiveOwner (deckListOwner);
				OnDeckReceive (deckListGuest);
			};

			oppo.OnMultiDeck = deckList => {
				OnDeckReceive (deckList);
			};
		}

		protected override void OnChangeExistOpponent (bool exist, bool beforeValue)
		{
			// An opponent entering opens deck selection; leaving clears results, hides ready
			// buttons and resets both displays.
			_enemyDisplay.SetExistEnemy(exist);
			if (exist) {
				OnEnterOpponent ();
			} else {
				OnLeaveOpponent ();
			}
		}

		public override void UpdatePlayerWinCount (int win)
		{
			_playerDisplay.SetWinCount(win);
		}

		public override void UpdateEnemyWinCount (int win)
		{
			_enemyDisplay.SetWinCount(win);
		}

		public override void SetPlayerAliveCheckDisp (bool disp)
		{
			_playerDisplay.SetAliveCheckDisp(disp);
		}

		public override void SetOpponentAliveCheckDisp (bool disp)
		{
			_enemyDisplay.SetAliveCheckDisp(disp);
		}

		public override void PlayerCommentReset(){
			_playerDisplay.ResetComment();
		}

		public override void EnemyCommentReset(){
			_enemyDisplay.ResetComment();
		}

		protected override void PlayerCommentChange (int id)
		{
			_playerDisplay.ChangeComment(id);
		}

		protected override void EnemyCommentChange (int id)
		{
			_enemyDisplay.ChangeComment(id);
		}

		protected override void OnClickReadyButton ()
		{

		}

		protected override void OnClickCancelReadyButton ()
		{

		}



		protected override void OnPlayerEventOwnReady ()
		{
		}

		protected override void OnPlayerEventOwnReadyCancel ()
		{
		}

		/// <summary>
		/// Kicking the opponent is handled the same way as the opponent leaving.
		/// </summary>
		protected override void OnPlayerEventOwnKick ()
		{
			OnLeaveOpponent ();
		}

		protected override void OnPlayerEventOpponentEnterRoom ()
		{
			_enemyDisplay.SetPlayerData (ConnectController.OppoCtrl.Target);
		}

		protected override void OnPlayerEventOpponentExit ()
		{
			
		}

		/// <summary>
		/// Ready labels use text keys: 0022 when the opponent is ready, 0023 when not ready or
		/// cancelled, 0039 when the opponent opens deck selection.
		/// </summary>
		protected override void OnPlayerEventOpponentReady ()
		{
			_enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0022"));
		}
		protected override void OnPlayerEventOpponentReadyCancel ()
		{
			_enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
		}

		protected override void OnPlayerEventOpponentSelectDeckOpen ()
		{
			_enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0039"));
		}

		protected override void OnCloseRoom ()
		{
		}



	}
}
