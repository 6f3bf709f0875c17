/*
 * Turns server messages about the other player in a room match into calls on the inherited
 * controller actions. Each time the room connects, OnReceived is installed as the network agent's
 * receive handler. Messages are queued until SaveMessagePlay releases them, and they are ignored
 * whenever the battle scene is showing. Each message is dispatched by its uri. When it carries a
 * retry key, the Retry coroutine waits about a second and then resends the matching request
 * through the room's own-side controller. Leave, Release and Rematch can also start history-reset
 * or leave-room server tasks through ConnectAPI.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class PlayerControllerForOpponent : PlayerController
    {
        /// <summary>
        /// Holds messages in arrival order while _isMessageSave is true, until SaveMessagePlay
        /// replays them.
        /// </summary>
        Queue<Dictionary<string, object>> _receivedMessageQueue = new Queue<Dictionary<string, object>>();
        /// <summary>
        /// Seconds Retry waits before resending.
        /// </summary>
        const float RETRY_INTERVAL = 1f;

        /// <summary>
        /// Starts true in the constructor, so nothing is dispatched until SaveMessagePlay clears
        /// it.
        /// </summary>
        protected bool _isMessageSave 
        { 
            get;
            set;
        }

        public PlayerControllerForOpponent(Player target, RoomConnectController room)
            : base(target, room)
        {
            _isMessageSave = true;
            // Runs on every OnConnect raise and replaces whatever receive handler the agent had
            // with OnReceived.
            room.OnConnect += () => room.NetworkAgent.OnReceivedEvent = OnReceived;    
        }

        /// <summary>
        /// Entry point for every pushed message; it also replays queued messages from
        /// SaveMessagePlay.
        /// </summary>
        private void OnReceived(Dictionary<string, object> received)
        {
            // This check comes before the queue check, so messages arriving during the battle
            // scene are dropped, not kept for later.
            if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
            {
                return;
            }

            if (_isMessageSave)
            {
                _receivedMessageQueue.Enqueue(received);
                return;
            }

            // Any exception while dispatching, such as a missing key, a failed int.Parse or a null
            // from an as-cast, is swallowed by the empty catch, so the message is dropped and
            // anything written before the failure stays.
            try
            {
                switch (received["uri"].ToString())
                { 
                    default:
                        // An unlisted uri is acted on only when it is marked retry, and Retry has
                        // cases for just eight URIs; the others simply end after the wait.
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                        }
                        break;

                    // 入室
                    case "RoomEntry":
                        // A retry-flagged message is not applied to Target; instead Retry resends
                        // the own side's matching request after the interval.
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }

                        // Profile fields are written one at a time, so if a later parse throws,
                        // the earlier fields keep their new values; isFriend and isOfficial mean
                        // true only when they equal 1.
                        if (received.ContainsKey("userName"))
                        {
                            //ユーザー情報
                            Target.Name = received["userName"].ToString();
                            Target.Emblem = int.Parse(received["emblemId"].ToString());
                            Target.Degree = int.Parse(received["degreeId"].ToString());
                            Target.Country = received["countryCode"].ToString();
                            Target.Rank = int.Parse(received["rank"].ToString());
                            Target.IsFriend = (int.Parse(received["isFriend"].ToString()) == 1) ? true : false;
                            Target.ViewerId = int.Parse(received["oppoId"].ToString());
                            Target.IsOfficialUser = int.Parse(received["isOfficial"].ToString()) == 1;
                        }
                        // Carries the series record: total battle count for the room plus each
                        // side's wins.
                        if(received.ContainsKey("battleNum"))
                        {
                            m_room.TotalBattleNum = int.Parse(received["battleNum"].ToString());
                            Target.OwnerWins = int.Parse(received["ownerWin"].ToString());
                            Target.GuestWins = int.Parse(received["guestWin"].ToString());
                        }
                        // The base EnterRoomServer ignores its argument, so the 0 has no effect on
                        // the result.
                        EnterRoomServer(0);
                        break;

                    // Deck selection open and confirm only toggle Target's state and have no retry
                    // handling.
                    case "DeckSelect":
                        SelectDeckOpen();
                        break;
                    case "DeckConfirm":
                        SelectDeckClose();
                        break;

                    case "SetupComplete":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        Ready();
                        break;

                    case "SetupCancel":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        CancelReady();
                        break;

                    case "RoomReady":
                        ReadyRoom();
                        break;

                    // Recognised so it does not reach the default branch, but nothing is done for
                    // it.
                    case "BattleStart":
                        break;

                    case "Kick":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        KickRoom();
                        break;
                    
                    case "Leave":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        ExitRoom(0);
                        // After the opponent leaves a multi-deck room, the history reset is sent
                        // only when this client's own controller is a PlayerControllerForOwn and
                        // its player is the owner.
                        if (m_room.IsMultiDeckRule && m_room.OwnCtrl is PlayerControllerForOwn &&
                            (m_room.OwnCtrl as PlayerControllerForOwn).Target.IsOwner)
                        {
                            //ここで履歴を消す場合はnotifyの対象にしない
							OpenRoomBattleResetHistoryTask task = 
								new OpenRoomBattleResetHistoryTask(m_room.IsOfflineTournament);
                            // The empty callback means nothing follows a successful reset.
                            ConnectAPI(task, ()=>{});
                        }
                        break;

                    case "Release":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }

                        // Without a PlayerControllerForOwn on the own side, the room closes at
                        // once.
                        if (m_room.OwnCtrl is PlayerControllerForOwn == false)
                        {
                            CloseRoom();
                            break;
                        }

                        var ctrl = m_room.OwnCtrl as PlayerControllerForOwn;
                        // When the own side has already force-closed, a leave-room request for the
                        // current RoomID goes out first and closing waits for it.
                        if (ctrl.IsDoneForceClose)
                        {
                            var task = new OpenRoomBattleLeaveRoomTask(m_room.IsOfflineTournament);

                            task.SetParameter(m_room.RoomID);
                            // This goes through the own controller's ConnectAPI, so that
                            // controller's IsConnect tracks it; CloseRoom runs only in the success
                            // callback and is not called if the request fails.
                            ctrl.ConnectAPI(task, () => CloseRoom());
                        }
                        else
                        {
                            CloseRoom();
                        }
                        break;

                    case "ForceRelease":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        ForceCloseRoom();
                        break;

                    // Emotes have no retry handling; the id sits under the stamp key of a nested
                    // chatStamp dictionary and is stored on Target before the emote plays.
                    case EMOTE_URI:

                        var dic = received["chatStamp"] as Dictionary<string, object>;
                        int val = int.Parse(dic[EMOTE_ID_KEY].ToString());
                        Target.LastEmoteId = val;
                        Emote(val);
                        break;

                    case "RoomNotify":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }

                        // The notify dictionary is checked by key in priority order: deckNumber
                        // first, then Wins, then retry_deck_create; a notice matching none of them
                        // does nothing.
                        var notify = received["notify"] as Dictionary<string, object>;
                        if (notify.ContainsKey("deckNumber"))
                        {
                            NotifyDeckCreateNumber(received);
                            break;
                        }
                        else if (notify.ContainsKey("Wins"))
                        {
                            // The opponent's win count is saved to player prefs before NotifyWin
                            // receives the whole message.
                            PlayerPrefsWrapper.SetValue(
                                PlayerPrefsWrapper.ROOM_MATCH_WIN_ENEMY, int.Parse(notify["Wins"].ToString()));
                            NotifyWin(received);
                            break;
                        }
                        else if (notify.ContainsKey("retry_deck_create") && Target.OnTwoPickDeckReset != null)
                        {
                            // The deck-reset handler runs only when one is registered; otherwise
                            // the notice is ignored.
                            Target.OnTwoPickDeckReset();
                        }
                        break;

                    case "DeckEntry":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        // If deckList is absent the indexer throws; if it is not a List<object>,
                        // null is passed on.
                        List<object> deckList = received["deckList"] as List<object>;
                        Target.OnMultiDeck.Invoke(deckList);
                        break;
                    case "Rematch":
                        if (received.ContainsKey("retry"))
                        {
                            UIManager.GetInstance().StartCoroutine(Retry(received["uri"].ToString()));
                            break;
                        }
                        // The rematch handler runs first; the history reset follows only when
                        // IsMultiDeckHistoryClearSoon is false, and it goes through this
                        // controller's ConnectAPI.
                        Target.OnMultiDeckRematch.Invoke();
                        if (m_room.IsMultiDeckHistoryClearSoon == false)
                        {
                            //ここで履歴を消す場合はnotifyの対象にしない
							OpenRoomBattleResetHistoryTask task = 
								new OpenRoomBattleResetHistoryTask(m_room.IsOfflineTournament);
                            ConnectAPI(task, ()=>{});
                        }
                        break;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// With the Conditional attribute, calls to this method are compiled only when the
        /// EVENT_USER symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("EVENT_USER")]
        void EventOnlyReadEnemyDeckList(Dictionary<string, object> received)
        {
        }

        /// <summary>
        /// Waits at least RETRY_INTERVAL, then makes exactly one resend on the own-side controller
        /// for inRetryUrl and ends.
        /// </summary>
        private IEnumerator Retry(string inRetryUrl)
        {
            float time = 0f;
            while (true)
            {
                // Frame time accumulates until it reaches the interval, e.g. at 60 frames per
                // second about 60 frames pass before the resend.
                time += Time.deltaTime;
                if (time >= RETRY_INTERVAL)
                {
                    switch (inRetryUrl)
                    {
                        case "RoomEntry":
                            // The resend uses the room's current RoomID, not a value from the
                            // message.
                            m_room.OwnCtrl.EnterRoomServer(m_room.RoomID);
                            break;

                        case "SetupComplete":
                            m_room.OwnCtrl.Ready();
                            break;

                        case "SetupCancel":
                            m_room.OwnCtrl.CancelReady();
                            break;

                        case "Kick":
                            m_room.OwnCtrl.KickRoom();
                            break;

                        case "Leave":
                            m_room.OwnCtrl.ExitRoom(m_room.RoomID);
                            break;

                        case "Release":
                            m_room.OwnCtrl.CloseRoom();
                            break;
                        // DeckEntry and Rematch resends need a PlayerControllerForOwn; with any
                        // other own-side controller they do nothing.
                        case "DeckEntry":
                            {
                                var ctrl = m_room.OwnCtrl as PlayerControllerForOwn;
                                if (ctrl != null)
                                {
                                    ctrl.MultiDeckSetRetry();
                                }
							break;
							}
                        case "Rematch":
                            {
                                var ctrl = m_room.OwnCtrl as PlayerControllerForOwn;
                                if (ctrl != null)
                                {
                                    ctrl.MultiDeckRematch();
                                }
							break;
							}
                    }
                    // Leaves the loop after the single dispatch, so each retry message produces at
                    // most one resend.
                    break;
                }

                // Yields one frame between checks so the wait does not block.
                yield return null;
            }
        }

        /// <summary>
        /// Releases queued messages and switches to handling new messages directly.
        /// </summary>
        public void SaveMessagePlay()
        {
            // The flag must be cleared first, or OnReceived would re-enqueue each dequeued message
            // and the loop would never end.
            _isMessageSave = false;

            while (0 < _receivedMessageQueue.Count)
            {
                var received = _receivedMessageQueue.Dequeue();
                // Replayed messages still pass the battle-scene check, so any replayed while the
                // battle scene is current are dropped.
                OnReceived(received);
            }
        }

        /// <summary>
        /// The opponent side needs no setup, so the abstract method is met with an empty body.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="roomId">Room identifier.</param>
        public override void InitilizeRoomBattleServer(int roomId)
        {
            //何もしない
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void CreateRoomServer(RoomConnectController room)
        {
            //何もしない
        }
    }
}
