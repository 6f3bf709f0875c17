/*
 * Drives the local player's side of a private room match by turning each room action into server
 * API calls (tasks run through ConnectAPI) and real-time MsgPack notifications sent through the
 * room's NetworkAgent. Most actions follow the same chain: an optional API task runs first, its
 * completion callback calls EmitNotify, and OnAck later maps a uri string to the matching
 * base-class handler. EmitNotify runs the acknowledgement callback at once only when no
 * NetworkAgent exists; otherwise it sends the message and sets IsEmitExec, which only OnAck
 * clears. Two-pick draft and multi-deck flows keep their payload data on Target (candidate
 * classes, selected class, deck lists) so that EmitNotify can read it when it builds each message.
 * Watch-related sends are limited to the room owner.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts;
using Wizard.Scripts.BattleLogic;
using Wizard.Scripts.BattleLogic.Automation;
using Wizard.Scripts.Gimmick;
using Wizard.Scripts.Network.Packet;
using TellalinTween;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// 自プレイヤーのネットワーク制御
	/// </summary>
	public class PlayerControllerForOwn : PlayerController
	{
		// マルチデッキ用送信キー
		private const string MULTI_DECK_KEY_DECK_COUNT = "DeckCount";
		private const string MULTI_DECK_KEY_CLASS = "class";
		private const string MULTI_DECK_KEY_SLEEVE = "sleeve";
		private const string MULTI_DECK_KEY_SKIN = "skin";

		// ドラフトデッキ同期タイプ
		public const string DRAFT_NOTIFY_OPPONENT_DECK_RESET = "draftDeckReset";

		// ドラフトデッキ同期用送信キー
		public const string DRAFT_DECK_ROOT = "draft_deck_info";
		public const string DRAFT_DECK_KEY_CARD_ID_LIST = "card_id";
		public const string DRAFT_DECK_KEY_IS_OWNER = "is_owner";
		public const string DRAFT_DECK_KEY_CLASS = "class";
		public const string DRAFT_DECK_KEY_SKIN = "skin";

		// 観戦:通知系の送信キー
		public const string ROOM_NOTIFY_KEY = "notify";

		/// <summary>
		/// Fills the player being controlled from PlayerStaticData so outgoing notifications carry
		/// the signed-in user's profile, and starts with no notification pending.
		/// </summary>
		public PlayerControllerForOwn( Player target, RoomConnectController room ) : base( target, room )
		{
			target.Emblem = PlayerStaticData.UserEmblemID;
			target.Degree = PlayerStaticData.UserDegreeID;
			target.Country = PlayerStaticData.UserCountryCode;
			target.Name = PlayerStaticData.UserName;
			target.BattlePoint = PlayerStaticData.UserBattlePoint;
			target.MasterPoint = PlayerStaticData.UserMasterPoint;
			target.Rank = PlayerStaticData.UserRank;
			target.IsOfficialUser = PlayerStaticData.IsOfficialUser;
			// Starts the deck-creation count at zero; NotifyDeckCreateNumber later sends this
			// value as "deckNumber".
			target.DeckCreateNumber = 0;
			IsEmitExec = false;
		}


		#region Attributes

		/// <summary>
		/// Set true by EmitNotify whenever a message goes out on a live NetworkAgent, and set false
		/// at the end of every OnAck call, whatever its uri.
		/// </summary>
		public bool					IsEmitExec { get; set; }

		#endregion


		#region Property

		// 観戦情報を送信してよいかどうか
		private bool IsEnableSendForWatch
		{
			// True only when the controlled player is the room owner, so only the owner sends data
			// meant for spectators.
			get
			{
				if(! Target.IsOwner) return false;

				return true; 
			}
		}

		#endregion

		#region Base Override Method

		/// <summary>
		/// Sends the INIT notification; EmitNotify builds a special payload for INIT and emits it
		/// under the literal uri "InitRoom".
		/// </summary>
		public override void Init()
		{
			EmitNotify( eNOTIFY.INIT, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.INIT ]}
					}					   
				);
			} );
		}

		public override void Ready()
		{
			EmitNotify( eNOTIFY.READY, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.READY ]}
					}					   
				);
			} );
		}

		public override void CancelReady()
		{
			EmitNotify( eNOTIFY.CANCEL_READY, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.CANCEL_READY ]}
					}					   
				);
			} );
		}

		/// <summary>
		/// In a Normal-rule room, a default deck is sent as its class ID plus 90 and any other deck
		/// as its deck ID; for example, a default deck of class 3 sends 93. If the room is neither
		/// Normal nor multi-deck, no API call is made and base.SelectDeck is never reached.
		/// </summary>
		public override void SelectDeck(DeckData deck, bool isDefaultDeck)
		{
			if (m_room.Rule == RoomConnectController.eRule.Normal)
			{
				OpenRoomBattleSetDeckTask task = new OpenRoomBattleSetDeckTask(m_room.IsOfflineTournament);
				//通常のランクルール対戦はデッキIDで送信
				task.SetParameter(isDefaultDeck ? deck.GetDeckClassID() + 90 : deck.GetDeckID());
                //デッキ選択通知と同時にデッキ選択APIにアクセスして選択したデッキを保存しておく
				ConnectAPI(task, delegate ()
				{
					// The base selection runs only after the set-deck API call finishes, so the
					// deck is saved on the server before the local state changes.
					base.SelectDeck(deck, isDefaultDeck);
				});
			}

			// Multi-deck rooms always send the real deck ID, even for a default deck.
			if (m_room.IsMultiDeckRule)
			{
				OpenRoomBattleSetDeckTask task = new OpenRoomBattleSetDeckTask(m_room.IsOfflineTournament);
				//マルチデッキルールはデッキIDで送信
				task.SetParameter(deck.GetDeckID());
				ConnectAPI(task, delegate ()
				{
					base.SelectDeck(deck, isDefaultDeck);
				});
			}
		}

		/// <summary>
		/// Multi-deck version that tells the caller when the API has finished. Outside a multi-deck
		/// room it returns at once and never invokes apiEndAction.
		/// </summary>
		public void SelectDeckForMutliDeck(DeckData deck, bool isDefaultDeck, Action apiEndAction)
		{
			if( !m_room.IsMultiDeckRule )
			{
				return;
			}

			OpenRoomBattleSetDeckTask task = new OpenRoomBattleSetDeckTask(m_room.IsOfflineTournament);
			//マルチデッキルールはデッキIDで送信
			task.SetParameter(deck.GetDeckID());
			ConnectAPI(task, delegate ()
			{
				base.SelectDeck(deck, isDefaultDeck);
				// Runs after base.SelectDeck, so the caller sees the selection already applied.
				apiEndAction.Invoke();
			});
		}

		public override void SelectDeckOpen()
		{
			EmitNotify( eNOTIFY.DECK_OPEN, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.DECK_OPEN ]}
					}					   
				);
			} );
		}

		public override void SelectDeckClose()
		{
			EmitNotify( eNOTIFY.DECK_CLOSE, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.DECK_CLOSE ]}
					}					   
				);
			} );
		}

		/// <summary>
		/// Creates the room through the API, picking the server room type from the room rule. Any
		/// rule not listed in the switch keeps the normal ranking type set on the line before it.
		/// </summary>
		public override void CreateRoomServer( RoomConnectController room )
		{
			OpenRoomBattleCreateRoomTask task = new OpenRoomBattleCreateRoomTask(room, m_room.IsOfflineTournament);

			int roomType = (int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_NORMAL;
			switch(m_room.Rule)
			{
			case RoomConnectController.eRule.Normal:
				roomType=(int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_NORMAL;
				break;
			case RoomConnectController.eRule.TwoPick:
				roomType=(int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_TWO_PICK_DRAFT;
				break;
			case RoomConnectController.eRule.TwoPickBackDraft:
				roomType=(int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_TWO_PICK_BLIND;
				break;
			case RoomConnectController.eRule.NormalBO3:
				roomType=(int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_NORMAL_BO3;
				break;
			case RoomConnectController.eRule.NormalBO5:
				roomType=(int)OpenRoomBattleCreateRoomTask.eRoomType.ROOMTYPE_RANKING_NORMAL_BO5;
				break;
			}

			// The watch permission goes to the server as 1 or 0.
			task.SetParameter(roomType,Convert.ToInt32(m_room.IsPermitWatch));
			ConnectAPI(task, delegate ()
			{
				m_room.Result = RoomConnectController.eRESULT.SUCCESS;
			});
		}

		public override void CreateRoomBattleServer( RoomConnectController room )
		{
			EmitNotify( eNOTIFY.CREATE, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.CREATE ]}
					}					   
				);
			} );
		}

		/// <summary>
		/// The room ID is stored before the request so it is already set if the enter call fails.
		/// </summary>
		public override void EnterRoomServer( int roomId )
		{	
			m_room.RoomID = roomId;
			OpenRoomBattleEnterRoomTask task = new OpenRoomBattleEnterRoomTask(m_room.IsOfflineTournament);
			task.SetParameter( roomId );
			ConnectAPI( task, delegate
			{
				var result = (RoomConnectController.eRESULT)task.result_reason;
				// On failure the server's result reason becomes the room result and no opponent
				// data is copied.
				if(result==RoomConnectController.eRESULT.SUCCESS)
				{
					// Offline tournaments also fetch convention info (parameter 0) before
					// finishing, and take the room ID and display ID the server returned instead
					// of the requested one.
					if (m_room.IsOfflineTournament)
					{
						DeckConventionInfoTask conventionInfo=new DeckConventionInfoTask();
						conventionInfo.SetParameter(0);

						m_room.RoomID = task.RoomID;
						m_room.DisplayRoomID = task.DisplayRoomID;
						
						ConnectAPI(conventionInfo, delegate
						{
							EnterRoomSuccess(task);
						});
					}
					else
					{
						EnterRoomSuccess(task);
					}
				}
				else
				{
					m_room.Result = (RoomConnectController.eRESULT)task.result_reason;
				}
			} );
		}

		/// <summary>
		/// Copies the opponent's profile and the room rule from the enter-room response into the
		/// room, then records the node server URL from the response.
		/// </summary>
		private void EnterRoomSuccess(OpenRoomBattleEnterRoomTask task)
		{
			m_room.Result = (RoomConnectController.eRESULT)task.result_reason;
			if(m_room.Result == RoomConnectController.eRESULT.SUCCESS)
			{
				m_room.OppoCtrl.Target.ViewerId = task.viewerId;
				m_room.OppoCtrl.Target.IsFriend = task.isFriend;
				m_room.OppoCtrl.Target.Name = task.userName;
				m_room.OppoCtrl.Target.Emblem = task.emblemId;
				m_room.OppoCtrl.Target.Degree = task.degreeId;
				m_room.OppoCtrl.Target.Country = task.countryCode;
				m_room.OppoCtrl.Target.BattlePoint = task.battlePoint;
				m_room.OppoCtrl.Target.Rank = task.rank;
				m_room.OppoCtrl.Target.IsOfficialUser = task.IsOfficialUser;
				m_room.Rule = task.rule;

				// OpenRoomBattleEnterRoomTaskで使われるURLを
				// 設定しているサーバを教えてもらう。
				CustomPreference.SetNodeServerURL(task.node_server_url);

				// The first successful entry only sets the flag; the base enter-room handling runs
				// on the second and later successes.
				if (isEmitEnterRoom)
				{
					base.EnterRoomServer(m_room.RoomID);
				}
				isEmitEnterRoom = true;
			}
		}

        /// <summary>
        /// Requests the initial room state and takes both players' result maps from
        /// Data.InitializeRoomBattle once the call returns. The result is always set to SUCCESS
        /// here, without a check of the response.
        /// </summary>
        public override void InitilizeRoomBattleServer( int roomId )
		{	
			//ルームの初期情報を取得
			m_room.RoomID = roomId;
			OpenRoomInitilizeRoomBattle task = new OpenRoomInitilizeRoomBattle(m_room.IsOfflineTournament);
			task.SetParameter(roomId);
			ConnectAPI(task, delegate
			{
				m_room.Result = RoomConnectController.eRESULT.SUCCESS;
				MyResultMap = Data.InitializeRoomBattle.MyResultMap;
				OppoResultMap = Data.InitializeRoomBattle.OppoResultMap;
			});
		}

		#region ギミック関連(バトル観戦機能と統合予定。今はドラフトだけなのでここで)
		// ドラフトで後攻プレイヤーがデッキを選択した
		public void SendDraftGuestChoiceDeckForWatch( DeckData deck )
		{
			SendDraftDeck( deck, true );
		}

		// ドラフトで先攻プレイヤーがデッキを選択した
		public void SendDraftOwnerChoiceDeckForWatch( DeckData deck )
		{
			SendDraftDeck( deck, false );
		}

		// ドラフトデッキ送信本処理
		private void SendDraftDeck( DeckData deck, bool isOwner )
		{
			// 自分がクライアントなら送信しない(別処理の方を送信)
			if(! Target.IsOwner) return;

			Dictionary<string, object> sendArg = new Dictionary<string, object>();
			Dictionary<string, object> kvpInfo = new Dictionary<string, object>();

			sendArg[DRAFT_DECK_ROOT] = kvpInfo;
			kvpInfo[DRAFT_DECK_KEY_CARD_ID_LIST] = deck.GetCardIdList();
			kvpInfo[DRAFT_DECK_KEY_SKIN] = deck.GetSkinId(false);
			kvpInfo[DRAFT_DECK_KEY_CLASS] = deck.GetDeckClassID();
			kvpInfo[DRAFT_DECK_KEY_IS_OWNER] = isOwner;
			
			string uri = NOTIFY_TO_URI[(int)eNOTIFY.DRAFT_DECK];
			m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, sendArg, null, true, true);
		}
		
		// 対戦観戦。相手のデッキリセットを送信する
		public void SendOpponentResetForWatch()
		{
			if(!IsEnableSendForWatch) return;

            Dictionary<string, object> sendArg = new Dictionary<string, object>();
			Dictionary<string, object> roomNotity = new Dictionary<string, object>();
			sendArg[DRAFT_NOTIFY_OPPONENT_DECK_RESET] = 0;
			roomNotity[ROOM_NOTIFY_KEY] = sendArg;

            string uri = NOTIFY_TO_URI[(int)eNOTIFY.ROOM_NOTIFY];
			m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, roomNotity, null, true, true);
		}

		/// <summary>
		/// Sends {notify: {MultiDeckRematch: 0}}, and only when this player owns the room and the
		/// room uses the multi-deck rule.
		/// </summary>
		public void SendRematchForWatch()
		{
			if(!IsEnableSendForWatch) return;
			if(!m_room.IsMultiDeckRule) return;

             var sendArg = new Dictionary<string, object>();
			var roomNotity = new Dictionary<string, object>();
			roomNotity["MultiDeckRematch"] = 0;
			sendArg[ROOM_NOTIFY_KEY] = roomNotity;

			string uri = NOTIFY_TO_URI[(int)eNOTIFY.ROOM_NOTIFY];
			m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, sendArg, null, true, true);
		}

		#endregion // ギミック関連(バトル観戦機能と統合予定。今はドラフトだけなのでここで)

		public override void EnterRoomBattleServer()
		{
			EmitNotify( eNOTIFY.ENTER, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.ENTER ]}
					}					   
				);
			} );
		}

        public override void ExitRoom( int roomId )
		{
			// Leaves the room through the API first and decides on the notification from the API
			// result.
			OpenRoomBattleLeaveRoomTask task = new OpenRoomBattleLeaveRoomTask(m_room.IsOfflineTournament);
			task.SetParameter( roomId );
			ConnectAPI( task, delegate
			{
				// When the server reports the room is already closed, the local exit runs at once
				// and no EXIT_ROOM message is sent.
				if(task.ResultReason == OpenRoomBattleLeaveRoomTask.ResultReasonType.CLOSED_ROOM)
				{
					//ルームが閉じられてる場合(既に相手が抜けた場合など)は下の通知をしない
					base.ExitRoom(m_room.RoomID);
					return;
				}

				EmitNotify( eNOTIFY.EXIT_ROOM, delegate
				{
					OnAck( new Dictionary<string, object>		
						{
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.EXIT_ROOM ]}
						}					   
					);
				} );
			} );
		}

        /// <summary>
        /// The kick notification goes out only after the kick API call completes.
        /// </summary>
        public override void KickRoom()
		{
			OpenRoomBattleKickRoomTask task = new OpenRoomBattleKickRoomTask(m_room.IsOfflineTournament);
			task.SetParameter();
			ConnectAPI( task, delegate
			{
				EmitNotify( eNOTIFY.KICK_APPLY, delegate
				{
					OnAck( new Dictionary<string, object>		
						{
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.KICK_APPLY ]}
						}					   
					);
				} );
			} );
		}

		public override void CloseRoom()
		{
			OpenRoomBattleCloseRoomTask task = new OpenRoomBattleCloseRoomTask(m_room.IsOfflineTournament);
			ConnectAPI( task, delegate
			{
				EmitNotify( eNOTIFY.CLOSE_ROOM, delegate
				{
					OnAck( new Dictionary<string, object>		
						{
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.CLOSE_ROOM ]}
						}					   
					);
				} );
			} );
		}

		#region 強制終了開始フラグ(三つ目の島のときに使用)
		/// <summary>
		/// Set by ForceCloseRoom; nothing in this class reads it.
		/// </summary>
		public bool IsDoneForceClose { get; set; }
		#endregion

		public override void ForceCloseRoom()
		{
			EmitNotify( eNOTIFY.FORCE_CLOSE_ROOM, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.FORCE_CLOSE_ROOM ]}
					}					   
				);
			} );

			// Set as soon as the message is handed to EmitNotify, without waiting for an
			// acknowledgement.
			IsDoneForceClose = true;
		}

		/// <summary>
		/// Sends the emote ID as a string, then runs the base emote handling at once; no
		/// acknowledgement is awaited and IsEmitExec is not changed.
		/// </summary>
		public override void Emote( int id )
		{
			var body = new Dictionary<string, object>{{ EMOTE_ID_KEY, id.ToString() }};
			m_room.NetworkAgent.EmitMsgPack( EMOTE_URI, RealTimeNetworkAgent.EmitCategory.room, body, null, false, true );
			base.Emote( id );
		}

		/// <summary>
		/// The received dictionary is ignored; EmitNotify sends the local win count read from
		/// PlayerPrefs.
		/// </summary>
		public override void NotifyWin( Dictionary<string, object> received )
		{
			EmitNotify( eNOTIFY.NOTIFY_WIN, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.NOTIFY_WIN ]}
					}					   
				);
			} );
		}

		/// <summary>
		/// The received dictionary is ignored; EmitNotify sends Target.DeckCreateNumber.
		/// </summary>
		public override void NotifyDeckCreateNumber( Dictionary<string, object> received )
		{
			EmitNotify( eNOTIFY.NOTIFY_DECK_CREATE, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.NOTIFY_DECK_CREATE ]}
					}					   
				);
			} );
		}
	    /// <summary>
	    /// Resets the two-pick deck on the server and then calls SuccessFunction; nothing is sent
	    /// to the opponent here.
	    /// </summary>
	    public void DeckReset(Action SuccessFunction)
	    {
			OpenRoom2PickBattleDeckResetTask task = new OpenRoom2PickBattleDeckResetTask(m_room.IsTwoPickDraftAPI);
			task.SetParameter();
			ConnectAPI( task, delegate
			{
				SuccessFunction.Invoke();
			});
	    }

	    /// <summary>
	    /// Starts two-pick deck creation on the server. Only the owner copies the candidate class
	    /// IDs onto Target and notifies spectators, but SuccessFunction runs for every player.
	    /// </summary>
	    public void BeginDeckCreate(Action SuccessFunction)
	    {
			OpenRoom2PickBattleBeginDeckCreateTask task = new OpenRoom2PickBattleBeginDeckCreateTask(m_room.IsTwoPickDraftAPI);
			task.SetParameter();
			ConnectAPI( task, delegate
			{
				// クライアントのみ送信
				if(IsEnableSendForWatch)
				{
					// A copy is kept on Target because EmitNotify reads the first three entries
					// from it to build the message, so the server list must hold at least three
					// classes.
					Target.CandiateClassIds = new int[Data.RoomTwoPickInfo.candidateClassIds.Length];
					Data.RoomTwoPickInfo.candidateClassIds.CopyTo(Target.CandiateClassIds, 0);
					
					EmitNotify( eNOTIFY.PICK_BEGIN_CREATE_DECK, delegate
					{
						OnAck( new Dictionary<string, object>		
							  {
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_BEGIN_CREATE_DECK ]}
						}					   
						);
					} );
				}

				SuccessFunction.Invoke();
			});
	    }

	    /// <summary>
	    /// Selects a two-pick class on the server; the owner stores the choice on Target before
	    /// emitting, because the PICK_SELECT_CLASS payload reads Target.SelectedClassId.
	    /// </summary>
	    public void SetSelectClass(int inClassId, Action SuccessFunction)
		{
			OpenRoom2PickBattleSelectClassTask task = new OpenRoom2PickBattleSelectClassTask(m_room.IsTwoPickDraftAPI);
			task.SetParameter( inClassId );
			ConnectAPI( task, delegate
			  {
				// クライアントのみ送信
				if(IsEnableSendForWatch)
				{
					Target.SelectedClassId = inClassId;
					
					EmitNotify( eNOTIFY.PICK_SELECT_CLASS, delegate
					{
						OnAck( new Dictionary<string, object>		
							  {
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_SELECT_CLASS ]}
						}					   
						);
					} );
				}

				SuccessFunction.Invoke();
			  });
	    }

		/// <summary>
		/// Sends the picked card to the server; the owner then clears Target's candidate card list
		/// and sends the current draft deck and candidates to spectators.
		/// </summary>
		public void SetSelectCard( int selectedId, Action SuccessFunction )
		{
			OpenRoom2PickBattleSelectCardTask task = new OpenRoom2PickBattleSelectCardTask( m_room.IsTwoPickDraftAPI );
			task.SetParameter (selectedId);
			ConnectAPI( task, delegate
			   {
				// クライアントのみ送信
				if(IsEnableSendForWatch)
				{
					Target.CandidateCard = new List<CandidateCard>();
					
					EmitNotify( eNOTIFY.PICK_SELECT_CARD, delegate
					{
						OnAck( new Dictionary<string, object>		
							  {
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_SELECT_CARD ]}
						}					   
						);
					} );
				}

				SuccessFunction.Invoke();
			   });
		}

		public void InitPlayListRoomOwner()
		{
			EmitNotify( eNOTIFY.PICK_INIT_ROOM_OWNER, delegate
						   {
				OnAck( new Dictionary<string, object>		
					{
                        { "uri"		,NOTIFY_TO_URI[(int)eNOTIFY.PICK_INIT_ROOM_OWNER ]}
					}					   
				);
			} );
		}

		public void InitPlayListRoom()
		{
			EmitNotify( eNOTIFY.PICK_INIT_ROOM, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_INIT_ROOM ]}
					}					   
				);
			} );
		}

		public void RetryDeckCreate()
		{
			EmitNotify( eNOTIFY.PICK_DECK_RESET, delegate
			{
				OnAck( new Dictionary<string, object>		
					{
						{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_DECK_RESET ]}
					}					   
				);
			} );
		}

		/// <summary>
		/// Holds the deck list from the latest MultiDeckSet call so that MultiDeckSetRetry can send
		/// the same list again; it is null until MultiDeckSet has been called.
		/// </summary>
		private List<DeckData> _deckListForMultiDeckRetry;

		/// <summary>
		/// マルチデッキSet前の再送処理
		/// MultiDeckSet()を通ってもらう
		/// </summary>
		public void MultiDeckSetRetry()
		{
			// Passes the stored list back through MultiDeckSet, which stores it again and repeats
			// the history reset and the API calls.
			MultiDeckSet( _deckListForMultiDeckRetry );
		}
		
		/// <summary>
        /// マルチデッキ選択完了通知
		/// </summary>
		/// <param name="deckList"></param>
		public void MultiDeckSet(List<DeckData> deckList )
		{
			_deckListForMultiDeckRetry = deckList;

			OpenRoomBattleResetHistoryTask historyTask = new OpenRoomBattleResetHistoryTask(m_room.IsOfflineTournament);
			ConnectAPI(historyTask, delegate
			{
				BaseTask task = null;
				// Offline tournaments must use the event API for choosing decks; every other room
				// uses the open-room API.
				if (m_room.IsOfflineTournament)
				{
					//オフラインならイベント参加が必要なAPIに切り替える
					var eventTask = new EventRoomBattleChooseDeckTask();
					task = eventTask;
					eventTask.SetParameter(m_room.RoomID, deckList);
				}
				else
				{
					var openTask = new OpenRoomBattleChooseDeckTask();
					task = openTask;
					openTask.SetParameter(m_room.RoomID, deckList);
				}

				ConnectAPI(task, delegate
				{
					// Only the class, skin and sleeve of each deck go to the other side, one entry
					// per deck in list order; card lists are not sent.
					var deckSendList = new List<Player.MultiDeckSendInfo>();
					foreach (var deck in deckList)
					{
						var data = new Player.MultiDeckSendInfo();
						data.classId = deck.GetDeckClassID();
						data.charaId = deck.GetSkinId(false);
						data.sleeveId = deck.GetDeckSleeveID();

						deckSendList.Add(data);
					}
					// Stored on Target because the MULTI_DECK_DECIDE payload reads
					// Target.MultiDeckList.
					Target.MultiDeckList = deckSendList;

					EmitNotify(eNOTIFY.MULTI_DECK_DECIDE, delegate
					{
						OnAck(new Dictionary<string, object>
						{
						   {"uri", NOTIFY_TO_URI[(int)eNOTIFY.MULTI_DECK_DECIDE ]}
						});
					});
				});

			});
		}
		
		/// <summary>
        /// マルチデッキ再戦オーナー送信
		/// </summary>
		public void MultiDeckRematch()
		{
			// When the room asks for the history to be cleared at once, the reset API call runs
			// before the rematch notification; otherwise the notification goes out right away.
			if(m_room.IsMultiDeckHistoryClearSoon)
			{
				OpenRoomBattleResetHistoryTask task = new OpenRoomBattleResetHistoryTask(m_room.IsOfflineTournament);
				ConnectAPI( task, delegate
				{
					EmitNotify( eNOTIFY.MULTI_DECK_REMATCH, delegate
					{
						OnAck( new Dictionary<string, object>		
							{
								{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.MULTI_DECK_DECIDE ]}
							}					   
						);
					} );
				});
			}
			else
			{
				EmitNotify( eNOTIFY.MULTI_DECK_REMATCH, delegate
					{
						OnAck( new Dictionary<string, object>		
							{
								{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.MULTI_DECK_DECIDE ]}
							}					   
						);
					} );
			}
		}

		#endregion

		#region API Method

		/// <summary>
		/// Sends one notification for id. With no NetworkAgent it runs the callback at once, which
		/// lets the whole ack chain run locally; with an agent present the callback is not called
		/// here and IsEmitExec stays true until OnAck runs. IDs without their own case are sent
		/// with an empty body.
		/// </summary>
		private void EmitNotify( eNOTIFY id, Action callback )
		{
			if( m_room.NetworkAgent == null )
			{
				callback.Call();
				return;
			}
			IsEmitExec = true;
			string uri = NOTIFY_TO_URI[(int)id];
			switch(id)
			{
			default:
				m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, null, null, true, true);
				break;
			// INIT sends the battle count, the rule and the win counts seen from the owner's side.
			// For example, with 2 local wins and 1 opponent win, the owner sends ownerWin 2 and
			// guestWin 1, while the guest sends ownerWin 1 and guestWin 2.
			case eNOTIFY.INIT:
				Dictionary<string, object> roomInfo = new Dictionary<string, object>();
				roomInfo.Add("battleNum", m_room.TotalBattleNum);
				roomInfo.Add("rule", m_room.Rule);
				if (Target.IsOwner)
				{
					roomInfo.Add("ownerWin", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE));
					roomInfo.Add("guestWin", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY));
				}
				else
				{
					roomInfo.Add("ownerWin", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY));
					roomInfo.Add("guestWin", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE));
				}
				m_room.NetworkAgent.EmitMsgPack("InitRoom", RealTimeNetworkAgent.EmitCategory.room, roomInfo, null, true, true);
				break;
			// The opponent's friend state is sent as 1 or 0.
			case eNOTIFY.ENTER:
				int isFriend = 0;
				if (m_room.OppoCtrl.Target.IsFriend)
				{
					isFriend = 1;
				}
				var body = new Dictionary<string, object>{{ "isFriend", isFriend}};
				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, body, null, true, true );
				break;
			// Sends the local win count from PlayerPrefs inside the notify wrapper, so the
			// receiver can tell it apart from a deck-number notice.
			case eNOTIFY.NOTIFY_WIN:
				int wins = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_WIN_MINE);
				var recWinBody = new Dictionary<string, object>{{ ROOM_NOTIFY_KEY, new Dictionary<string, object>{{"Wins", wins}}}};
				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, recWinBody, null, true, true );
				break;
			case eNOTIFY.NOTIFY_DECK_CREATE:
				var recBody = new Dictionary<string, object>{{ ROOM_NOTIFY_KEY, new Dictionary<string, object>{{"deckNumber", Target.DeckCreateNumber}}}};
				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, recBody, null, true, true );
				break;
			// Resolves the character ID for each of the three candidate classes and sends the
			// classes and characters as class_id_1..3 and chara_id_1..3.
			case eNOTIFY.PICK_BEGIN_CREATE_DECK:
				int[] candidateCharaIds = new int[3];
				for(int i = 0;  i< candidateCharaIds.Length; i++ )
				{
					ClassCharacterMasterData charaPrm = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId( Target.CandiateClassIds[i], true );
					candidateCharaIds[i] = charaPrm.chara_id;
				}

				var beginCreateBody = new Dictionary<string, object>{
					{
						"candidate_class_ids" , new Dictionary<string, object>{ 
							{"class_id_1", Target.CandiateClassIds[0]},
							{"class_id_2", Target.CandiateClassIds[1]},
							{"class_id_3", Target.CandiateClassIds[2]},
							{"chara_id_1", candidateCharaIds[0]},
							{"chara_id_2", candidateCharaIds[1]},
							{"chara_id_3", candidateCharaIds[2]}
						}
					}
	    		};

				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, beginCreateBody, null, true, true );
				break;
			// Sends the selected class with its character, the card IDs picked so far, and the
			// current candidate card list.
			case eNOTIFY.PICK_SELECT_CLASS:
				var selectClassBody = new Dictionary<string, object>{
					{"class_info", new Dictionary<string, object>
						{
							{"selected_class_id",Target.SelectedClassId},
							{"selected_chara_id", GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId( Target.SelectedClassId, true ).chara_id}
						}
					}
				};

				selectClassBody.Add("deck_info", new Dictionary<string, object>{{"selected_card_ids", Target.SelectedCardIds}});
				selectClassBody.Add("candidate_card_list", Data.RoomTwoPickInfo.candidateCardInfo.candidateCards);
				
				m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, selectClassBody, null, true, true);
				break;
			// The draft deck's skin ID is updated from its class before sending, so the deck info
			// the receiver gets carries the skin that matches its class.
			case eNOTIFY.PICK_SELECT_CARD:
				var cardBody = new Dictionary<string, object>();

				//選択時のスキンIDを保持
				Data.RoomTwoPickInfo.deckData.SkinId = GameMgr.GetIns().GetDataMgrIns().GetCharaPrmByClassId( Data.RoomTwoPickInfo.deckData.classId, true ).skin_id;

				cardBody.Add("deck_info", Data.RoomTwoPickInfo.deckData);
				cardBody.Add("candidate_card_list", Data.RoomTwoPickInfo.candidateCardInfo.candidateCards );

				m_room.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, cardBody, null, true, true);
				
				break;
			// Sent by RetryDeckCreate as {notify: {retry_deck_create: 0}}.
			case eNOTIFY.PICK_DECK_RESET:
				var deckResetBody = new Dictionary<string, object>{{ROOM_NOTIFY_KEY, new Dictionary<string, object>{{"retry_deck_create", 0}}}};
				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, deckResetBody, null, true, true );
				break;
			case eNOTIFY.MULTI_DECK_DECIDE:
				var multiDeckdecideBody = new Dictionary<string, object>();
				multiDeckdecideBody.Add("deckList", Target.MultiDeckList);
				m_room.NetworkAgent.EmitMsgPack( uri, RealTimeNetworkAgent.EmitCategory.room, multiDeckdecideBody, null, true, true );
				break;
			}		
		}

		/// <summary>
		/// Handles an acknowledgement by its "uri" value, usually passing on to the base-class
		/// version of the action that sent it. Unknown uris are ignored, but every call, known or
		/// not, clears IsEmitExec at the end.
		/// </summary>
		public void OnAck( Dictionary<string, object> inObject)
		{
			switch( inObject["uri"].ToString() )
			{
			// Only the room result is set here; no base method is called for the first room entry.
			case "InitRoom":		//	ルーム初回入室
				m_room.Result = RoomConnectController.eRESULT.SUCCESS;
				break;
			case "SetupComplete":	//	準備完了
				base.Ready();
				break;
			case "SetupCancel":		//	準備完了キャンセル
				base.CancelReady();
				break;
			case "DeckSelect":		//	デッキ選択画面へ
				base.SelectDeckOpen();
				break;
			case "DeckConfirm":		//	デッキ決定
				base.SelectDeckClose();
				break;
			// Creation and entry both mark the result as SUCCESS before the base handler runs.
			case "RoomCreate":		//	ルーム作成
				m_room.Result = RoomConnectController.eRESULT.SUCCESS;	
				base.CreateRoomBattleServer( m_room );
				break;	
			case "RoomEntry":		//	ルーム入室
				m_room.Result = RoomConnectController.eRESULT.SUCCESS;	
				base.EnterRoomBattleServer();
				break;
			case "Leave":			//	退出
				base.ExitRoom( m_room.RoomID );
				break;
			case "Kick":			//  キック
				base.KickRoom();
				break;
			case "Release":			//	強制終了
				base.CloseRoom();
				break;
			case "ForceRelease":	//	強制終了
				base.ForceCloseRoom();
				break;
			// Tells the two notify payloads apart by key: a "deckNumber" key leads to the
			// deck-create handler, and anything else is treated as a win notice. Both base
			// handlers get null.
			case "RoomNotify":		//	通知の受け取り
				if(inObject.ContainsKey( ROOM_NOTIFY_KEY ))
				{
					var roomNotify = inObject[ROOM_NOTIFY_KEY] as Dictionary<string, object>;
					if( roomNotify != null )
					{
						if( roomNotify.ContainsKey("deckNumber") )
						{
							base.NotifyDeckCreateNumber( null );
						}
						else
						{
							base.NotifyWin( null );
						}
					}
				}
				break;
			// In a TwoPick room the owner also sends its current draft selection here, before
			// moving to the deck creation screen.
			case "InitPlaylistRoom":
				// ツーピックドラフトモードの場合デッキ作成画面に遷移する前に送信するようにする
				if( m_room.Rule == RoomConnectController.eRule.TwoPick && Target.IsOwner )
				{
					EmitNotify( eNOTIFY.PICK_SELECT_CARD, delegate
					{
						OnAck( new Dictionary<string, object>		
							  {
							{ "uri", NOTIFY_TO_URI[(int)eNOTIFY.PICK_SELECT_CARD ]}
						}					   
						);
					} );
				}
				break;

			default:
				break;
			}

			IsEmitExec = false;
		}
		#endregion
	
		/// <summary>
		/// Stays false until the first successful EnterRoomSuccess, which only sets it; later
		/// successes then call base.EnterRoomServer.
		/// </summary>
		private bool isEmitEnterRoom = false;
	}
}
