/*
 * Restores an interrupted online battle from the recovery info held in Data.BattleRecoveryInfo.
 * The constructor picks a matching object for the battle type and starts a chain of coroutines on
 * the UIManager: create the realtime agent, fill the player, opponent and deck data, wait for the
 * battle scene to load, then connect to the node server. Once connected, the normal path replays
 * the saved play list into a RecoveryDataHandler when the battle opening starts. When the UI asks
 * for a recovery retire, it instead sends a retire and returns to MyPage on the ack or after a
 * timeout. Four connection failures end the flow in a back-to-title dialog.
 */
using Cute;
using Tellalin.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Chat;
using Wizard.Real;
using Wizard.RoomMatch.RoomStatus;
using Cute;

using UnityEngine;
using Wizard.RoomMatch;
using Wizard.SleeveRotation;
using Wizard.Tutorial;


namespace Wizard.Battle.Recovery
{
    public class RecoveryController
    {
        /// <summary>
        /// Seconds the retire path waits for an ack before leaving anyway; StartTimeOutCorutine
        /// compares it against elapsed seconds.
        /// </summary>
        const int TIMEOUT_TIME = 10; //秒

        /// <summary>
        /// Inside this class both events are read as delegate values when the RecoveryDataHandler
        /// is built, so only handlers subscribed before the battle opening starts are handed on;
        /// later subscriptions do not reach the handler.
        /// </summary>
        public event Action OnFinishRecoveringData;
        public event Action OnFinishRecoveryLogSync;

        NetworkStandardBattleMgr _networkBattleMgr;

        /// <summary>
        /// Passed unchanged into RecoveryDataHandler; nothing in this class assigns it, so here it
        /// keeps the float default of 0.
        /// </summary>
        float _constWaitTime;

        /// <summary>
        /// Stays null on the retire path, and on the recovery path until the battle opening starts.
        /// </summary>
        public RecoveryDataHandler _recoveryDataHandler { get; private set; }
        Matching m_Matching;

        /// <summary>
        /// Handle of the running timeout, kept so StopTimeOut can cancel it; null when no timeout
        /// runs.
        /// </summary>
        Coroutine _timeOutCoroutine;

        /// <summary>
        /// The empty initial dictionary is replaced in the constructor by the server's play list,
        /// which is later replayed through the handler.
        /// </summary>
        Dictionary<string, object> ReplayLog = new Dictionary<string, object>();

        /// <summary>
        /// Setup continues in coroutines, so the object is not ready when the constructor returns.
        /// </summary>
        public RecoveryController()
        {
            PlayerStaticData.LoadUserRankTexture();
            // Free, rank and two-pick battles each get their own matching type, while the three
            // room types share Matching_Room with a different rule; any other battle type leaves
            // m_Matching unassigned.
            switch( GameMgr.GetIns().GetDataMgrIns().m_BattleType )
            {
                case DataMgr.BattleType.FREEBATTLE:    m_Matching = new Matching_Free( UIManager.GetInstance() );       break;
                case DataMgr.BattleType.RANKBATTLE:    m_Matching = new Matching_RankMatch( UIManager.GetInstance() );  break;
                case DataMgr.BattleType.ROOMBATTLE: ResetRoomInfo (Data.BattleRecoveryInfo, RoomConnectController.eRule.Normal); break;
                case DataMgr.BattleType.ROOMTWOPICK: ResetRoomInfo(Data.BattleRecoveryInfo, RoomConnectController.eRule.TwoPick); break;
                case DataMgr.BattleType.TWOPICKBACKDRAFT: ResetRoomInfo(Data.BattleRecoveryInfo, RoomConnectController.eRule.TwoPickBackDraft); break;
                case DataMgr.BattleType.TWO_PICK:      m_Matching = new Matching_TwoPick( UIManager.GetInstance() );    break;
            }
            ReplayLog = Data.BattleRecoveryInfo.play_list;
            // The coroutine runs on the UIManager because this class has no MonoBehaviour base to
            // start coroutines itself.
            UIManager.GetInstance().StartCoroutine( SetUpBattle() );
        }

