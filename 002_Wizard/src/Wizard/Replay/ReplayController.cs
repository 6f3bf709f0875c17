/*
 * Sets up and starts playback of a recorded room battle from Data.ReplayBattleInfo. The
 * constructor marks the game as a replay, picks the room battle type, and builds the owner and
 * visitor players. It then starts a coroutine on UIManager, because this plain class cannot run
 * coroutines itself. That coroutine creates the real-time network battle agent; ReceivedWatch then
 * hands turn order, player info and decks to GameMgr, prepares the matching screen, and waits
 * frame by frame for the battle scene to finish loading. When the battle's opening starts, the
 * replay buttons are shown and a ReplayDataHandler is given the recorded play list.
 */
using Cute;
using Tellalin.Extensions;
using GameDataEditor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.CardControl;
using Wizard.RoomMatch;

namespace Wizard.Replay
{
    /// <summary> リプレイコントローラ </summary>
    public class ReplayController
    {
        /// <summary> ネットワークバトルデータ </summary>
        private NetworkReplayBattleMgr _networkBattleMgr;
        /// <summary> ネットワークデータハンドラ </summary>
        public ReplayDataHandler _replayDataHandler { get; private set; }
        /// <summary> ウェイトタイム </summary>
        private float _constWaitTime;
        /// <summary> リプレイ表示用ディクショナリー </summary>
        private Dictionary<string, object> ReplayLog = new Dictionary<string, object>();
        /// <summary> オーナーのプレイヤーデータ </summary>
        private Player OwnTarget;
        /// <summary> ビジターのプレイヤーデータ </summary>
        private Player OppoTarget;
		/// <summary>
		/// Room-watch matching flow reused for the replay; it becomes the agent's return matching
		/// and drives FirstSetting and GotoBattle.
		/// </summary>
		private Matching m_Matching;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReplayController()
        {
            // The replay flag and battle type are written into GameMgr before the battle agent and
            // scene are created below.
            GameMgr.GetIns().IsReplayBattle = true;
			// Two-pick replays run as ROOMTWOPICK and every other replay as ROOMBATTLE.
			if (Data.ReplayBattleInfo.is_two_pick)
			{
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;				
			}
			else
			{
				GameMgr.GetIns().GetDataMgrIns().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
			}
			m_Matching = new Matching_RoomWatch(UIManager.GetInstance());
            // Replaces the empty dictionary from the field initializer with the recorded play
            // list, which is later passed unchanged to ReplayDataHandler.OnBattleReceived.
            ReplayLog = Data.ReplayBattleInfo.play_list;
            OwnTarget = new ReplayOwner();
            OppoTarget = new ReplayVisitor();
            // ReplayOwner answers IsOwner with true and ReplayVisitor with false, so these two
            // calls fill each player from the plain or the opponent_ fields respectively.
            SetupUserInfo(null, OwnTarget);
            SetupUserInfo(null, OppoTarget);
            UIManager.GetInstance().StartCoroutine(SetUpBattle());
        }

        /// <summary>
        /// リプレイ用バトルシーンをセットアップする
        /// </summary>
        IEnumerator SetUpBattle()
        {
            // Waits for the network battle agent to exist, since the next line writes into it and
            // OnReplayReady later sets its status.
            yield return UIManager.GetInstance().StartCoroutine(ToolboxGame.CreateRealtTimeNetworkBattleAgent());

			ToolboxGame.RealTimeNetworkBattle.returnMatching = m_Matching;

            ReceivedWatch();
        }

        /// <summary>
        /// プレイヤーのデータを設定する
        /// </summary>
        /// <param name="player">オーナーかビジターのデータ</param>
        private void SetupUserInfo(OpenRoomBattleWatchTask.UserInfo reveive, Player player)
        {
            // Only IsOwner chooses the source: the owner side reads the plain ReplayBattleInfo
            // fields and the other side reads their opponent_ counterparts.
            if (player.IsOwner)
            {
                player.ViewerId = Data.ReplayBattleInfo.viewer_id;
                player.Name = Data.ReplayBattleInfo.name;
                player.Emblem = Data.ReplayBattleInfo.emblem_id;
                player.Degree = Data.ReplayBattleInfo.degree_id;
                player.Country = Data.ReplayBattleInfo.country_code;
                player.BattlePoint = Data.ReplayBattleInfo.battle_point;
                player.Rank = Data.ReplayBattleInfo.rank;
                player.IsOfficialUser = Data.ReplayBattleInfo.IsOfficialUser;
            }
            else
            {
                player.ViewerId = Data.ReplayBattleInfo.opponent_viewer_id;
                player.Name = Data.ReplayBattleInfo.opponent_name;
                player.Emblem = Data.ReplayBattleInfo.opponent_emblem_id;
                player.Degree = Data.ReplayBattleInfo.opponent_degree_id;
                player.Country = Data.ReplayBattleInfo.opponent_country_code;
                player.BattlePoint = Data.ReplayBattleInfo.opponent_battle_point;
                player.Rank = Data.ReplayBattleInfo.opponent_rank;
                player.IsOfficialUser = Data.ReplayBattleInfo.IsOpponentOfficialUser;
            }
        }

