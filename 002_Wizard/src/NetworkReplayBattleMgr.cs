/*
 * Runs a recorded battle as a replay by reusing the watch-battle flow with a replay receiver and
 * setup-card event, and adds on-screen pause, single-step and fast-forward controls. The pause
 * button flips isStopReplay and greys or ungreys the step button, while the step button only
 * raises isForwardReplay. The fast-forward button can only be built once the turn-end button
 * exists, so a coroutine waits for it. Fast-forward toggles isSkipReplay and drives the global
 * Time.timeScale. Retiring returns to MyPage, and every finish report uses the replay data's
 * recorded result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using Wizard.BattleData;
using Wizard.Log;
using Wizard.Analytics;
using Wizard.Net;
using Wizard.Logic;
using Wizard.Zone;
using Wizard.Cineraria;
using Wizard.CardGame.Events;
using static Wizard.Data;
using Wizard.BattleMgr;

public class NetworkReplayBattleMgr : NetworkWatchBattleMgr {

  /// <summary>
  /// Values written to the global Time.timeScale, so skipping runs game time five times faster than
  /// normal.
  /// </summary>
  private const int NORMAL_SPEED                = 1;
  private const int SKIP_SPEED                  = 5;
  private const string PLAY_BUTTON_NAME         = "btn_replay_play";
  private const string PAUSE_BUTTON_NAME        = "btn_replay_pause";
  private const string SKIP_BUTTON_NAME         = "btn_replay_turn_end";

  public UIButton StopReplayBtn;
  public UIButton ReplayForwardBtn;
  public UIButton ReplaySkipBtn;
  /// <summary>
  /// Cached from the skip button's first child so ResetSkipStatus can put the skip icon back.
  /// </summary>
  private UISprite ReplaySkipBtnSprite;

  public Wizard.Replay.ReplayController ReplayController;
  
  public NetworkReplayBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator) {
    // Replay-specific receiver and setup-card event, each given this manager.
    networkReceiver = new NetworkReplayBattleReceiver(this);
    networkBattleSetupCardEvent = new NetworkReplayBattleSetupCardEvent(this, networkBattleData, spellBoostCards);

    // replay 버튼
    GameMgr.GetIns().GetPrefabMgrIns().Load("Prefab/UI/Replay/BtnStopReplay");
    StopReplayBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject, GameMgr.GetIns().GetPrefabMgrIns().Get("Prefab/UI/Replay/BtnStopReplay")).GetComponent<UIButton>();
    var StopReplayBtnSprite = StopReplayBtn.transform.GetChild(0).GetComponent<UISprite>();

    StopReplayBtn.GetComponent<UIAnchor>().uiCamera = GameMgr.GetIns().GetGameObjMgrIns().GetUIContainerCam();
    StopReplayBtn.gameObject.SetActive(false);
    // Clearing first means a click runs only the delegate added below.
    StopReplayBtn.onClick.Clear();
    StopReplayBtn.onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      // Example: the first click sets the flag to true, shows the play sprite and ungreys the step
      // button, so stepping is offered only while paused.
      isStopReplay = !isStopReplay;
      if (isStopReplay) {
        StopReplayBtnSprite.spriteName = PLAY_BUTTON_NAME;
        UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, false);
      } else {
        StopReplayBtnSprite.spriteName = PAUSE_BUTTON_NAME;
        UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);
      }
    }));
    
    // replay 1턴 진행 버튼
    GameMgr.GetIns().GetPrefabMgrIns().Load("Prefab/UI/Replay/BtnReplayForward");
    ReplayForwardBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject, GameMgr.GetIns().GetPrefabMgrIns().Get("Prefab/UI/Replay/BtnReplayForward")).GetComponent<UIButton>();
    // Anchored to the pause button so it keeps its position relative to it.
    ReplayForwardBtn.GetComponent<UIAnchor>().container = StopReplayBtn.gameObject;
    ReplayForwardBtn.gameObject.SetActive(false);
    ReplayForwardBtn.onClick.Clear();
    ReplayForwardBtn.onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      // Only sets the flag to true and never toggles it.
      isForwardReplay = true;
    }));
    // Starts greyed to match isStopReplay, which defaults to false.
    UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);

    // Runs on UIManager because the turn-end button may not exist yet during construction.
    UIManager.GetInstance().StartCoroutine(WaitTillTurnEndUIReady());
  }

  public bool isStopReplay { get; private set; }

  public bool isForwardReplay { get; set; }

  public bool isSkipReplay { get; private set; }
  
  public override int MaxDeckCount {
    get {
      // Room two-pick battles use 30 cards, and every other type uses 40.
      return GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.ROOMTWOPICK ? 30 : 40;
    }
  }

  IEnumerator WaitTillTurnEndUIReady() {
    // Polls once per frame until the turn-end button object is present.
    while (!this.BattlePlayer.PlayerBattleView.TurnEndBtn) {
      yield return null;
    }
    GameMgr.GetIns().GetPrefabMgrIns().Load("Prefab/UI/Replay/BtnSkipReplay");
    ReplaySkipBtn = NGUITools.AddChild(this.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton(), GameMgr.GetIns().GetPrefabMgrIns().Get("Prefab/UI/Replay/BtnSkipReplay")).GetComponent<UIButton>();
    ReplaySkipBtnSprite = ReplaySkipBtn.transform.GetChild(0).GetComponent<UISprite>();
    ReplaySkipBtn.gameObject.SetActive(false);
    ReplaySkipBtn.onClick.Clear();
    ReplaySkipBtn.onClick.Add(new EventDelegate(() => {
      GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
      isSkipReplay = !isSkipReplay;
      if (isSkipReplay) {
        // Skipping shows the pause sprite and a speed of 5, and a second click restores normal
        // speed.
        ReplaySkipBtnSprite.spriteName = PAUSE_BUTTON_NAME;
        Time.timeScale = SKIP_SPEED;
      } else {
        ResetSkipStatus();
      }
    }));
  }

  /// <summary>
  /// Left empty so no disconnect check is set up for replays.
  /// </summary>
  protected override void SetUpDisconnectCheck() {
  }

  /// <summary>
  /// Clears the skip flag, icon and speed together, so replay speed never stays boosted after a
  /// retire.
  /// </summary>
  public void ResetSkipStatus() {
    isSkipReplay = false;
    ReplaySkipBtnSprite.spriteName = SKIP_BUTTON_NAME;
    Time.timeScale = NORMAL_SPEED;
  }

  /// リプレイのためオート観戦の代わりにリプレイ停止のイベントに差し替える
  protected override void SetUpRetireEvent() {
    this.BattlePlayer.PlayerBattleView.OnRetire += () => { 
      // 通信が切られた後の場合はここでreturn
      if (ToolboxGame.RealTimeNetworkBattle == null) {
        return;
      }

      // Speed is reset before anything else so the battle-end sequence runs at a scale of 1.
      // Playback and coroutines stop before the battle object is destroyed.
      ResetSkipStatus();
      ReplayController._replayDataHandler.Stop();
      BattleCoroutine.GetInstance().StopAllCoroutines();
      ToolboxGame.RealTimeNetworkBattle.DestroyObj();

      UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(() => {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        // リプレイから戻ってきた場合は、マイリストを表示する
        param.MyPageMenuIndex = 6;
        param.IsCutCardMotion = true;
        param.OnFinishChangeView = () => { 
          UIManager.GetInstance().CreateReplayDialog();
        };
        param.IsUpdateFooterMenuTexture = true;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);  
      }));
    };
  }

  /// <see cref="BattleMgr:DisposeBattleGameObj">
  public override void DisposeBattleGameObj() {
    base.DisposeBattleGameObj();
    // Time.timeScale is global, so it is reset here or the next scene would keep the fast-forward
    // speed.
    GameMgr.GetIns().DisposeReplayControl();
    Time.timeScale = NORMAL_SPEED;
    GameObject.Destroy(StopReplayBtn.gameObject);
    GameObject.Destroy(ReplayForwardBtn.gameObject);
  }

  /// <see cref="BattleMgr:ReceiveRetire">
  public override void ReceiveRetire(bool isWin) {
    // リプレイデータの勝敗と引数isWinの勝敗の両方をチェック
    if (isWin != ReplayBattleInfo.is_win) {
      // Example: the replay records a win but isWin is false, so the battle finishes through the
      // override below, which reports the win.
      FinishBattleSend("Replay Retire Diff", ReplayBattleInfo.is_win);
    } else {
      base.ReceiveRetire(isWin);
    }
  }

  protected override void FinishBattleSend(string log, bool isWin = false) {
    // The caller's value is discarded, so the report always carries the replay data's result.
    isWin = ReplayBattleInfo.is_win;
    base.FinishBattleSend(log, isWin);
  }

  /// オートプレイ待ちとして処理しない
  protected override bool isNetworkOepn() {
    return true;
  }
}
