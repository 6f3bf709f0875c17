/*
 * Lets the player pick an emote. Start loads the emotion resources and shows the buttons. Each
 * Update finds the icon under the pointer, or the keyboard-chosen icon, then focuses it and shows
 * its voice text; if no icon has ever been focused, a hint appears once SUPPORT_MESSAGE_TIME
 * seconds have passed with nothing focused. End plays the chosen emote, raises OnEmotion, and
 * hides the buttons and messages. Every visual is registered on _emotionVfxMgr as an immediate
 * vfx, so each method returns NullVfx. Small SequentialVfxPlayer subclasses below show and hide
 * the message and the alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

using Cute;

namespace Wizard.Battle.Touch {
  /// <summary>
  /// エモーションの選択を行うタッチプロセッサ
  /// </summary>
  public class EmotionTouchProcessor : ITouchProcessor
  {
    /// <summary>
    /// Seconds without any focus, counted in Update's dt, before the no-selection hint appears.
    /// </summary>
    private const float SUPPORT_MESSAGE_TIME = 1f;
    private readonly IPlayerEmotion _emotion;
    private readonly IBattleResourceMgr _resourceMgr;
    private GameObject _focusIconObject = null;
    /// <summary>
    /// Only grows, so once past the threshold it stays past; after that, whether the hint shows
    /// depends on _notFocusYet.
    /// </summary>
    private float _focusWaitTime = 0.0f;

    public event Action OnEmotion;
    private InputMgr _inputMgr;
    VfxMgr _emotionVfxMgr;
    private NetworkTouchControl _networkTouchControl;
    private bool _isKeyboard;
    /// <summary>
    /// Index into _iconList, changed by the arrow keys and wrapped into range.
    /// </summary>
    private int _keyboardFocusNumber;
    private GameObject _keyboardFocusObject;
    /// <summary>
    /// In keyboard mode this alone ends the touch; it is set by Enter, cancel, the emotion key, the
    /// battle menu, an open dialog, or a press off the icons.
    /// </summary>
    private bool _isKeyboardEnter;
    /// <summary>
    /// True until the first frame with a focused icon; after that the no-selection hint is never
    /// shown again by this processor.
    /// </summary>
    private bool _notFocusYet = true;
    /// <summary>
    /// Snapshot of the icon objects taken on the first keyboard frame where they exist.
    /// </summary>
    private List<GameObject> _iconList;

    /// <summary>
    /// バックパネルタッチ時に使用するコンストラクタ
    /// </summary>
    public EmotionTouchProcessor(IPlayerEmotion emotion, IBattleResourceMgr resourceMgr, OldTouchControl touchControl, InputMgr inputMgr, VfxMgr emotionVfxMgr, bool isKeyboard = false)
    {
      _emotion = emotion;
      _resourceMgr = resourceMgr;
      _inputMgr = inputMgr;
      _emotionVfxMgr = emotionVfxMgr;
      _isKeyboard = isKeyboard;
    }

    public virtual VfxBase Start()
    {
      var startResult = SequentialVfxPlayer.Create(
        _emotion.LoadResource(),
        _emotion.ShowButtons()
      );
      _emotionVfxMgr.RegisterImmediateVfx(startResult);

      return NullVfx.GetInstance();
    }

    public virtual VfxBase Update(float dt, Camera camera)
    {
      _focusIconObject = OldTouchControl.FindTouchPositionObject(_emotion.IconObjects, camera);
      // When the keyboard has chosen an icon, it replaces whatever icon is under the pointer.
      if (_isKeyboard) {
        KeyboardChangeFocusIcon();
        if (_keyboardFocusObject != null) {
          _focusIconObject = _keyboardFocusObject;
        }
      }

      if (_focusIconObject == null) {
          _focusWaitTime += dt;
          // With frames of 0.016 s, the hint appears on about the 63rd frame without focus,
          // provided no icon was ever focused.
          if (_focusWaitTime >= SUPPORT_MESSAGE_TIME && _notFocusYet) {
            var res = new EmotionShowNoSelectedMessageVfx();
            _emotionVfxMgr.RegisterImmediateVfx(res);
          } else {
            var res = ParallelVfxPlayer.Create(
              new EmotionHideMessageVfx(_resourceMgr),
              new EmotionHideNoSelectedMessageVfx(),
              InstantVfx.Create(() => _emotion.FocusIcon(_focusIconObject)),
              InstantVfx.Create(_emotion.UnfocusAllIcons)
            );
            _emotionVfxMgr.RegisterImmediateVfx(res);
          }
          return NullVfx.GetInstance();
      }
      _notFocusYet = false;
      var showMessage = ParallelVfxPlayer.Create(
        new EmotionShowMessageVfx(_emotion.GetVoiceTextFromIconObject(_focusIconObject)),
        InstantVfx.Create(() => _emotion.FocusIcon(_focusIconObject))
      );
      _emotionVfxMgr.RegisterImmediateVfx(showMessage);

      return NullVfx.GetInstance();
    }

    public virtual VfxWith<ITouchProcessor> End()
    {
      var focusVoiceVfx = NullVfx.GetInstance() as VfxBase;
      if (_isKeyboard) {
        // In keyboard mode the pointer result is discarded, and a cancelled pick leaves this null,
        // so nothing plays.
        _focusIconObject = _keyboardFocusObject;
      }

      if (_focusIconObject != null) {
        // OnEmotion fires only when an icon was chosen.
        OnEmotion.Call();
        focusVoiceVfx = _emotion.PlayEmotionFromIconObject(_focusIconObject);
      }

      _emotion.CancelShowButtons();
      // Starts empty and is filled below, so the voice, button hiding and message hiding all run
      // together.
      var endResult = ParallelVfxPlayer.Create(
        new VfxBase[0]);
      endResult.Register(focusVoiceVfx);
      // Passing the chosen icon lets HideButtons treat it differently from the plain call.
      var endVfx = _focusIconObject != null ? _emotion.HideButtons(_focusIconObject) : _emotion.HideButtons();
      endResult.Register(endVfx);
      endResult.Register(new EmotionHideMessageVfx(_resourceMgr));
      endResult.Register(new EmotionHideNoSelectedMessageVfx());
      if (_focusIconObject != null && _isKeyboard) {
        // Only a keyboard pick sets the input manager's keyboard emotion wait time, here to 1.6.
        endResult.Register(InstantVfx.Create(() => _inputMgr.SetKeyboardEmotionWaitTime(1.6f)));
      }
      _emotionVfxMgr.RegisterImmediateVfx(endResult);

      return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
    }

    public virtual bool CheckIsEnd()
    {
      if (_isKeyboard) {
        return _isKeyboardEnter;
      }
      return !_inputMgr.IsPress();
    }

    public void KeyboardChangeFocusIcon()
    {
      // The battle-menu key or any open dialog ends the picker with no selection.
      if (_inputMgr.IsKeyboardBattleMenu() || UIManager.GetInstance().NowOpenDialog != null) {
        _isKeyboardEnter = true;
        _keyboardFocusObject = null;
        return;
      }

      var iconObjects = _emotion.IconObjects;
      if (iconObjects == null) {
        return;
      }
      if (_iconList == null) {
        _iconList = new List<GameObject>(iconObjects);
      }

      // Pressing both arrows in the same frame cancels out.
      if (_inputMgr.IsKeyboardRightArrow()) {
        _keyboardFocusNumber++;
      }
      if (_inputMgr.IsKeyboardLeftArrow()) {
        _keyboardFocusNumber--;
      }
      // Returns before the object is updated, so an arrow pressed in the same frame as Enter does
      // not change the pick.
      if (_inputMgr.IsKeyboardEnter()) {
        _isKeyboardEnter = true;
        return;
      }
      // Because && binds tighter than ||, a press ends the picker only when no icon is under the
      // pointer.
      if (_inputMgr.IsKeyboardCancel() || _inputMgr.IsKeyboardEmotion() || _inputMgr.IsDown() && _focusIconObject == null) {
        _isKeyboardEnter = true;
        _keyboardFocusObject = null;
        return;
      }
      // Wraps both ways: with 4 icons, index -1 becomes 3 and index 4 becomes 0.
      if (_keyboardFocusNumber < 0) {
        _keyboardFocusNumber = _iconList.Count - 1;
      }
      else if (_keyboardFocusNumber >= _iconList.Count) {
        _keyboardFocusNumber = 0;
      }
      _keyboardFocusObject = _iconList[_keyboardFocusNumber];
    }
  }

  /// <summary>
  /// Shows emote text: the one-argument constructor uses the alert panel, while the positioned
  /// constructor loads the shared message prefab and fills its label.
  /// </summary>
  public class EmotionShowMessageVfx : SequentialVfxPlayer
  {
    public const string MESAGE_PREFAB_PATH = "UI/Battle/EmotionMessage";
    public EmotionShowMessageVfx(string message)
    {
      this.Register(InstantVfx.Create(() => {
        var battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
        battlePlayerView.ShowAlert(PanelMgr.BattleAlertType.SelectedEmotionIcon, false, message);
      }));
    }

    public EmotionShowMessageVfx(string message, Vector3 position, IBattleResourceMgr resourceMgr){
      this.Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH));
      this.Register(InstantVfx.Create(() => {
        var messageObject = resourceMgr.GetSharedObject(MESAGE_PREFAB_PATH);
        messageObject.SetActive(true);
        messageObject.layer = LayerMask.NameToLayer("FrontUI");
        // Expects the prefab to hold a child Scale containing a MessageLabel with a UILabel.
        var messageLabel = messageObject.transform.FindChild("Scale").FindChild("MessageLabel").GetComponent<UILabel>();
        messageLabel.text = message;
        messageObject.transform.position = position;

        var battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
        battlePlayerView.HideAlertDialogue(PanelMgr.BattleAlertType.SelectedEmotionIcon);
      }));
    }      
  }

  /// <summary>
  /// The load step is registered first, so the shared object exists before the sequential instant
  /// step hides it.
  /// </summary>
  public class EmotionHideMessageVfx : SequentialVfxPlayer
  {
    public EmotionHideMessageVfx(IBattleResourceMgr resourceMgr)
    {
      this.Register(resourceMgr.LoadShardObject(EmotionShowMessageVfx.MESAGE_PREFAB_PATH));
      this.Register(InstantVfx.Create(() => {
        var messageObject = resourceMgr.GetSharedObject(EmotionShowMessageVfx.MESAGE_PREFAB_PATH);
        messageObject.SetActive(false);
        var battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
        battlePlayerView.HideAlertDialogue(PanelMgr.BattleAlertType.SelectedEmotionIcon);
      }));
    }
  }

  /// <summary>
  /// Shows the alert that tells the player no emote icon is selected.
  /// </summary>
  public class EmotionShowNoSelectedMessageVfx : SequentialVfxPlayer
  {
    public EmotionShowNoSelectedMessageVfx()
    {
      this.Register(InstantVfx.Create(() => {
        var battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
        battlePlayerView.ShowAlert(PanelMgr.BattleAlertType.NoSelectedEmotionIcon);
      }));
    }
  }

  /// <summary>
  /// Hides the no-selection alert; used every frame before the threshold and again in End.
  /// </summary>
  public class EmotionHideNoSelectedMessageVfx : SequentialVfxPlayer
  {
    public EmotionHideNoSelectedMessageVfx()
    {
      this.Register(InstantVfx.Create(() => {
        var battlePlayerView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
        battlePlayerView.HideAlertDialogue(PanelMgr.BattleAlertType.NoSelectedEmotionIcon);
      }));
    }
  }
}
