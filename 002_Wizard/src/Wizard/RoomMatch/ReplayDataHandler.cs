/*
 * Plays back a recorded battle log by stocking its entries and feeding them in sequence order to
 * the battle's network receiver, at most one per frame after a computed delay.
 * ParseBattleWatchData copies playlist entries into the stock manager and tracks the highest
 * sequence number. StockDataPlayer is started in Setup on UIManager and ended by Stop; it loops
 * forever, waiting while the agent is not ready or the replay is paused. The pause, step-forward
 * and skip flags on NetworkReplayBattleMgr are read and cleared inside that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.RoomMatch;
using Tellalin.Extensions;
using UnityEngine;

namespace Wizard.RoomMatch
{
    /// <summary> リプレイ用のデータハンドラ </summary>
    public class ReplayDataHandler : WatchDataHandler
    {
        /// <summary> リプレイネットワークマネージャ </summary>
        private NetworkReplayBattleMgr _networkReplayBattleMgr;

        /// <summary>
        /// セットアップ
        /// </summary>
        public ReplayDataHandler(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime):base(nBattleMgr, room, waitTime)
        {
        }

        protected override void Setup(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
        {
            _networkBattleMgr = nBattleMgr;
            _constWaitTime = waitTime;

            _networkReplayBattleMgr = (object)BattleMgrBase.GetIns() as NetworkReplayBattleMgr;

            // The coroutine handle is kept so Stop can pass it to StopCoroutine on the same
            // UIManager.
            _coroutineInBattle = UIManager.GetInstance().StartCoroutine(StockDataPlayer());
        }

        /// <summary>
        /// ストップ
        /// </summary>
        public override void Stop()
        {
            UIManager.GetInstance().StopCoroutine(_coroutineInBattle);
        }

        protected override void ParseBattleWatchData(Dictionary<string, object> received)
        {
            object playList;
            // A missing playlist key, or a value that is not a List<object>, leaves the stock
            // untouched.
            if (received.TryGetValue("playlist", out playList))
            {
                List<object> playlist = playList as List<object>;

                if (playlist != null)
                {
                    //play listにあるデータをデータストックマネージャーに入れていく
                    for (int i = 0; i < playlist.Count; i++)
                    {
                        // Each entry must be a dictionary whose seq value parses as an int;
                        // int.Parse throws otherwise.
                        Dictionary<string, object> scoreDic = playlist[i] as Dictionary<string, object>;

                        int resevseNum = int.Parse(scoreDic["seq"].ToString());

                        // Keeps the highest sequence seen; e.g. entries with seq 3, 1 and 2 leave
                        // receivedMaxSequenceNum at 3 if it started below that.
                        if (receivedMaxSequenceNum < resevseNum)
                        {
                            receivedMaxSequenceNum = int.Parse(scoreDic["seq"].ToString());
                        }

                        // Only entries accepted by CheckStockData are stocked, but the maximum
                        // sequence is updated even for rejected ones.
                        if (stockReceiveMessageMgr.CheckStockData(scoreDic) == true){
                            stockReceiveMessageMgr.StockData(scoreDic);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overridden with an empty body, so the replay handler performs no connection check.
        /// </summary>
        protected override void CheckConnection()
        {

        }

        /// <summary>
        /// PLAY LISTのデータを再生する
        /// </summary>
        protected override System.Collections.IEnumerator StockDataPlayer()
        {
            while (true)
            {
                // Waits while the agent exists but is not ready to play received data; with no
                // agent at all, this gate is skipped.
                if (ToolboxGame.RealTimeNetworkBattle && !ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk())
                {
                    yield return null;
                    continue;
                }

                Dictionary<string, object> frontData = stockReceiveMessageMgr.GetFrontData();

                // While isStopReplay is set, nothing is played unless a forward step is requested.
                if(frontData != null && _networkReplayBattleMgr != null && _networkReplayBattleMgr.isStopReplay)
                {
                    if (!_networkReplayBattleMgr.isForwardReplay)
                    {
                        yield return null;
                        continue;
                    }
                    else
                    {
                        string keyReplay = frontData.FirstOrDefault(f => f.Key == DATA_PARAM_URI).Value.ToString();
                        RealTimeNetworkBattleAgent.NetworkDataURI uriReplay = (RealTimeNetworkBattleAgent.NetworkDataURI)Enum.Parse(typeof(RealTimeNetworkBattleAgent.NetworkDataURI), keyReplay);
                        // A forward step keeps its flag through TurnEnd and BattleStart entries
                        // and clears it on the first other entry, so the next paused iteration
                        // waits again.
                        if(uriReplay != RealTimeNetworkBattleAgent.NetworkDataURI.TurnEnd &&
                            uriReplay != RealTimeNetworkBattleAgent.NetworkDataURI.BattleStart)
                        {
                            _networkReplayBattleMgr.isForwardReplay = false;
                        }
                    }
                }

                // Plays only the entry that directly follows the last played sequence; e.g. with
                // SequenceAlreadyNumber 4, an entry with sequence 5 plays while one with 6 keeps
                // waiting.
                if (frontData != null && stockReceiveMessageMgr.GetSequenceNumber(frontData) == stockReceiveMessageMgr.SequenceAlreadyNumber + 1)
                {
                    float waitTime = GetCulculateWaitTime();
                    yield return new WaitForSeconds(waitTime);

                    // Whether the entry is the owner's action is decided from its viewer ID.
                    bool isPlayer = isOwner(frontData[DATA_PARAM_VID].ToString());

                    string key = frontData.FirstOrDefault(f => f.Key == DATA_PARAM_URI).Value.ToString();

                    // The URI string must name a NetworkDataURI member; Enum.Parse throws
                    // otherwise.
                    RealTimeNetworkBattleAgent.NetworkDataURI uri = (RealTimeNetworkBattleAgent.NetworkDataURI)Enum.Parse(typeof(RealTimeNetworkBattleAgent.NetworkDataURI), key);

                    //リプレイスキップ中にターン終了かバトル終了が来たらスキップ状態を解除
                    if(_networkReplayBattleMgr != null && _networkReplayBattleMgr.isSkipReplay)
                    {
                        // A turn end or battle finish ends skip mode through ResetSkipStatus.
                        if(uri == RealTimeNetworkBattleAgent.NetworkDataURI.TurnEnd ||
                            uri == RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish)
                        {
                            _networkReplayBattleMgr.ResetSkipStatus();
                        }
                    }

                    // Once the battle result is showing, entries are no longer dispatched, but
                    // they are still marked as played and removed below.
                    if (!_networkReplayBattleMgr.m_BattleResultControl.IsResultOn)
                    {
                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(uri, true, frontData, isPlayer, this);
                    }

                    // Advancing the played sequence before removal lets the next entry pass the
                    // sequence check on a later frame.
                    stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);
                    stockReceiveMessageMgr.RemoveSelectData(frontData);
                }
                yield return null;
            }
        }
    }
}