        /// <summary>
        /// Reports the server's flag for whether the mulligan already ended in this battle.
        /// </summary>
        public bool IsMariganFinished
        {
            get
            {
                return Data.BattleRecoveryInfo.is_mulligan_end;
            }
        }
        /// <summary>
        /// Builds the room matching with the given rule and registers the opponent's display data;
        /// the first argument is the negation of is_owner, so an owning player passes false.
        /// </summary>
        private void ResetRoomInfo(BattleRecoveryInfo battleRecoveryInfo, RoomConnectController.eRule roomRule)
        {
            var isOfficialWatch = false;
            var matching = new Matching_Room(isOfficialWatch, UIManager.GetInstance());
            matching.SetRoomRule (roomRule);
            m_Matching = matching;
            RoomBase.SettingOpponentDispData (!Data.BattleRecoveryInfo.is_owner,
                                              Data.BattleRecoveryInfo.opponent_name,
                                              Data.BattleRecoveryInfo.opponent_emblem_id,
                                              Data.BattleRecoveryInfo.opponent_degree_id,
                                              Data.BattleRecoveryInfo.opponent_country_code,
                                              Data.BattleRecoveryInfo.opponent_rank,
                                              Data.BattleRecoveryInfo.IsOpponentOfficialUser);
        }
        /// <summary>
        /// Waits until agent creation completes, because the lines below set properties on the
        /// agent that coroutine creates.
        /// </summary>
        IEnumerator SetUpBattle()
        {
            yield return UIManager.GetInstance().StartCoroutine( ToolboxGame.CreateRealtTimeNetworkBattleAgent() );
            ToolboxGame.RealTimeNetworkBattle._isNotReceivingData = true;
			ToolboxGame.RealTimeNetworkBattle.returnMatching = m_Matching;
            ReceivedWatch();
        }
		void ReceivedWatch(){
			// Battle用のParam初期化
			ParseWatchData();
			OnReplayReady();
            UIManager.GetInstance().StartCoroutine( WaitTillBattleCreate() );
		}

        IEnumerator WaitTillBattleCreate()
        {
            // Polls once per frame until the battle manager exists and its loader reports
            // isLoadEnd; there is no time limit, so a load that never finishes keeps this waiting.
            while( BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().m_SBattleLoad == null || BattleMgrBase.GetIns().m_SBattleLoad.isLoadEnd == false )
            {
                yield return null;
            }
            ConnectAndBattle();
        }
        void ConnectAndBattle()
        {
            // The as cast gives null when the manager is not a NetworkStandardBattleMgr.
            _networkBattleMgr = BattleMgrBase.GetIns() as NetworkStandardBattleMgr;
            ToolboxGame.RealTimeNetworkBattle.SetNetworkBattleMgr(_networkBattleMgr);
            // The lambda runs only after ConnectNode sees the connection open; after four failures
            // it is never called.
            UIManager.GetInstance().StartCoroutine(ConnectNode( () => {
                // Recovery resumes from the stored play and pub sequence numbers.
                ToolboxGame.RealTimeNetworkBattle.StartRecovery (Data.BattleRecoveryInfo.battle_id.ToString (), Data.BattleRecoveryInfo.play_seq, Data.BattleRecoveryInfo.pub_seq);

                // Retire path: clears IsRecovery and subscribes to the ack before sending the
                // retire, so the ack cannot arrive unheard. It then arms a 10-second timeout that
                // returns to MyPage even without an ack.
                if (UIManager.GetInstance ().isRecoveryRetire) {
                    _networkBattleMgr.IsRecovery = false;
                    ToolboxGame.RealTimeNetworkBattle.OnAck += AckEmitRecoveryRetire;
                    _networkBattleMgr.SendRetire ();
                    StartTimeOut (TIMEOUT_TIME);
                } else {
                    _networkBattleMgr.SendRecoveryStart ();
                    // Subscribing before StartBattleScene ensures the opening event is not missed;
                    // only then is the data handler created and ReplayLog fed into the started
                    // battle.
                    BattleMgrBase.GetIns ().OnStartOpening += (bool flag) => {
                        _networkBattleMgr._recoveryController = this;
                        _recoveryDataHandler = new RecoveryDataHandler (_networkBattleMgr, _constWaitTime, OnFinishRecoveringData, OnFinishRecoveryLogSync);
                        _recoveryDataHandler.OnBattleReceived (ReplayLog);
                    };
                    BattleMgrBase.GetIns ().m_SBattleLoad.StartBattleScene ();
                    m_Matching.GotoBattle ();
                }
			}));
		}
        
