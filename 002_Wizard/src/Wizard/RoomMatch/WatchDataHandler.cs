/*
 * Receives watch packets, stocks their playlist entries in a StockReceiveMgr keyed by "seq", and
 * replays them strictly in sequence order. The replay coroutine is started by Setup on the room's
 * NetworkAgent and runs until Stop. Each entry is paced by GetCulculateWaitTime, refreshes the
 * disconnect and leave checkers, and goes to the battle receiver. It is then marked as played and
 * removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Watch data handler.
	/// データの受信、データの分解、データの挿し込みを行う
	/// </summary>
	public class WatchDataHandler
	{
		#region public Props
		/// <summary>
		/// 受信最大数を取得する
		/// これが単純に最大集約ポイントとして使える
		/// </summary>
		/// <value>The max received data.</value>
		public int receivedMaxSequenceNum { get; protected set; }
		#endregion
		
		#region protected 
		protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr("seq");
		protected bool isEmitEnterRoom;
		protected NetworkWatchBattleMgr _networkBattleMgr;
		protected RoomConnectController _room;
		protected Coroutine _coroutineInBattle;
		/// <summary>
		/// This is the target interval in seconds between replayed entries.
		/// </summary>
		protected float _constWaitTime;
		/// <summary>
		/// Holds the time of the previous pacing call, so the first call measures from 0.
		/// </summary>
		protected float _oldCurrentLocalTime;
		protected const string DATA_PARAM_VID = "vid"; //Viwer Id
		protected const string DATA_PARAM_URI = "uri";
		protected const string DATA_PARAM_TIME = "time";
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Wizard.RoomMatch.WatchDataHandler"/> class.
		/// </summary>
		/// <param name="nBattleMgr">Networkデータをコントロールするクラスインスタンス.</param>
		public WatchDataHandler (NetworkWatchBattleMgr nBattleMgr,RoomConnectController room,float waitTime)
		{
			Setup (nBattleMgr,room,waitTime);
		}
		
		protected virtual void Setup (NetworkWatchBattleMgr nBattleMgr,RoomConnectController room,float waitTime)
		{
			_networkBattleMgr = nBattleMgr;
			_room = room;
			_constWaitTime = waitTime;
			// The coroutine starts at construction, so polling begins before the constructor
			// returns.
			_coroutineInBattle = _room.NetworkAgent.StartCoroutine (StockDataPlayer ());
		}
		
		public virtual void Stop ()
		{
			// If there is no room, the coroutine is stopped through the UIManager instance
			// instead.
			if (_room != null) {
				_room.NetworkAgent.StopCoroutine (_coroutineInBattle);
			}else{
				UIManager.GetInstance().StopCoroutine(_coroutineInBattle);
			}
		}
		
		protected virtual void CheckConnection ()
		{
			// Any received packet counts as a sign of life, so the disconnect notice is hidden and
			// its checker is restarted.
			if (_networkBattleMgr.watcherDisconnectChecker.isDisp) {
				_networkBattleMgr.watcherDisconnectChecker.EraseDisp ();
			}
			_networkBattleMgr.watcherDisconnectChecker.StartChecker ();
			
		}
		
		public void OnBattleReceived (Dictionary<string, object> received)
		{
			CheckConnection ();
			// Only "Watch" is parsed. The "uri" key must exist, because the dictionary indexer
			// throws otherwise.
			switch (received [DATA_PARAM_URI].ToString ()) {
			case "Watch":
				ParseBattleWatchData (received);
				break;
			}
			
		}
		
		protected virtual void ParseBattleWatchData (Dictionary<string, object> received)
		{
			object playlist;

			if(received.TryGetValue ("playlist", out playlist))
			{
				List<object> list = playlist as List<object>;
				if( list != null )
				{

					for(int i = 0; i < list.Count; i++)
					{
						Dictionary<string, object> item = list[i] as Dictionary<string, object>;
						// Every item must be a dictionary with a numeric "seq".
						int seqNo = System.Convert.ToInt32(item["seq"]);
						// The maximum is tracked for every item, including items that are not
						// stocked.
						if (receivedMaxSequenceNum < seqNo) {
							receivedMaxSequenceNum = System.Convert.ToInt32 (item ["seq"]);
						}
						// Only items accepted by CheckStockData are stocked.
						if (stockReceiveMessageMgr.CheckStockData (item)) {
							stockReceiveMessageMgr.StockData (item);
						}
					
					}

				}
				return;
			}
		}
		
		public int GetWatchSequenceNum ()
		{
			return stockReceiveMessageMgr.GetMaxSequenceNumber ();
		}
		
		public int GetCurrentSequenceNumber ()
		{
			return stockReceiveMessageMgr.SequenceAlreadyNumber;
		}
		
		protected virtual IEnumerator StockDataPlayer ()
		{

			while (true) {
				if (ToolboxGame.RealTimeNetworkBattle) {
					// When the first check fails, the disconnect checker starts. When the second
					// fails, this frame is skipped.
					if (!ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk (null,true)) {
						_networkBattleMgr.watcherDisconnectChecker.StartChecker ();
					}
					if (!ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk (null,false)) {
						yield return null;
						continue;
					}
				}
				Dictionary<string, object> checkData = stockReceiveMessageMgr.GetFrontData ();
				
				// Only the entry right after the last played one is replayed. For example, with 7
				// played and a front of 9, the loop waits every frame until 8 arrives.
				if (checkData != null 
					&& stockReceiveMessageMgr.GetSequenceNumber (checkData) == (stockReceiveMessageMgr.SequenceAlreadyNumber + 1)) {
					
					float waitTime = GetCulculateWaitTime ();
					yield return new WaitForSeconds (waitTime);
					
					_networkBattleMgr.watcherDisconnectChecker.StartChecker();
					bool isPlayer = isOwner (checkData [DATA_PARAM_VID].ToString ());
					string key = checkData [DATA_PARAM_URI].ToString ();
					RealTimeNetworkBattleAgent.NetworkDataURI uri = 
						(RealTimeNetworkBattleAgent.NetworkDataURI)System.Enum.Parse (typeof(RealTimeNetworkBattleAgent.NetworkDataURI),key);  
					//離脱状態のパケットだったら離脱監視開始
					if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.OppoDisconnect) {
						if (!_networkBattleMgr.watcherLeaveChecker.IsStarted ()) {
							_networkBattleMgr.watcherLeaveChecker.StartChecker ();
						}
					}else{
						_networkBattleMgr.watcherLeaveChecker.FinishChecker ();
					}
					if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish || uri == RealTimeNetworkBattleAgent.NetworkDataURI.Retire) {
						_networkBattleMgr.BattleFinishToStopIntervalChecker();
					}
					_networkBattleMgr.GetNetworkBattleReceiver ().ReceivedMessage (uri, true, checkData, isPlayer, this);
					// The sequence counter is advanced and the entry removed only after dispatch,
					// so the next frame looks for the following number.
					stockReceiveMessageMgr.UpdateSequenceAlreadyNumber (checkData);
					stockReceiveMessageMgr.RemoveSelectData (checkData);
					
				}
				
				yield return null;
			}
		}
		
		protected float GetCulculateWaitTime ()
		{
			// Measures the elapsed time between consecutive calls, which includes the previous
			// wait.
			float time = TimeUtil.GetAbsoluteTime ().Second - _oldCurrentLocalTime;
			_oldCurrentLocalTime = TimeUtil.GetAbsoluteTime ().Second;
			// The result is clamped to between 0 and 2 seconds. With a wait time of 1, an elapsed
			// 0.3 gives 0.7 and an elapsed 1.5 gives 0.
			float retTime = _constWaitTime - time;
			if (retTime <= 0) {
				retTime = 0;
			} else if (retTime > 2) {
				retTime = 2;
			}
			return retTime;
		}
		
		public bool isOwner (string idStr)
		{
			// Convert.ToInt32 throws if the viewer id string is not numeric.
			if (System.Convert.ToInt32 (idStr) == GameMgr.GetIns ().GetNetworkUserInfoData ().GetSelfViewerId ()) {
				return true;	
			} else {
				return false;
			}	
		}
	}
}
