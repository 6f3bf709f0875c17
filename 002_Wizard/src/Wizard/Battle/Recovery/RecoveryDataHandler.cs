/*
 * Replays a reconnecting network battle from server-sent event history, then from a locally
 * recorded operation log. The constructor reads recovery_network.json if it exists and starts a
 * coroutine. That coroutine plays Watch playlist entries, which OnBattleReceived stocks, strictly
 * in sequence order. Playback ends when the played number equals GetWatchSequenceNum or a
 * battle-ending event is played. The field is then rebuilt, recovery end is sent and, when
 * required, its ack is awaited for up to TIMEOUT_TIME seconds. Finally, end-state effects, turn
 * state and replay of the recorded operations are queued, and the turn timer is shortened by the
 * time measured from event timestamps.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using LitJson;
using Wizard.Battle.View.Vfx;
using Wizard.Battle;
using Wizard.Battle.View;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Its fields are shared between the playback coroutine, the ack handlers and the timeout
	/// coroutine, so the order in which they are set matters. _hasSequenceUri and _isPlayerSend are
	/// written during playback and read only after playback has finished.
	/// </summary>
	public class RecoveryDataHandler
	{
		/// <summary> データのキー:ビュワーIDまで </summary>
		protected const string DATA_PARAM_VID = "vid"; 
		/// <summary> データの規定動作で必須のキー:アクションまで </summary>
		protected const string DATA_PARAM_URI = "uri";
		/// <summary> データの送信完了時間のキー </summary>
		protected const string DATA_PARAM_TIME = "time";
		///<summary> resume responseが来なかった時、緊急脱出するまでの時間(秒) </summary>
		private const int TIMEOUT_TIME = 10;
		/// <summary> recovery_auto.jsonのキー値:「operation」内のデータにアクセス </summary>
		private const string RECOVERY_KEY = "operations";
		/// <summary> recovery_auto.jsonのキー値:１アクション内にある全データにアクセス </summary>
		private const string OPERATION_KEY = "operation";
		/// <summary> recovery_auto.jsonのキー値:「play」データにアクセス </summary>
		private const string SEQ_KEY = "seq";
		/// <summary> recovery_auto.jsonのキー値:「play」データにアクセス </summary>
		private const string PLAY_KEY = "play";
		/// <summary> recovery_auto.jsonのキー値:「index」内のデータにアクセス </summary>
		private const string INDEX_KEY = "index";
		/// <summary> recovery_auto.jsonのキー値:「skill_target」内のデータにアクセス </summary>
		private const string SKILL_TARGET_KEY = "skill_target";
		/// <summary> recovery_auto.jsonのキー値:「target」内のデータにアクセス </summary>
		private const string TARGET_KEY = "target";
		/// <summary> recovery_auto.jsonのキー値:「attack」内のデータにアクセス </summary>
		private const string ATTACK_KEY = "attack";
		/// <summary> recovery_auto.jsonのキー値:「evolve」内のデータにアクセス </summary>
		private const string EVOLVE_KEY = "evolve";
		/// <summary> recovery_auto.jsonのキー値:「mulligan」内のデータにアクセス </summary>
		private const string MULLIGAN_KEY = "mulligan";
		/// <summary> recovery_auto.jsonのキー値:「抜いたカード名」内のデータにアクセス </summary>
		private const string MULLIGAN_ABANDON = "abandoned_cards";
		/// <summary> recovery_auto.jsonのキー値:「turn_end」内のデータにアクセス </summary>
		private const string TURN_END_KEY = "turn_end";
		/// <summary> 時記カード設置完了をオーナー側に送ったかどうか </summary>
		protected bool isEmitEnterRoom;
		/// <summary> バトル中に使用する変数 </summary>
		protected NetworkStandardBattleMgr _networkBattleMgr;
		/// <summary> 待ち中にコルーチンをストップするのに必要 </summary>
		protected Coroutine _coroutineInBattle;
		/// <summary> 通信待ち間隔 </summary>
		protected float _constWaitTime;
		/// <summary> 再起動完了を伝えるためのコールバック </summary>
		public event Action OnCompleteRecovery;
		/// <summary> 受けたシーケンス番号 </summary>
		public int receivedMaxSequenceNum { get; protected set; }
		/// <summary> 再起動時に使うシーケンスのキューを処理するクラス </summary>
		protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr(SEQ_KEY);
		/// <summary> 最後に処理したアクションのURI </summary>
		private RealTimeNetworkBattleAgent.NetworkDataURI _hasSequenceUri;
		/// <summary> オーナーが送るのかのフラグ </summary>
		private bool _isPlayerSend;
		/// <summary> resume emit responseを待つ間のコルーチン </summary>
		private Coroutine _timeOutCoroutine;
		/// <summary><see cref="_firstTime"/>が初めて設定されたかどうかのフラグ</summary>
		bool isFirstTimeSet;
		/// <summary>初めてターン開始した時間</summary>
		DateTime _firstTime;
		/// <summary>１番最後のデータを受け取った時間</summary>
		DateTime _lastTime;
		/// <summary>過ぎた時間</summary>
		float _pastTime = 0;
		/// <summary> ディレクトリからのデータを取得するための変数 </summary>
		private JsonData jsonObject;
		/// <summary><see cref="CheckNoAction"/>で設定されて、残ってるタイマーから経過時間を差し引ける。</summary>
		bool isTurnStartWithNoAction;
		/// <summary> 《mulligan》で抜いたカードの名前を保存 </summary>
		private List<object> _mulliganList = new List<object>();
		/// <summary> 切断時点のアクション回数 </summary>
		private int playIndex;
		/// <summary> 記録ログの同期完了時のコールバック </summary>
		private Action OnFinishRecoveryLogSync;

		/// <summary>
		/// 再起動のためのコンストラクタ
		/// </summary>
		public RecoveryDataHandler(NetworkStandardBattleMgr nBattleMgr, float waitTime, Action onFinishRecoveringData, Action onFinishRecoveryLogSync)
		{
			// The callback is stored before the file check, so it is assigned whether or not the
			// recovery file exists.
			OnFinishRecoveryLogSync = onFinishRecoveryLogSync;
			// When this file is absent, jsonObject stays null and no playback coroutine is
			// started; RecoveryCreateRegisterAction checks for that null.
			string path = OperationRecorderBase.RecordDirectoryPath + "recovery_network.json";

			// 再起動を実行するファイルが存在する場合
			if (System.IO.File.Exists(path))
			{
				// The parsed object is read again only in RecoveryCreateRegisterAction, under the
				// "operations" key.
				jsonObject = RecoveryOperationInfo.ReadRecoveryFile(path);
				Setup(nBattleMgr, waitTime, onFinishRecoveringData);
				return;
			}

			// 再起動失敗ダイアログ
			RecoveryManagerBase.OpenRecoveryFailedDialog();
		}
		
		/// <summary>
		/// 基本構造
		/// </summary>
		private void Setup(NetworkStandardBattleMgr nBattleMgr, float waitTime, Action onFinishRecoveringData)
		{
			_networkBattleMgr = nBattleMgr;
			
			_constWaitTime = waitTime;

			// The handle is kept so that Stop can end this endless loop; the coroutine runs on the
			// BattleCoroutine instance, and Stop uses the same instance.
			_coroutineInBattle = BattleCoroutine.GetInstance().StartCoroutine(StockDataPlayer(onFinishRecoveringData));	// シーケンス番号通りデータをプレイ
		}

		/// <summary>
		/// バトルを終了する時のメソッド
		/// </summary>
		public virtual void Stop()
		{
			// シーケンス番号通りデータをプレイするコルーチンをストップ
			BattleCoroutine.GetInstance().StopCoroutine(_coroutineInBattle);
		}

		/// <summary>
		/// イベント受信後にシリアライズ前の状態でサーバーから受信した値を使って再度表示させる
		/// </summary>
		public void OnBattleReceived(Dictionary<string, object> received)
		{
			// uriを前面に出し、その内容によって処理を分けた方がいいと判断
			switch(received[DATA_PARAM_URI].ToString())
			{
			// 再起動させるためにキューにイベントデータを保存
			case "Watch":
				// Only the "Watch" uri is handled; any other uri falls through the switch and is
				// ignored. A missing uri key throws from the dictionary indexer.
				ParseBattleWatchData(received);
				break;
			}
		}
		
		/// <summary>
		/// Watchイベントからきたデータからリプレイに使うデータをキューに保存する部分
		/// </summary>
		private void ParseBattleWatchData(Dictionary<string, object> received)
		{
			object receivedObj;
			// If there is no "playlist" key, or its value is not a List<object>, nothing is
			// stocked.
			if (received.TryGetValue("playlist", out receivedObj))
			{
				var listObj         = receivedObj as List<object>;
				if (listObj  != null)
				{
					for (int i = 0; i < listObj.Count; i++)
					{
						// 復元するためのシーケンスをキューに保存
						Dictionary<string, object> receivedData = listObj[i] as Dictionary<string, object>;
						// The sequence number is parsed from the entry's string form, so a
						// non-numeric seq throws here.
						var sequenceNumber = int.Parse(receivedData[SEQ_KEY].ToString());
						// 受け取った最大のシーケンス番号を保存
						if (receivedMaxSequenceNum < sequenceNumber) {receivedMaxSequenceNum = int.Parse(receivedData[SEQ_KEY].ToString());}
                        
						// Only entries accepted by CheckStockData enter the queue that
						// StockDataPlayer reads.
						if (stockReceiveMessageMgr.CheckStockData(receivedData))
						{
							stockReceiveMessageMgr.StockData(receivedData);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Watchで受け取ったメッセージの最大シーケンス番号を返す
		/// </summary>
		public int GetWatchSequenceNum()
		{
			// This is the value StockDataPlayer compares with the last played number to decide
			// that playback has reached the end.
			return stockReceiveMessageMgr.GetMaxSequenceNumber();
		}

		/// <summary>
		/// 再生済みの一番最後のシーケンス番号を取得
		/// </summary>
		public int GetCurrentSequenceNumber()
		{
			return stockReceiveMessageMgr.SequenceAlreadyNumber;
		}
        
		/// <summary>
		/// 再起動設定した通りのシーケンスを番号通りにプレイする部分
		/// </summary>
		protected virtual IEnumerator StockDataPlayer(Action onFinishRecoveringData)
		{
			// The loop never exits by itself; it is ended by Stop, which CompleteRecovery calls
			// once playback is finished.
			while (true)
			{
				// もし切断中のプレイヤーが存在してる場合はプレーヤーの応答を待つことになっているので、受信待機状態で動作する
				if (ToolboxGame.RealTimeNetworkBattle != null && !ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk())
				{
					// While the agent reports it cannot play received data, the coroutine idles
					// without consuming the queue.
					yield return null;
					continue;

                }
                
				// 最後まで再生したら処理停止
				if (stockReceiveMessageMgr.SequenceAlreadyNumber == GetWatchSequenceNum()) { CallRecoveryFinish(onFinishRecoveringData, true); }

				// A null front means the queue is empty for now, so the loop waits a frame for
				// more Watch data.
				Dictionary<string, object> selectData = stockReceiveMessageMgr.GetFrontData();
				
				// nullの場合はキューにないので、キューに来るまで処理を止める
				
				if (selectData == null) {yield return null;continue;}

				// This keeps playback strictly consecutive. For example, if 5 is the last played
				// number and the front entry has seq 7, the loop keeps waiting until an entry with
				// seq 6 is at the front.
				if (stockReceiveMessageMgr.GetSequenceNumber(selectData) != stockReceiveMessageMgr.SequenceAlreadyNumber + 1)
				{
				    yield return null;
				    continue;
				}

				// イベントのURIを取得して受信処理を実行させる
				bool isPlayer = isOwner(selectData[DATA_PARAM_VID].ToString());
				// The uri string must match a NetworkDataURI member name exactly, because
				// Enum.Parse throws on anything else.
				string uriString = selectData[DATA_PARAM_URI].ToString();
				RealTimeNetworkBattleAgent.NetworkDataURI uri = (RealTimeNetworkBattleAgent.NetworkDataURI) Enum.Parse(typeof(RealTimeNetworkBattleAgent.NetworkDataURI), uriString);
                
				// 受け取った時間を記録
				RecordLogTime(selectData, uri);

				// 最終アクション権がプレイヤーではないのを確認
				CheckNoAction(isPlayer, uri);

                    
				// ChatStamp entries are not replayed through the receiver; they only add to the
				// player's stamp count in the else branch.
				if (uri != RealTimeNetworkBattleAgent.NetworkDataURI.ChatStamp)
				{
					// OppoDisconnect, RecoveryStart, RecoveryEnd, OppoConnect以外のアクションを最後のアクションとして記録
					if (uri != RealTimeNetworkBattleAgent.NetworkDataURI.OppoDisconnect && 
					    uri != RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryStart && 
					    uri != RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryEnd && 
					    uri != RealTimeNetworkBattleAgent.NetworkDataURI.OppoConnect)
					{
						// Connection and recovery control events do not overwrite the last action.
						// This makes _hasSequenceUri and _isPlayerSend describe the last real game
						// action, which AckEmitRecoveryEnd branches on.
						_hasSequenceUri = uri;
						_isPlayerSend = isPlayer;
					}
						
					// Resetting on the player's own TurnStart, together with AddPlayCount on
					// stamps below, rebuilds the stamp count for the current turn.
					if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart)
					{
						if (isPlayer)
						{
							// プレイヤーがターン開始する場合はカウントを0初期化
							_networkBattleMgr.BattlePlayer.PlayerEmotion.ResetPlayCount();
						}
					}
					
					// WatchのPlaylistから得たデータをプレイ
					_networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(uri, true, selectData, isPlayer);

					// Battle-ending actions finish recovery with waitForAck false, so
					// AckEmitRecoveryEnd runs straight away instead of waiting for a server ack.
					if (_hasSequenceUri == RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish ||
					    _hasSequenceUri == RealTimeNetworkBattleAgent.NetworkDataURI.Retire ||
					    _hasSequenceUri == RealTimeNetworkBattleAgent.NetworkDataURI.SpecialWin)
					{
						CallRecoveryFinish(onFinishRecoveringData, false);
					}
				}
				// チャットスタンプを処理する区間
				else
				{
					// プレイヤーのスタンプ使用回数をカウント
					if (isPlayer)
					{
						// Only stamps sent by this client's viewer are counted.
						_networkBattleMgr.BattlePlayer.PlayerEmotion.AddPlayCount();
					}
				}

				// キューのpositionを現在のシーケンス番号で更新
				stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(selectData);
					
				// 処理済みのデータをキューから削除
				stockReceiveMessageMgr.RemoveSelectData(selectData);
					
				// One event is processed per frame.
				yield return null;
			}
		}

		/// <summary>
		/// プレイヤーが最終アクバト保持者ではないのを確認
		/// </summary>
		private void CheckNoAction(bool isPlayer, RealTimeNetworkBattleAgent.NetworkDataURI uri)
		{
			// Only the player's own events change the flag, and connection and recovery control
			// events are ignored. The flag ends up true exactly when the player's last counted
			// event was TurnStart. For example, TurnStart followed by a Play leaves it false.
			if (isPlayer)
			{
				if (uri != RealTimeNetworkBattleAgent.NetworkDataURI.OppoDisconnect &&
				    uri != RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryStart &&
				    uri != RealTimeNetworkBattleAgent.NetworkDataURI.RecoveryEnd &&
				    uri != RealTimeNetworkBattleAgent.NetworkDataURI.OppoConnect)
				{
					// ターン開始後プレイヤーがアクションしてない場合は経過時間をタイマーから引く
					if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart)
					{isTurnStartWithNoAction = true;}
					else
					{isTurnStartWithNoAction = false;}
				}
			}
		}
		
		/// <summary>
		/// 経過時間も記録
		/// </summary>
		private void RecordLogTime(Dictionary<string, object> selectData, RealTimeNetworkBattleAgent.NetworkDataURI uri)
		{
		    // Entries without a time field leave both timestamps unchanged.
		    if (selectData.ContainsKey(DATA_PARAM_TIME))
		    {
                // マリガンしてる時は一番最初のデータを初めてのデータにする
                if (!_networkBattleMgr._recoveryController.IsMariganFinished)
                {
                    // Before the mulligan finishes, only the first timed entry sets _firstTime;
                    // later ones are ignored because of isFirstTimeSet.
                    if (!isFirstTimeSet)
                    {
                        isFirstTimeSet = true;
                        _firstTime = GetCulculateWaitTime(Double.Parse(selectData[DATA_PARAM_TIME].ToString()));
                    }
                }
                // マリガン終わった後はready, turnstartされると初めてのデータに
                else
                {
                    // After the mulligan, each TurnStart or Ready overwrites _firstTime, so it
                    // ends up as the timestamp of the latest such event played.
                    if (uri == RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart || uri == RealTimeNetworkBattleAgent.NetworkDataURI.Ready)
                    {
                        isFirstTimeSet = true;
                        _firstTime = GetCulculateWaitTime(Double.Parse(selectData[DATA_PARAM_TIME].ToString()));
                    }
                }
                // _lastTime follows every timed entry; OpenRecovery measures the span from
                // _firstTime to this value.
                _lastTime = GetCulculateWaitTime(Double.Parse(selectData[DATA_PARAM_TIME].ToString()));
	        }
		}

		/// <summary>
		/// データの再生が終わった後の処理
		/// </summary>
		private void CallRecoveryFinish(Action onFinishRecoveringData, bool waitForAck)
		{
			// The caller's callback fires before the field and hand are rebuilt; CompleteRecovery
			// runs only as the completion callback of SetupFieldAndHandAfterRecovery.
			onFinishRecoveringData.Call();
			_networkBattleMgr.SetupFieldAndHandAfterRecovery(() => CompleteRecovery(waitForAck));
		}

		/// <summary>
		/// 再起動の動作完了後の処理
		/// </summary>
		private void CompleteRecovery(bool waitForAck)
		{
			//余分な再生フレームが存在した際、ここで止める
			Stop();
			
			// Local recovery end is applied before the end notice is sent to the server.
			_networkBattleMgr.RecoveryEnd();

			// 応答があるかどうかを確認
			_networkBattleMgr.SendRecoveryEnd();
			if (waitForAck)
			{
				// Subscribing to OnAck and starting the timeout race each other. Whichever fires
				// first calls AckEmitRecoveryEnd, which stops the timer and unsubscribes, so the
				// rest of the method is not reached by the other path.
				ToolboxGame.RealTimeNetworkBattle.OnAck += AckEmitRecoveryEnd;
				StartTimeOut (TIMEOUT_TIME);
			}
			else
			{
				// Called directly with null, since the argument is not read.
				AckEmitRecoveryEnd(null);
			}
		}
		
		/// <summary>
		/// ackを受け取ったら残りの作業を行う
		/// </summary>
		private void AckEmitRecoveryEnd(Dictionary<string, object> objs)
		{
			// On the direct-call path the handler was never subscribed; removing an unsubscribed
			// handler from a C# event has no effect.
			StopTimeOut();
			ToolboxGame.RealTimeNetworkBattle.OnAck -= AckEmitRecoveryEnd;

			// 処理を分けるためにswitch文でかかる
			NetworkBattleReceiver.RESULT_CODE resultCode = _networkBattleMgr.JudgeCurrentFinishStatus();
			// Effects collected here are passed as the second member of the sequence registered
			// near the end of this method.
			var registerVfx = SequentialVfxPlayer.Create();

			// バトルが終了している場合はターンエンドボタンを隠す
			if (_networkBattleMgr.IsBattleEnd)
			{
				registerVfx.Register(InstantVfx.Create(() =>
						{
							_networkBattleMgr.BattlePlayer.PlayerBattleView.HideTurnEndButton();
						}));

			}
			
			switch (resultCode)
			{
			// もし敗北に終わった場合
			case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
				// Deck-out effects are skipped when the result screen is already shown.
				if (_networkBattleMgr != null && _networkBattleMgr.m_BattleResultControl != null && !_networkBattleMgr.m_BattleResultControl.IsResultOn)
				{
					// 自分が送り手でない場合はエコーを送る
					if (!_isPlayerSend)
					{
						// The echo of the last received data is sent only when the opponent sent
						// the last action.
						registerVfx.Register(InstantVfx.Create(() =>
						{
							_networkBattleMgr.SendEchoRecovery(_networkBattleMgr._lastReceivedData);
						}));
					}
					registerVfx.Register(SendDeckShortage(_networkBattleMgr.BattlePlayer));
				}

				break;
			// 勝利に終わった場合
			case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
				// On a win by deck-out, the enemy's deck-shortage notice is registered, again only
				// if the result screen is not on yet.
				if (_networkBattleMgr != null && _networkBattleMgr.m_BattleResultControl != null && !_networkBattleMgr.m_BattleResultControl.IsResultOn)
				{
					// 相手がデッキアウトしたプレイヤーならshortageDeckを送る
					registerVfx.Register(SendDeckShortage(_networkBattleMgr.BattleEnemy));
				}

				break;
			// まだバトルが終わってない場合
			case NetworkBattleReceiver.RESULT_CODE.Continue:
				//特殊勝利演出がある場合は特殊勝利演出
				if (_networkBattleMgr._specialWinVfx != null)
				{
					// The special win effect plays and is followed by the echo. The break skips
					// the last-action handling below.
					registerVfx.Register(
						SequentialVfxPlayer.Create(
							_networkBattleMgr._specialWinVfx,
							InstantVfx.Create(() =>
							{
								if (!_isPlayerSend)
								{
									_networkBattleMgr.SendEchoRecovery(_networkBattleMgr._lastReceivedData);
								}
							})
						)
					);
					break;
				}
				// 色々条件を指定して、送るデータを決定する
				switch (_hasSequenceUri)
				{
					// If the player sent TurnEndActions, the turn state is set and TurnEnd is
					// sent. Otherwise the received turn-end action is marked and echoed with its
					// playCardIndex.
					case RealTimeNetworkBattleAgent.NetworkDataURI.TurnEndActions:
						
						if (_isPlayerSend)
						{
							// ターンエンド動作のための初期化
							GameMgr.GetIns().GetNetworkUserInfoData().TurnState = (int)NetworkUserInfoData.TurnPlayerState.My;
							
							_networkBattleMgr.SendTurnEnd();
						}
						else
						{
							// プレイヤーのターンエンドの動作を済んだ情報を保存
							_networkBattleMgr.networkBattleData.isReceiveTurnEndAction = true;
							_networkBattleMgr.SendEcho(_networkBattleMgr.networkBattleData.GetReceiveData().playCardIndex);
						}
						break;
					// A judge is sent when the opponent ended the turn, or when the player ended
					// it during an extra turn; the flag prepares for the TurnStart that follows.
					case RealTimeNetworkBattleAgent.NetworkDataURI.TurnEnd:
						// ターンエンド動作のための初期化
						GameMgr.GetIns().GetNetworkUserInfoData().TurnState = (int)NetworkUserInfoData.TurnPlayerState.My;

						if (!_isPlayerSend || _networkBattleMgr.BattlePlayer.IsExtraTurn)
						{
							// ジャッジを送るので、turnstartを受け取るためのフラグ
							_networkBattleMgr.networkBattleData.receiveJudgeToReturnTurnStartFlag = true;
							_networkBattleMgr.SendJudge();	
						}
						break;
					// The last action was Ready, so the battle start effect is queued.
					case RealTimeNetworkBattleAgent.NetworkDataURI.Ready:
						registerVfx.Register(_networkBattleMgr.StartBattle());
						break;
					// The player's deck shortage is checked first, so the enemy's is handled only
					// when the player's deck is not short.
					case RealTimeNetworkBattleAgent.NetworkDataURI.TurnStart:
						// デッキが切れている場合はデッキ切れの演出を出す
						if (_networkBattleMgr.BattlePlayer.IsShortageDeck)
						{
							 registerVfx.Register(SendDeckShortage(_networkBattleMgr.BattlePlayer));
						} 
						else if (_networkBattleMgr.BattleEnemy.IsShortageDeck)
						{
							registerVfx.Register(SendDeckShortage(_networkBattleMgr.BattleEnemy));
						}
						
						// The turn state is derived from whose turn it is after the rebuild.
						GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? (int)NetworkUserInfoData.TurnPlayerState.My : (int)NetworkUserInfoData.TurnPlayerState.Opponent;

						break;
				// For any other last action, the turn state is set only once the mulligan has
				// finished.
				default:
					if (_networkBattleMgr._recoveryController.IsMariganFinished)
					{
						GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? (int)NetworkUserInfoData.TurnPlayerState.My : (int)NetworkUserInfoData.TurnPlayerState.Opponent;

					}
					break;
				}
				break;
			// Other result codes: if the battle has ended, the death effects for both classes are
			// built to play in parallel.
			default:
				if (_networkBattleMgr.IsBattleEnd)
				{
					var player = _networkBattleMgr.BattlePlayer;
					var enemy  = _networkBattleMgr.BattleEnemy;
				
					// 死亡しているクラスの死亡処理
					var classDeathVfxFormation = ParallelVfxPlayer.Create();
					// Each class is destroyed only if it is dead, so either one, both or neither
					// effect is added.
					if (player.Class.IsDead)
					{
						classDeathVfxFormation.Register(player.Class.DestroyInPlay(new SkillProcessor(), true));
					}
					if (enemy.Class.IsDead)
					{
						classDeathVfxFormation.Register(enemy.Class.DestroyInPlay(new SkillProcessor(), true));
					}
				
					registerVfx.Register(classDeathVfxFormation);
				}

				break;
			}
			
			// インスタント動作が終わった後、画面タッチ可能化などを行う
			_networkBattleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
					InstantVfx.Create(() => 
						{

							// This runs inside the queued instant effect, not at the time this
							// method is called.
							_networkBattleMgr.BattlePlayer.PlayerBattleView.ResetTouchable();

							// The recovery controller is cleared just after this call, so nothing
							// after this point may rely on it.
							ToolboxGame.RealTimeNetworkBattle.EndRecovery();

                            // 再起動マネージャをしまう
                            _networkBattleMgr._recoveryController = null;
                            
                            // Recorded local operations are replayed only on the player's own turn
                            // or before the mulligan has ended. In that case OpenRecovery waits
                            // for the replay callback; otherwise it runs immediately.
                            if (_networkBattleMgr.BattlePlayer.IsSelfTurn || !Data.BattleRecoveryInfo.is_mulligan_end)
                            {
                                // 記録された操作を再生した後、ターンエンドボタンのビジュアルを出す。
                                RecoveryCreateRegisterAction(() =>
                                {
                                    // The turn-end button is restored only if the battle has not
                                    // ended; _isButtonForcedOff is cleared first, since
                                    // RecoveryCreateRegisterAction set it.
                                    if (!_networkBattleMgr.IsBattleEnd)
                                    {
                                        var view = _networkBattleMgr.BattlePlayer.PlayerBattleView;
                                        view.TurnEndButtonUI._isButtonForcedOff = false;
                                        view.TurnEndButtonUI.ShowBtn(
                                            view.CanPlayerEndTurnImmediately);
                                    }

                                    // Touch is re-enabled here because
                                    // RecoveryCreateRegisterAction disabled it before replay.
                                    _networkBattleMgr.BattlePlayer.PlayerBattleView.SetTouchable(true);

								    // The timer is adjusted only after the replay has finished.
								    OpenRecovery();
                                });
                            }
                            else
                            {
                                // With no replay needed, the timer is adjusted immediately.
                                OpenRecovery();
                            }
                            
                            // マリガン状態も反映
                            if (Data.BattleRecoveryInfo.is_mulligan_end)
                            {
                                // When the mulligan has ended, the battery and both status panels
                                // are shown to match the restored state.
                                _networkBattleMgr.m_BtlUIContainer.GetComponent<BattleUIContainer>().Battery.SetActive(true);
                                _networkBattleMgr.BattlePlayer.StatusPanelControl.ShowStatusPanelAlways();
                                _networkBattleMgr.BattleEnemy.StatusPanelControl.ShowStatusPanelAlways();
                            }
                            // The loading overlay is closed last, after the state above is in
                            // place.
                            ToolboxGame.UIManager.closeInSceneLoadingBattle();
						}),
					registerVfx
					));


			// This flag is cleared synchronously, before any of the queued effects run.
			ToolboxGame.RealTimeNetworkBattle._isNotReceivingData = false;

			// When the last action was BattleFinish, OnCompleteRecovery is not raised here. If the
			// opponent sent it, a queued action emits open and waits for an ack or the timeout,
			// and AckBattleFinish raises the event. If the player sent it, the method just
			// returns.
			if (_hasSequenceUri == RealTimeNetworkBattleAgent.NetworkDataURI.BattleFinish)
			{
				if (!_isPlayerSend)
				{
                    _networkBattleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(InstantVfx.Create(() =>
                        {
                            ToolboxGame.RealTimeNetworkBattle.EmitOpen();
                            ToolboxGame.RealTimeNetworkBattle.OnAck += AckBattleFinish;
                            StartTimeOut (TIMEOUT_TIME, true);
						    _networkBattleMgr.FinishSendEmit (false);
                        })));
				}
				return;
			}
			// In every other case, completion is announced right after the effects are queued.
			OnCompleteRecovery.Call();
		}

		/// <summary>
		/// Runs for the BattleFinish ack or its timeout; it stops the timer and unsubscribes before
		/// raising completion.
		/// </summary>
		private void AckBattleFinish(Dictionary<string, object> objs)
		{
			StopTimeOut();
			ToolboxGame.RealTimeNetworkBattle.OnAck -= AckBattleFinish;
			OnCompleteRecovery.Call();
		}
		
		/// <summary>
		/// 経過時間をタイマーに反映する
		/// </summary>
		private void OpenRecovery()
		{
		    // The log-sync callback fires each time the timer is adjusted.
		    OnFinishRecoveryLogSync.Call();
            if (isFirstTimeSet)
            {
                // The end point is _lastTime pushed forward by GetDeviceOperatingTime seconds. For
                // example, with a 20 s gap and a return of 5, the span measured runs to 25 s after
                // _firstTime.
                _pastTime = TimeUtil.GetElapsedTime(_firstTime, _lastTime.AddSeconds(TimeNativePlugin.GetDeviceOperatingTime()));
            }

			// The elapsed time is passed negated. With no timestamp recorded, _pastTime is still 0
			// and the setting is given 0.
			_networkBattleMgr.SetTimeoutSetting (-_pastTime);
			// The decrement flag is true when the player's last counted event was TurnStart.
			_networkBattleMgr.SetTimeDecrementFlag (isTurnStartWithNoAction);
        }

		/// <summary>
		/// レコードディレクトリで復元するデータを使って先に動作を登録する
		/// </summary>
		private void RecoveryCreateRegisterAction(Action callback)
		{
            // Without a recovery file, only the log-sync callback runs; the callback argument, and
            // so OpenRecovery, is never invoked on this path.
            if (jsonObject == null)
            {
                OnFinishRecoveryLogSync.Call();
                return;
            }
            
			// レコードディレクトリで "Operations"キー値にある部分を読み取る
			JsonData recoveryList = jsonObject[RECOVERY_KEY] as JsonData;		

			// Each operation becomes a dictionary of its top-level JSON keys, in file order.
			List<Dictionary<string, object>> recoveryDictList = new List<Dictionary<string, object>>();
			
			// recoveryList is the "operations" value; a missing key would fail at the indexer
			// above.
			for (int i = 0; i < recoveryList.Count; i++)
			{
			    JsonData actionData = recoveryList[i];
			    var jsonValueDict = new Dictionary<string, object>();

				foreach (string key in actionData.Keys)
				{
				    // Abandoned cards from every operation are appended to one field list. The
				    // list is not cleared here, and it is later used by the mulligan operation.
				    if (key == MULLIGAN_ABANDON)
				    {
				        JsonData item = actionData[MULLIGAN_ABANDON];
				        for (int j = 0; j < item.Count; j++)
				        {
				            _mulliganList.Add(item[j]);
				        }
				    }
				    
                    // The abandoned-card key is still copied into the dictionary like any other
                    // key.
                    jsonValueDict.Add(key, actionData[key]);
				}

				recoveryDictList.Add(jsonValueDict);
			}
			
			// The button is forced off and touch is disabled until the callback from the caller
			// restores them.
			_networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI._isButtonForcedOff = true;
			_networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.DisableButton();
			_networkBattleMgr.BattlePlayer.PlayerBattleView.SetTouchable(false);
			// Replay runs on the UIManager instance, separately from the playback coroutine, which
			// has already been stopped.
			UIManager.GetInstance().StartCoroutine(StockRecoveryPlayer(recoveryDictList, callback));
		}
		
		/// <summary> 記録データを読み取り、その情報通りにバトルをプレイさせるメソッド </summary>
		protected virtual IEnumerator StockRecoveryPlayer (List<Dictionary<string, object>> recoveryDictList, Action callback)
		{
			// playIndex is a field, so the loop continues from where any earlier run stopped
			// rather than from zero.
			while (playIndex < recoveryDictList.Count)
			{
				//	もし切断中のプレイヤーが存在してる場合はプレーヤーの応答を待つことになっているので、受信待機状態で動作する
				if (ToolboxGame.RealTimeNetworkBattle != null && !ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk()) {
					// playIndex does not move while the agent is not ready.
					yield return null;
				} else {
					// yield return sits after the try block because C# does not allow it inside a
					// try that has a catch.
					try {

					Dictionary<string, object> jsonData = recoveryDictList[playIndex];
						List<BattleCardBase> targetCardList = null;
						object skillSelectTarget = null;
						bool isTargetSelectSkill = false;

						// Operations whose seq is at or below pub_seq are skipped, but still
						// advance playIndex.
						if (Convert.ToInt32(jsonData[SEQ_KEY].ToString()) > Data.BattleRecoveryInfo.pub_seq)
						{
							var actionName = jsonData[OPERATION_KEY].ToString();
							switch (actionName)
							{
								// The target list stays null when no skill_target is present, and
								// InitSetCard is told whether a target selection is needed.
								case PLAY_KEY:
									// カードをプレイする動作(ターゲット対象のみを取れるスキル)
									BattleCardBase playCard = GetCardBaseByPrefix(jsonData [INDEX_KEY].ToString());
									if (jsonData.ContainsKey (SKILL_TARGET_KEY))
									{
										skillSelectTarget = jsonData [SKILL_TARGET_KEY];
									}

									isTargetSelectSkill = skillSelectTarget != null;
									// The set-card effect is created first and chained before
									// PlayCard in a single sequence.
									var initSetCardVfx = _networkBattleMgr.OperateMgr.InitSetCard(playCard, true, isTargetSelectSkill);
									targetCardList = CreateSkillTargetListFromJsonData (isTargetSelectSkill, skillSelectTarget);
									_networkBattleMgr.VfxMgr.RegisterSequentialVfx (SequentialVfxPlayer.Create(initSetCardVfx, _networkBattleMgr.OperateMgr.PlayCard(playCard, true, targetCardList, true)));
									break;
								case ATTACK_KEY:
									// 攻撃するアクションのための行動
									var atkCard = GetCardBaseByPrefix (jsonData [INDEX_KEY].ToString ());
									var atkTargetCard = GetCardBaseByPrefix (jsonData [TARGET_KEY].ToString ());
									// The attack arrow pair is registered before the attack effect
									// is queued.
									RegisterPairToAttackSelectControl (atkCard, atkTargetCard);
									_networkBattleMgr.VfxMgr.RegisterSequentialVfx (_networkBattleMgr.OperateMgr.Attack (atkCard, atkTargetCard, true));
									break;
								case EVOLVE_KEY:
									// 進化させるための行動
									BattleCardBase evolveCard = GetCardBaseByPrefix(jsonData [INDEX_KEY].ToString ());
									// Evolution uses the same optional skill_target handling as
									// play.
									if (jsonData.ContainsKey (SKILL_TARGET_KEY))
									{
										skillSelectTarget = jsonData [SKILL_TARGET_KEY];
									}

									isTargetSelectSkill = skillSelectTarget != null;
									targetCardList = CreateSkillTargetListFromJsonData (isTargetSelectSkill, skillSelectTarget);
									_networkBattleMgr.VfxMgr.RegisterSequentialVfx (_networkBattleMgr.OperateMgr.EvolutionCard (evolveCard, true, targetCardList));
									break;
								// Mulligan cards are registered and submitted only if the player's
								// mulligan has not already ended.
								case MULLIGAN_KEY:
									// マリガン送信後は送らなくて良い
									if (!_networkBattleMgr.networkBattleData.isPlayerMulliganEnd)
									{
										for (int j = 0; j < _mulliganList.Count; j++)
										{
										// Every name gathered from every operation's
										// abandoned_cards is resolved here.
										BattleCardBase mulliganCard = GetCardBaseByPrefix(_mulliganList[j].ToString());
											_networkBattleMgr.m_MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(mulliganCard);
										}

										_networkBattleMgr.VfxMgr.RegisterSequentialVfx (_networkBattleMgr.m_MulliganMgr.Submit (_networkBattleMgr));
									}
									break;
								case TURN_END_KEY:
									// プレイヤーターンエンド
									_networkBattleMgr.VfxMgr.RegisterSequentialVfx (_networkBattleMgr.OperateMgr.PlayerTurnEnd(false));
									break;
								default:
									// Unsupported operation names are logged and skipped, and
									// replay continues.
									Debug.LogError ("Auto test \"" + actionName + "\" is not supported.");
									break;
							}
						}
						playIndex++;
					} catch {
						Debug.LogError ("Recovery: Failed to recover actions during disconnection. Force quit recovery.");
						Cute.EventExtension.Call(callback);
						yield break;
					}
					// One operation is replayed per frame.
					yield return null;
				}
			}

			// Normal completion: every operation was consumed.
			Cute.EventExtension.Call(callback);
		}

		/// <summary>
		/// プレイアクションやエボリューションアクションで指定するターゲットを取得
		/// </summary>
		private List<BattleCardBase> CreateSkillTargetListFromJsonData (bool isTargetSelectSkill, object jsonDataObject)
		{
			// Returns null when no target was given. Otherwise a list is returned, which may be
			// empty.
			if (!isTargetSelectSkill) { return null; };
			List<BattleCardBase> targetCardList = new List<BattleCardBase>();

			// A JsonData array enumerates its elements; a value that is not enumerable yields an
			// empty list.
			var ieObj = jsonDataObject as System.Collections.IEnumerable;
			if (ieObj != null) {
				foreach (var element in ieObj) {
					string jsonDataString;
					jsonDataString = element.ToString ();

					BattleCardBase targetCard = GetCardBaseByPrefix (jsonDataString);

					// References that resolve to no card are dropped instead of being added as
					// null.
					if (targetCard != null) {
						targetCardList.Add (targetCard);
					}
				}
			}

			return targetCardList;
		}

		/// <summary>
		/// スキルを読み取って、ターゲットを選択するビジュアルを表示させるメソッド
		/// </summary>
		private void RegisterTarget(Dictionary<string, object> jsonData, BattleCardBase actionCard)
		{
			// targetがあるか確認して、actionCardを指定して、ビジュアルアクションを表示させる
			if (jsonData.ContainsKey(SKILL_TARGET_KEY))
			{
				// The target is read as a single prefixed string, and nothing is shown if it does
				// not resolve.
				var target = jsonData[SKILL_TARGET_KEY].ToString();
				var targetCard = GetCardBaseByPrefix(target);
				
				if (targetCard != null)
				{ _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.BattleCardSelect(actionCard, targetCard, true)); }
			}
		}
		
		/// <summary>
		/// action_playなどで指定するインデックスの名前を持ってBattleCardBaseを探す
		/// </summary>
		private BattleCardBase GetCardBaseByPrefix(string idxString)
		{
			BattleCardBase playCard = null;
			// The "p" check comes first. For example, "p3" resolves the player's index 3, "e12"
			// the enemy's index 12, and a string with neither letter gives null.
			if (idxString.Contains("p"))
			{
				// pを取り除いてインデックス値を取得する
				int idx = Convert.ToInt32(idxString.Replace("p", string.Empty));

				playCard = NetworkBattleTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattlePlayer, idx);
			}
			else if(idxString.Contains("e"))
			{
				// eを取り除いて対戦相手のインデックス値を取得する	
				int idx = Convert.ToInt32(idxString.Replace ("e", string.Empty));

				playCard = NetworkBattleTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattleEnemy, idx);
			}
			return playCard;
		}
		
		/// <summary>
		/// 攻撃する時に攻撃者からターゲットに向ける矢印はAttackSelectControlで管理する
		/// 再起動する時には_networkBattleMgr.BattlePlayerのAttackSelectControlに攻撃ペアを登録する
		/// </summary>
		private void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			// The pair links the card views, not the cards themselves.
			var pair = new AttackSelectControl.AttackPair(attackCard.BattleCardView, targetCard.BattleCardView);

			var atkSelCtrl = _networkBattleMgr.BattlePlayer.BattleView.AttackSelectControl;
			// The target counts as ready when its view is not translatable according to the
			// player's AttackSelectControl.
			pair.isAttackTargetReady = !atkSelCtrl.IsCardTranslatable(targetCard.BattleCardView);
			atkSelCtrl.RegisterAttackPair(pair);
		}

		/// <summary>
		/// デッキが切れた場合は相手側にデッキが切れたのを知らせる
		/// </summary>
		private VfxBase SendDeckShortage(BattlePlayerBase player)
		{
			// The notice effect is created first, and then the finish emit is sent using whether
			// it is the player's own turn.
			var sendShortageDeck = player.SendShortageDeck();
			_networkBattleMgr.FinishSendEmit(_networkBattleMgr.BattlePlayer.IsSelfTurn);

			return sendShortageDeck;
		}
		
		/// <summary>
		/// タイムアウトを開始し、応答が来なかったら処理を進める
		/// </summary>
		private void StartTimeOut(int timer, bool isBattleFinish = false)
		{
			// Any running timeout is stopped first, so at most one timeout coroutine is tracked at
			// a time.
			StopTimeOut();
			_timeOutCoroutine = UIManager.GetInstance().StartCoroutine (StartTimeOutCorutine (timer, isBattleFinish));
		}

		/// <summary>
		/// タイムアウトを計測するコルーチン
		/// </summary>
		private IEnumerator StartTimeOutCorutine(int timer, bool isBattleFinish = false)
		{
			// The start is kept as ticks; the loop waits until timer seconds have passed since
			// then. For example, with 10 it waits about ten seconds.
			DateTime nowTimer = TimeUtil.GetAbsoluteTime ();
			long oldTimer = nowTimer.Ticks;
				
			while ((timer - NetworkUtility.GetTimeSpanSecond (oldTimer)) > 0) 
			{
				yield return null;
			}

			// The handle is cleared before the ack handler runs, so the StopTimeOut inside that
			// handler does not stop this coroutine while it is still executing.
			StopTimeOut ();
			
			// isBattleFinish picks which handler the timeout substitutes for.
			if (isBattleFinish)
			{
				AckBattleFinish(null);
			}
			else
			{
				AckEmitRecoveryEnd(null);
			}
		}

		/// <summary>
		/// タイムアウトの代わりにAckを受け取って動いた時
		/// </summary>
		private void StopTimeOut()
		{
			// Safe to call repeatedly; when no timeout is running it does nothing.
			if (_timeOutCoroutine != null) {
				UIManager.GetInstance ().StopCoroutine (_timeOutCoroutine);
				_timeOutCoroutine = null;
			}
		}
		
		/// <summary>
		/// ミリ秒のUnix時間をDateTimeに変換
		/// </summary>
		protected DateTime GetCulculateWaitTime(double time)
		{
			// The milliseconds value is converted to whole seconds by truncation, so 5500.0
			// becomes 5 and the sub-second part is lost.
			var unixTime = (long)(time / 1000.0);
			var windowTime = TimeUtil.FromUnixTime(unixTime);

			return windowTime;
		}
		
		/// <summary>
		/// メッセージがオーナーが送り手なのか確認
		/// </summary>
		public bool isOwner(string idStr)
		{
			// The viewer ID string is compared with this client's own viewer ID; Convert.ToInt32
			// throws if it is not numeric.
			if (Convert.ToInt32(idStr) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId())
			{
				return true;
			}
			return false;
		}
	}
}