        /// <summary>
        /// リプレイデータを受け取ります
        /// </summary>
        private void ReceivedWatch()
        {
            // ParseWatchData runs first and relies on the constructor having filled OwnTarget and
            // OppoTarget, since DecideFirstUser and parseData read them.
            ParseWatchData();
            // These calls write the same ReplayBattleInfo values into the players a second time
            // before the matching screen is set up.
            SetupUserInfo(null, OwnTarget);
            SetupUserInfo(null, OppoTarget);
            OnReplayReady();
            UIManager.GetInstance().StartCoroutine(WaitTillBattleCreate());
        }

        /// <summary>
        /// 対戦シーンの生成を待つ
        /// </summary>
        IEnumerator WaitTillBattleCreate()
        {
            // Polls once per frame until the battle manager exists and its battle load reports
            // isLoadEnd; checking each link in order avoids dereferencing a missing manager or
            // loader.
            while (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().m_SBattleLoad == null || !BattleMgrBase.GetIns().m_SBattleLoad.isLoadEnd)
            {
                yield return null;
                continue;
            }

            UIManager.GetInstance().ShowFooterMenu(false);

			m_Matching.GotoBattle();

            // The subscription is added after GotoBattle, so the replay controls and data handler
            // are set up only once the battle's opening begins.
            BattleMgrBase.GetIns().OnStartOpening += delegate(bool flag)
            {
                // The current battle manager must be a NetworkReplayBattleMgr here, because the
                // result of the as-cast is used without a null check.
                _networkBattleMgr = (object)BattleMgrBase.GetIns() as NetworkReplayBattleMgr;
                _networkBattleMgr.ReplayForwardBtn.gameObject.SetActive(true);
                _networkBattleMgr.ReplaySkipBtn.gameObject.SetActive(true);
                _networkBattleMgr.StopReplayBtn.gameObject.SetActive(true);

                // Links the manager back to this controller before the handler is created and
                // starts playing.
                _networkBattleMgr.ReplayController = this;

                // No room connection is passed, and ReplayDataHandler.Setup does not store the
                // room; OnBattleReceived then receives the whole recorded play list in one call.
                _replayDataHandler = new ReplayDataHandler(_networkBattleMgr, null, _constWaitTime);
                _replayDataHandler.OnBattleReceived(ReplayLog);
            };
        }

        /// <summary>
        /// リプレイ表示用のダイアログを表示する
        /// </summary>
        private void OnReplayReady()
        {
            // Shows the matching loading screen and closes the ordinary in-scene loading before
            // the matching flow is set up.
            UIManager.GetInstance().createInSceneLoadingMatching(true);
            UIManager.GetInstance().closeInSceneLoading(true);

            int myClassId = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
            int myDeckId = GameMgr.GetIns().GetDataMgrIns().GetSelectDeckId();
            bool myDefDeck = GameMgr.GetIns().GetDataMgrIns().GetSelectDefDeck();

			// FirstSetting receives the local player's class, deck and default-deck flag read from
			// DataMgr, not values from the replay record.
			m_Matching.FirstSetting(myClassId, myDeckId, myDefDeck);

            // When the agent exists it is put in the OffLine matching status; without an agent
            // this step is skipped.
            if (ToolboxGame.RealTimeNetworkBattle)
            {
                ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.OffLine);
            }
        }