        /// <summary>
        /// Reached from the ack event, or from the timeout with null. Stopping the timeout and
        /// unsubscribing first means whichever comes second finds nothing left to trigger, so the
        /// scene return runs once.
        /// </summary>
        void AckEmitRecoveryRetire (Dictionary<string, object> objs)
        {
            StopTimeOut ();
            ToolboxGame.RealTimeNetworkBattle.OnAck -= AckEmitRecoveryRetire;
            RecoveryReturnScene ();
        }
        /// <summary>
        /// All views are hidden when the matching data is not ready, and the network agent is
        /// destroyed in every case. The battle is ended through BattleEndCoroutin only when
        /// matching data is ready and a battle controller exists; otherwise the matching loader
        /// closes and the scene changes at once.
        /// </summary>
        private void RecoveryReturnScene()
        {
            if( m_Matching.getMatchingDataReady() == false )
            {
                UIManager.GetInstance().OffViewAll();
            }
            ToolboxGame.DestroyNetworkAgent();
            if( m_Matching is Matching_Room )
            {
                RoomBase.ResetOpponentData();
            }
            if( m_Matching.getMatchingDataReady() && GameMgr.GetIns().GetBattleCtrlIns() != null)
            {
                UIManager.GetInstance().StartCoroutine( BattleEndCoroutin( ChangeScene ) );
            }
            else
            {
                UIManager.GetInstance().closeInSceneLoadingMatching();
                ChangeScene();
            }
        }
        /// <summary>
        /// Moves to MyPage and closes both loading overlays only after the view change has
        /// finished.
        /// </summary>
        private void ChangeScene()
        {
            UIManager.ChangeViewSceneParam changeParam = new UIManager.ChangeViewSceneParam();
            changeParam.OnFinishChangeView = () =>
            {
                UIManager.GetInstance().closeInSceneLoadingMatching();
                UIManager.GetInstance().closeInSceneLoadingBattle();
            };
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeParam);
        }
        /// <summary>
        /// Skips one frame before reading the loader, then waits for its load to end before calling
        /// BattleEnd, and runs the callback after BattleEnd completes.
        /// </summary>
        IEnumerator BattleEndCoroutin( Action callback )
        {
            yield return null;
            SBattleLoad battleLoad = BattleMgrBase.GetIns().m_SBattleLoad;
            while( battleLoad.isLoadEnd == false )
            {
                yield return null;
            }
            yield return GameMgr.GetIns().GetBattleCtrlIns().BattleEnd( null );
            callback();
        }
        /// <summary>
        /// Restarting cancels any earlier timeout, so at most one runs at a time.
        /// </summary>
        void StartTimeOut (int timer)
        {
            StopTimeOut ();
            _timeOutCoroutine = UIManager.GetInstance().StartCoroutine (StartTimeOutCorutine (timer));
        }
        /// <summary>
        /// Elapsed time is measured from absolute time ticks, not frame time. With timer 10, once
        /// 10 seconds have passed the difference is no longer above 0 and the loop ends.
        /// </summary>
        IEnumerator StartTimeOutCorutine (int timer)
        {
            DateTime nowTimer = TimeUtil.GetAbsoluteTime ();
            var oldTimer = nowTimer.Ticks;
            while ((timer - NetworkUtility.GetTimeSpanSecond (oldTimer)) > 0) {
                yield return null;
            }
            // Clears the handle before calling the ack handler, so that handler's own StopTimeOut
            // finds nothing to stop.
            StopTimeOut ();
            AckEmitRecoveryRetire (null);
        }
        void StopTimeOut ()
        {
            if (_timeOutCoroutine != null) {
                UIManager.GetInstance().StopCoroutine(_timeOutCoroutine);
                _timeOutCoroutine = null;
            }
        }
        IEnumerator ConnectNode( Action callback )
        {
            // Counts calls of the callback handed to Connect; the wait loop checks it each frame.
            int connectFailCount = 0;
            var battleId = Data.BattleRecoveryInfo.battle_id.ToString();
            ToolboxGame.RealTimeNetworkBattle.Connect( PlayerStaticData.UserViewerID,  battleId, () => {
                    connectFailCount++;
            } );

            while( !ToolboxGame.RealTimeNetworkBattle.isOpen() )
            {
                // The fourth call aborts the wait with the back-to-title dialog, and the callback
                // given to ConnectNode is never invoked.
                if (connectFailCount >= 4) {
                    ReturnTitle ();
                    yield break;
                }
                yield return null;
            }
            callback.Call();
        }
        /// <summary>
        /// Shows a medium error dialog at panel depth 6000 with fading disabled; its single
        /// back-to-title button runs SoftwareReset.
        /// </summary>
        public void ReturnTitle()
        {

            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);

            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("ErrorHeader_0012"));
            dialog.SetText(systemText.Get("Error_0012"), false);
            dialog.AddButton(DialogBase.ButtonType.BackToTitle, true, null);

            dialog.SetPanelDepth(6000);
            dialog.SetFadeButtonEnabled(false);
            dialog.onPushButton1 += () =>
            {
                SoftwareReset.exec(null);
            };
        }

        void OnReplayReady()
        {
            // When not retiring, the generic loading screen is swapped for the matching loading
            // screen.
            if (!UIManager.GetInstance ().isRecoveryRetire) {
                UIManager.GetInstance ().createInSceneLoadingMatching (true, false);
                UIManager.GetInstance ().closeInSceneLoading (true);
            }

            var dataMgr = GameMgr.GetIns ().GetDataMgrIns ();
            // Card ids of both decks, plus character and sleeve ids from the recovery info, are
            // pushed into the DataMgr for both sides.
            var deck = GameMgr.GetIns ().GetNetworkUserInfoData ().GetSelfDeck ().Select (i => i.CardId).ToList ();
            dataMgr.SetCurrentDeckData (deck);
            dataMgr.SetPlayerCharaId(Data.BattleRecoveryInfo.chara_id);
            dataMgr.SetPlayerSleeveId(Data.BattleRecoveryInfo.sleeve_id);

            var oppnentDeck = GameMgr.GetIns ().GetNetworkUserInfoData ().GetOpponentDeck ().Select (i => i.CardId).ToList ();
            dataMgr.SetCurrentEnemyDeckData (oppnentDeck);
            dataMgr.SetEnemyCharaId (Data.BattleRecoveryInfo.opponent_chara_id);
            dataMgr.SetEnemySleeveId (Data.BattleRecoveryInfo.opponent_sleeve_id);


            int user_class = dataMgr.GetPlayerClassId ();
            int deckId = dataMgr.GetSelectDeckId ();
            bool def = dataMgr.GetSelectDefDeck ();

            // For two-pick types, a DeckData is built from the player class and the self deck card
            // list, with id 0 and the default sleeve. It is selected as a non-default deck and
            // mirrored into RoomTwoPickInfo with selection marked complete.
            if (dataMgr.IsTwoPickBattleType ()) {
                //userClassで2ピックデータを作る。
                var twoPickData = new DeckData ();
                twoPickData.SetDeckID (0);
                twoPickData.SetDeckClassID (user_class);
                twoPickData.SetDeckSleeveID (DeckData.DEFAULT_SLEEVE_ID);
                twoPickData.SetDeckName (GameMgr.GetIns ().GetDataMgrIns ().GetClanNameByKey (user_class));
                twoPickData.SetCardIdList (deck);
                dataMgr.SetSelectDeckId (twoPickData.GetDeckID ());
                dataMgr.SetSelectDefDeck (false);
                dataMgr.SetPlayerCharaIdBySkinId (twoPickData.GetSkinId (false));
                dataMgr.SetEnemyEmotionId (twoPickData.GetSkinId (false).ToString ());

                dataMgr._roomTwoPickDeckData = twoPickData;

                Data.RoomTwoPickInfo.deckData.classId = user_class;
                Data.RoomTwoPickInfo.deckData.entryId = 0;
                Data.RoomTwoPickInfo.deckData.isSelectCompleted = true;
                Data.RoomTwoPickInfo.deckData.cardIds = twoPickData.GetCardIdList().ToArray();

                Data.RoomTwoPickBeforeBattleInfo.SetSelfClassIdTwoPickDraftData (user_class);
            }
            // Hands the class, deck id and default-deck flag to the chosen matching object.
            m_Matching.FirstSetting (user_class, deckId, def,true);

            // The double negation tests the agent through its boolean conversion, so the server
            // URL and Prepared status are set only when it converts to true.
            if( !!ToolboxGame.RealTimeNetworkBattle )
            {
                CustomPreference.SetNodeServerURL( Data.BattleRecoveryInfo.node_server_url );
                ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus( RealTimeNetworkBattleAgent.MatchingStatus.Prepared );
            }

        }
        /// <summary>
        /// Maps a viewer id to 0 for this user and 1 for anyone else; when first_turn equals
        /// UserViewerID, TurnState becomes 0.
        /// </summary>
        int DecideFirstUser(int id)
        {
            if (id == PlayerStaticData.UserViewerID)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Uses the same comparison as DecideFirstUser but returns a bool.
        /// </summary>
        bool isPlayer(int id)
        {
            if (id == PlayerStaticData.UserViewerID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		void ParseWatchData()
        {
            var first_turn = Data.BattleRecoveryInfo.first_turn;
            // The turn state is set before either side's info is handed to GameMgr.
            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(first_turn);
            var player = parseData(true);
            var opponent = parseData(false);
            GameMgr.GetIns().SettingSelfInfo(player);
            GameMgr.GetIns().SettingOpponentInfo(opponent);
            GameMgr.GetIns ().GetNetworkUserInfoData().SetSelfDeck(Data.BattleRecoveryInfo.deck);
        }
        //プレーヤー情報を生成
        Dictionary<string, object> parseData(bool isPlayer = true)
        {
            // Each key is added once per branch, so Dictionary.Add never meets a duplicate. Both
            // sides share fieldId and seed; only the player carries oppoId, and only the opponent
            // carries battle point, master rank data and the deck.
            var data = new Dictionary<string, object>();
            data.Add("fieldId", Data.BattleRecoveryInfo.field_id);
            data.Add("seed", Data.BattleRecoveryInfo.seed);
            if (isPlayer)
            {
                data.Add("viewerId", Data.BattleRecoveryInfo.viewer_id);
                data.Add("oppoId", Data.BattleRecoveryInfo.opponent_viewer_id);
                data.Add("charaId", Data.BattleRecoveryInfo.chara_id);
                data.Add("sleeveId", Data.BattleRecoveryInfo.sleeve_id);
                data.Add("rank", Data.BattleRecoveryInfo.rank);
                data.Add("degreeId", Data.BattleRecoveryInfo.degree_id);
                data.Add("emblemId", Data.BattleRecoveryInfo.emblem_id);
                data.Add("country_code", Data.BattleRecoveryInfo.country_code);
                data.Add("userName", Data.BattleRecoveryInfo.name);
                data.Add("isOfficial", Data.BattleRecoveryInfo.IsOfficialUser);
            }
            else
            {
                data.Add("viewerId", Data.BattleRecoveryInfo.opponent_viewer_id);
                data.Add("charaId", Data.BattleRecoveryInfo.opponent_chara_id);
                data.Add("sleeveId", Data.BattleRecoveryInfo.opponent_sleeve_id);
                data.Add("rank", Data.BattleRecoveryInfo.opponent_rank);
                data.Add("degreeId", Data.BattleRecoveryInfo.opponent_degree_id);
                data.Add("emblemId", Data.BattleRecoveryInfo.opponent_emblem_id);
                data.Add("country_code", Data.BattleRecoveryInfo.opponent_country_code);
                data.Add("userName", Data.BattleRecoveryInfo.opponent_name);
                data.Add("battlePoint", Data.BattleRecoveryInfo.opponent_battle_point);
                data.Add("isMasterRank", Data.BattleRecoveryInfo.is_opponent_master_rank);
                data.Add("masterPoint", Data.BattleRecoveryInfo.opponent_master_point);
                data.Add("isOfficial", Data.BattleRecoveryInfo.IsOpponentOfficialUser);
                data.Add("deck", Data.BattleRecoveryInfo.opponent_deck);
            }
            return data;
        }
        
    }
}