        /// <summary>
        /// 先攻後攻を決定する
        /// </summary>
        /// <param name="id">リプレイの中のView_id</param>
        private int DecideFirstUser(int id)
        {
            // Returns 0 when the first-turn viewer ID is the owner's and 1 for any other ID; e.g.
            // if first_turn equals viewer_id, TurnState becomes 0, and if it equals
            // opponent_viewer_id, it becomes 1.
            if (id == OwnTarget.ViewerId)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 指定したIDがオーナーのものかを返す
        /// </summary>
        private bool isOwner(int id)
        {
            // Any ID that is not the owner's, including an unknown one, counts as not the owner.
            if (id == OwnTarget.ViewerId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// リプレイ情報を渡す
        /// </summary>
        private void ParseWatchData()
        {
            int firstID = Data.ReplayBattleInfo.first_turn;
            // TurnState takes the 0 or 1 from DecideFirstUser, which depends on OwnTarget.ViewerId
            // already being set.
            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(firstID);

            // Builds one matching-code dictionary per side; both share fieldId and seed and differ
            // in viewer, character, sleeve and profile values.
            Dictionary<string, object> ownCode = parseData(OwnTarget);
            Dictionary<string, object> oppoCode = parseData(OppoTarget);

            GameMgr.GetIns().SettingSelfInfo(ownCode);
            GameMgr.GetIns().SettingOpponentInfo(oppoCode);

            // Decks come straight from the replay record rather than from the Player objects.
            GameMgr.GetIns().GetNetworkUserInfoData().SetSelfDeck(Data.ReplayBattleInfo.deck);
            GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(Data.ReplayBattleInfo.opponent_deck);
        }

        /// <summary>
        /// リプレイ情報とプレイヤー情報をまとめて、バトル開始時アクションセットで使用可能な状態にする
        /// </summary>
        /// <param name="player">オーナーかビジターのデータ</param>
        /// <returns>matchingCode converted from Watch log</returns>
        private Dictionary<string, object> parseData(Player player)
        {
            // A fresh dictionary is made on each call, so every ContainsKey check below is false
            // and each key is added exactly once.
            System.Collections.Generic.Dictionary<string, object> matchingCode = new Dictionary<string, object>();

            //common data
            string fieldIdData = "fieldId";
            if (!matchingCode.ContainsKey(fieldIdData))
            {
                matchingCode.Add(fieldIdData, Data.ReplayBattleInfo.field_id);
            }

            string seedData = "seed";
            if (!matchingCode.ContainsKey(seedData))
            {
                matchingCode.Add(seedData, Data.ReplayBattleInfo.seed);
            }

            // The side decides which ReplayBattleInfo fields supply viewerId, charaId and
            // sleeveId; both sides use the same key names, so the result fits SettingSelfInfo and
            // SettingOpponentInfo alike.
            if (player.IsOwner == true)
            {
                string ownerViewerIdData = "viewerId";
                if (!matchingCode.ContainsKey(ownerViewerIdData))
                {
                    matchingCode.Add(ownerViewerIdData, Data.ReplayBattleInfo.viewer_id);
                }

                string ownerCharaIdData = "charaId";
                if (!matchingCode.ContainsKey(ownerCharaIdData))
                {
                    matchingCode.Add(ownerCharaIdData, Data.ReplayBattleInfo.chara_id);
                }

                string ownerSleeveIdData = "sleeveId";
                if (!matchingCode.ContainsKey(ownerSleeveIdData))
                {
                    matchingCode.Add(ownerSleeveIdData, Data.ReplayBattleInfo.sleeve_id);
                }
            }
            else
            {
                string visitorViewerIdData = "viewerId";
                if (!matchingCode.ContainsKey(visitorViewerIdData))
                {
                    matchingCode.Add(visitorViewerIdData, Data.ReplayBattleInfo.opponent_viewer_id);
                }

                string visitorCharaIdData = "charaId";
                if (!matchingCode.ContainsKey(visitorCharaIdData))
                {
                    matchingCode.Add(visitorCharaIdData, Data.ReplayBattleInfo.opponent_chara_id);
                }

                string visitorSleeveIdData = "sleeveId";
                if (!matchingCode.ContainsKey(visitorSleeveIdData))
                {
                    matchingCode.Add(visitorSleeveIdData, Data.ReplayBattleInfo.opponent_sleeve_id);
                }
            }
            #region data

            // From here the values come from the Player object filled by SetupUserInfo rather than
            // directly from ReplayBattleInfo.
            string rankData = "rank";
            if (!matchingCode.ContainsKey(rankData))
            {
                matchingCode.Add(rankData, player.Rank);
            }

            string degreeIdData = "degreeId";
            if (!matchingCode.ContainsKey(degreeIdData))
            {
                matchingCode.Add(degreeIdData, player.Degree);
            }

            string emblemIdData = "emblemId";
            if (!matchingCode.ContainsKey(emblemIdData))
            {
                matchingCode.Add(emblemIdData, player.Emblem);
            }

            string countryData = "country_code";
            if (!matchingCode.ContainsKey(countryData))
            {
                // A null country code is stored as an empty string, so this key always holds a
                // non-null string; userName below does the same.
                matchingCode.Add(countryData, string.IsNullOrEmpty(player.Country) ? string.Empty : player.Country);
            }

            string userNameData = "userName";
            if (!matchingCode.ContainsKey(userNameData))
            {
                matchingCode.Add(userNameData, string.IsNullOrEmpty(player.Name) ? string.Empty : player.Name);
            }

            string isOfficialData = "isOfficial";
            if (!matchingCode.ContainsKey(isOfficialData))
            {
                matchingCode.Add(isOfficialData, player.IsOfficialUser);
            }
            #endregion
            return matchingCode;
        }
    }
}
