/*
 * Turns per-frame mouse, touch and keyboard input during a battle into card actions: zooming the
 * hand, opening the detail panel, dragging a hand card to play it, attacking, evolving, emotes,
 * opening the deck viewer and starting field gimmicks. Update is the per-frame entry point. While
 * a touch processor is registered, Update hands every frame to it and chains whatever processor
 * its End returns. Otherwise it runs a small state machine: Wait raycasts from the battle camera
 * and either registers a processor or moves to CARD_SELECTED, and CardSelected follows the drag
 * until release, then registers a SetCardProcessor or returns the card to the hand. Fields such as
 * _HitCardObj, _pressedCard, _wentOverDrag and the detail-card fields carry state between frames,
 * and Exit returns to WAIT. The keyboard partial supplies KeyboardWait, which Wait tries first
 * while keyboard mode is on.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using Cute;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Touch;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;
using Wizard.Dialog.Setting;

public partial class OldTouchControl
{
    /// <summary>
    /// Colliders with this tag or the next one are field areas where PlayTapEffect may start a
    /// background tap effect; area 1 is passed as effect number 1 and area 2 as number 2.
    /// </summary>
    private const string TapEffectArea1Tag = "TapEffectArea1";	//タップエフェクト可能エリア
    private const string TapEffectArea2Tag = "TapEffectArea2";	//タップエフェクト可能エリア
    /// <summary>
    /// Tag of the evolution point panel collider; CheckEpPanel compares against it, and touching it
    /// on the player's own turn starts the evolution target processor.
    /// </summary>
    private const string EpPanelTag = "EpPanel";
    /// <summary>
    /// Tag of battle UI colliders; a hit on one stops Wait from hiding the hands and stops
    /// PlayTapEffect from playing anything.
    /// </summary>
    private const string BattleUITag = "BattleUI";
    /// <summary>
    /// Tag of the class button; touches on it are excluded from the "tap empty space closes detail
    /// / hides hand" rules in Wait.
    /// </summary>
    private const string ClassButtonTag = "ClassBtn";
    /// <summary>
    /// Any of these three tags makes CheckFieldGimic pass the touched object to the background's
    /// field gimmick.
    /// </summary>
    const string FieldGimic1Tag = "FieldGimic1";                // フィールドギミック０
    const string FieldGimic2Tag = "FieldGimic2";                // フィールドギミック１
    const string FieldGimic3Tag = "FieldGimic3";                // フィールドギミック２

    //ドラッグ認識距離
    const float DRAG_DISTANCE = 40.0f;
    /// <summary>
    /// Mouse-only play threshold: in OverDragDistancePlay the dragged card's local y must also
    /// exceed this value, on top of the 40-unit upward screen movement.
    /// </summary>
    const float DRAG_DISTANCE_PC = 300.0f;
    /// <summary>
    /// Seconds the pointer must stay over the same card, summed from Time.deltaTime in
    /// checkHoverCard, before the auto detail panel switches to that card.
    /// </summary>
    const float HOVER_TIME = 0.2f;
    /// <summary>
    /// Degrees between straight up and the mouse motion; checkHoverCard switches hand-card detail
    /// at once when motion over hand cards is more than this far from vertical.
    /// </summary>
    const float HOVER_HAND_ANGLE_MAX = 70.0f;

    /// <summary>
    /// Pixels the mouse may drift from where keyboard mode began before Wait hands control back to
    /// the mouse.
    /// </summary>
    const float KEYBOARD_MOUSE_MOVE = 5.0f;
    const int KEYBOARD_SELECT_CARD_MIN = 1;
    /// <summary>
    /// Cooldown in seconds after opening or closing the battle log by key, so one press is not read
    /// as both open and close.
    /// </summary>
    const float KEYBOAD_BATLLE_LOG_WAIT_TIME = 0.15f;

    /// <summary>
    /// Battle manager from the constructor; source of both players, the battle VFX manager, the
    /// detail manager and the CanEvolve checks.
    /// </summary>
    protected BattleMgrBase _battleMgr;

    /// <summary>
    /// Cursor values for the keyboard dialog handlers; NONE means no button highlighted, and
    /// BUTTON_3 is skipped by both handlers.
    /// </summary>
    private const int DIALOG_BUTTON_NONE = -1;
    private const int DIALOG_BUTTON_1 = 0;
    private const int DIALOG_BUTTON_2 = 1;
    private const int DIALOG_BUTTON_3 = 2;
    private const int DIALOG_BUTTON_CLOSE = 3;

    /// <summary>
    /// States used only while no touch processor is registered: Update runs Wait for WAIT,
    /// CardSelected for CARD_SELECTED and Exit (back to WAIT) for EXIT; NONE and MAX have no case
    /// there.
    /// </summary>
    public enum STATE
    {
        WAIT,              //入力待ち
        CARD_SELECTED,     //カード選択完了
        EXIT,              //離脱
        NONE,              //処理なし

        MAX,               //最大値
    };

    /// <summary>
    /// When set, Update ends the active touch processor on its next frame even if the processor has
    /// not reported that it is finished.
    /// </summary>
    public bool IsForceTurnEnd;
    private STATE m_State;
    private BattleCamera m_BattleCamera;
    private BackGroundBase m_BackGround;
    protected VfxMgr _emotionVfxMgr;
    protected VfxMgr _predictionVfxMgr;

    /// <summary>
    /// Static card whose alert should stay up; checkHoverCard returns early while the pointer is
    /// still on it and an alert is showing, and clears it in every other case.
    /// </summary>
    public static BattleCardBase KeepAlertCard = null;

    /// <summary>
    /// Hooks raised during touch handling; the Func ones return VfxBase values that are gathered
    /// with GetAllFuncVfxResults and queued on the prediction VFX manager or passed into
    /// processors.
    /// </summary>
    public event System.Action OnEvolveFocus;
    public event System.Action OnEvolveUnfocus;
    public event System.Func<VfxBase> OnAfterEvolveDragSelect;
    public event System.Func<VfxBase> OnStartEvolveSkillTargetSelect;
    public event System.Action<BattleCardBase> OnTouchCard;
    public event System.Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusAttackTarget;
    public event System.Func<VfxBase> OnUnfocusAttackTarget;
    public event System.Func<BattleCardBase, VfxBase> OnSelectPlayTargetCard;
    public event System.Func<VfxBase> OnCancelPlayTargetCard;
    public event System.Func<VfxBase> OnPlayCard;
    public event System.Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusSkillTargetSelect;
    public event System.Func<VfxBase> OnUnfocusSkillTargetSelect;
    public event System.Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusEvolutionSkillTargetSelect;
    public event System.Func<VfxBase> OnUnfocusEvolutionSkillTargetSelect;
    public event System.Func<VfxBase> OnTouchProcesserBeforeEnd;

    /// <summary>
    /// Lifecycle flags of _touchProcessor: RegisterTouchProcessor sets Start and Update sets Update
    /// each frame, and Update only calls End when both are set.
    /// </summary>
    public bool IsProcessorStart { get; private set; }
    public bool IsProcessorUpdate { get; private set; }
    public bool IsProcessorEnd { get; private set; }
    /// <summary>
    /// Active touch processor; while it is non-null, Update gives it every frame instead of running
    /// Wait or CardSelected.
    /// </summary>
    public ITouchProcessor _touchProcessor { get; private set; }
    /// <summary>
    /// Card last reported by the player view's OnSelect event, kept current by the subscription in
    /// the constructor.
    /// </summary>
    public BattleCardBase _ownerSelectCard { get; protected set; }

    public Wizard.Battle.View.BattlePlayerView m_PlayerBtlViewIns;
    public Wizard.Battle.Player.Emotion.PlayerEmotion m_PlayerEmotion;
    public BattleCardBase _HitCardObj;//タッチしたカードを格納する変数
    private BattleCardBase _dragTarget; //ドラッグ先のカード

    public BattleEnemyView m_OpponentBattleView;

    private InputMgr m_InputMgrIns ;
    private Vector3 moveWorld;//ドラッグした際に渡す値
    private Vector3 moveArrowWorld;//攻撃する際のドラッグした際に渡す値
    private GameObject _arrowObject;//矢印
    private DetailPanelTouchProcessor detailPanelTouchProcessor;	//詳細カード為
    private EvolutionTouchProcessor evolutionTouchProcessor;
    private AttackSelectControl _AttackSelectControl;
    private Vector2 _mouseFirstPos;//マウスを押した最初の位置を管理する変数

    /// <summary>
    /// Card the hover logic treats as shown in the detail panel; HideDetailPanel clears it, and
    /// checkHoverCard opens detail straight away while it is null.
    /// </summary>
    private BattleCardBase _detailCardDisplay;
    /// <summary>
    /// Card under the pointer whose dwell time is being summed in _hoverTime; a different card
    /// restarts the count at zero.
    /// </summary>
    private BattleCardBase _detailCardHover;
    /// <summary>
    /// Card a pending HandCardDetail coroutine is about to show; Wait does not restart the open for
    /// the same card, and clearing it before the coroutine resumes stops the panel from opening.
    /// </summary>
    private BattleCardBase _detailCardStart;
    private float _hoverTime;
    /// <summary>
    /// Card whose alert is on screen; checkHoverCard compares against it so hovering that card does
    /// not replace its alert with the detail panel.
    /// </summary>
    private BattleCardBase _alertCard;
    /// <summary>
    /// Becomes true once a hand-card drag has passed DRAG_DISTANCE after WillPlayCardFromHand reset
    /// it; lets CardSelected and the selection checks notice the pointer coming back below the
    /// threshold.
    /// </summary>
    private bool _wentOverDrag;
    /// <summary>
    /// Mouse position stored at the end of each Update, so checkHoverCard can compute the movement
    /// over one frame.
    /// </summary>
    private Vector2 _lastMousePos;
    /// <summary>
    /// Set when a press lands on the EP panel, so a drag that started there can still open
    /// evolution; cleared each frame no button is held.
    /// </summary>
    private bool _evolutionClick;
    /// <summary>
    /// Card under the pointer when the mouse button went down; a drag only counts as acting on a
    /// card if it started on that same card.
    /// </summary>
    private BattleCardBase _pressedCard;

    /// <summary>
    /// True while keyboard navigation is in charge; Wait sends input to KeyboardWait until a mouse
    /// press or enough mouse movement.
    /// </summary>
    private bool _isKeyboard;
    private Vector3 _keyboardLastMousePosition;
    /// <summary>
    /// Index into the list the keyboard cursor walks (hand, own class-and-field, or enemy
    /// class-and-field); a value equal to the list length stands for the turn-end button, and -1
    /// for no selection.
    /// </summary>
    public int _keyboardSelectCard = -1;
    /// <summary>
    /// Choose which list getFocusKeyboardCardList returns; static so ResetKeyboardSelectCard can
    /// clear them without an instance.
    /// </summary>
    private static bool _isKeyboardFocusPlayCard;
    private static bool _isKeyboardFocusEnemyCard;
    /// <summary>
    /// True while the evolve frame in the detail panel has keyboard focus, so Enter evolves instead
    /// of attacking.
    /// </summary>
    private bool _isKeyboardFocusEvolve;
    /// <summary>
    /// Card being evolved by keyboard; KeyboardWait moves the cursor back onto it once the evolved
    /// card has landed.
    /// </summary>
    private BattleCardBase _keyboardEvolveCard;
    private bool _isKeyboardDetailWindow;
    /// <summary>
    /// Card under the keyboard cursor; null means the cursor is on the turn-end button or nowhere.
    /// </summary>
    private static BattleCardBase _selectKeyboardDisplay;
    /// <summary>
    /// Card whose skill targets are being chosen by keyboard; set by KeyboardEvolve and required
    /// before target lists are built.
    /// </summary>
    private BattleCardBase _hitKeyboardCard;
    /// <summary>
    /// Own field card last focused by the keyboard; if it dies, KeyboardWait resets the cursor
    /// index.
    /// </summary>
    private BattleCardBase _keyboardLastFocus;

    /// <summary>
    /// Whether the keyboard skill target area is the enemy side; it flips left/right and picks
    /// which class-and-field list an index refers to.
    /// </summary>
    private bool _isKeyboardSpellTargetEnemy;
    /// <summary>
    /// Set when a hand card can be a skill target; up/down area changes are then disabled in
    /// KeyboardSkillSelectWait.
    /// </summary>
    private bool _isKeyboardSkillHandTarget;
    /// <summary>
    /// Position in _keyboardSkillTargetList of the highlighted skill target; -1 when none is
    /// chosen.
    /// </summary>
    public int _keyboardSelectSkillTargetCard = -1;
    private KeyboardSpellTarget _keyboardSpellTarget = KeyboardSpellTarget.None;
    /// <summary>
    /// Indices of selectable cards in the current target area's card list, rebuilt for each area
    /// and cycled by KeyboardSelectSkillTarget.
    /// </summary>
    private List<int> _keyboardSkillTargetList = new List<int>();
    /// <summary>
    /// Skills whose targets the keyboard is choosing; KeyboardEvolve sets it to the evolving card's
    /// evolution skills.
    /// </summary>
    private SkillCollectionBase _playSelectSkill;

    /// <summary>
    /// IsTouchable from the last frame that reached the mouse path; KeyboardWait uses it to clear
    /// the keyboard guide when control is lost while a card is raised.
    /// </summary>
    private bool _isKeyboardOldTouchable;
    private bool _isKeyboardEnableClassInfomation;
    /// <summary>
    /// Highlighted button in a keyboard-driven popup dialog; reset to NONE whenever no popup is
    /// open.
    /// </summary>
    private int _selectDialogNumber = DIALOG_BUTTON_NONE;

    /// <summary>
    /// Makes KeyboardWait clear the cursor only on the first frame the battle log is open.
    /// </summary>
    private bool _isInitializeBattleLog;
    /// <summary>
    /// Counts down by Time.deltaTime; the battle log key is ignored until it reaches zero.
    /// </summary>
    private float _keyboardBattleLogWaitTime;

    /// <summary>
    /// Shortcuts to the two players held by the battle manager.
    /// </summary>
    protected BattlePlayer BattlePlayer { get { return _battleMgr.BattlePlayer; } }
    protected BattleEnemy BattleEnemy { get { return _battleMgr.BattleEnemy; } }
    /**
     *コンストラクタ
     */
    public OldTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround)
    {
        // Keeps the collaborators and creates separate VFX managers for emotes and for prediction
        // effects, both ticked from UpdateVfxMgrs.
        _battleMgr = battleMgr;
        m_BattleCamera = battleCamera;
        m_BackGround = backGround;
        _emotionVfxMgr = new VfxMgr();
        _predictionVfxMgr = new VfxMgr();
        m_InputMgrIns = GameMgr.InputMgrIns();
        // SetState only touches the player view for CARD_SELECTED, so setting WAIT before
        // m_PlayerBtlViewIns is assigned does not need the view.
        this.SetState(STATE.WAIT);
        this.m_PlayerBtlViewIns = battleMgr.BattlePlayer.PlayerBattleView;
        // Keeps _ownerSelectCard equal to whatever card the player view reports as selected.
        this.m_PlayerBtlViewIns.OnSelect += ownerCard => _ownerSelectCard = ownerCard;
        this.m_OpponentBattleView = battleMgr.BattleEnemy.BattleEnemyView;
        // Attack selection control shared with the player view; CardSelected cancels attack
        // selection through it when input is lost.
        _AttackSelectControl = m_PlayerBtlViewIns.AttackSelectControl;

    }

    /**
     * 毎フレーム呼ばれている処理
     */
    public VfxBase Update(float dt)
    {
        // When a subclass forbids attacking, any attack targeting from the detail processor and
        // the drag arrow are stopped every frame.
        if (!IsFeasibleAttack())
        {
            if (detailPanelTouchProcessor != null)
            {
                detailPanelTouchProcessor.StopAttackTarget();
            }

            if (m_PlayerBtlViewIns != null)
            {
                m_PlayerBtlViewIns.DragArrowStop(_battleMgr);
            }
        }
        // When a subclass forbids evolution, the evolution processor is told to stop its selection
        // each frame.
        if (!IsFeasibleEvol())
        {
            if( evolutionTouchProcessor != null )
            {
                evolutionTouchProcessor.SetStopSelectFlag();
            }
        }
        // Result when nothing happens this frame.
        VfxBase vfx = NullVfx.GetInstance();
        if ( _touchProcessor != null ) {
			// touchProcessor があるならそれに任せる
            
			var parallelVfxPlayer = ParallelVfxPlayer.Create();
			// The processor's own frame VFX, and any end/start VFX added below, all play in
			// parallel.
			parallelVfxPlayer.Register(_touchProcessor.Update(dt, this.m_BattleCamera.m_Camera));
            IsProcessorUpdate = true;
			// The processor ends either when it reports it is done or when a forced turn end is
			// requested.
			if (_touchProcessor.CheckIsEnd() || IsForceTurnEnd)
			{ // プロセッサの終了がきた場合

                // Only a processor that has been started and updated is ended; Update was just set
                // true above, so in practice this checks that Start ran.
                if (IsProcessorStart && IsProcessorUpdate)
                {
                    // Before-end event VFX go on the prediction manager first, so they are
                    // sequenced ahead of whatever End produces.
                    _predictionVfxMgr.RegisterSequentialVfx(OnTouchProcesserBeforeEnd.GetAllFuncVfxResults()); // 終了処理のVfxを先に格納
                    // End returns its closing VFX together with a follow-up processor, which
                    // replaces the current one; a null follow-up returns control to the state
                    // machine on the next frame.
                    var vfxWith = _touchProcessor.End();
                    IsProcessorEnd = true;
                    _touchProcessor = vfxWith.Value;
                    IsProcessorStart = false;
                    IsProcessorUpdate = false;
                    IsProcessorStart = false;
					parallelVfxPlayer.Register(vfxWith.Vfx);

                    // A follow-up processor is started in the same frame, so its start VFX plays
                    // alongside the previous one's end VFX.
                    if (_touchProcessor != null)
                    {
                        VfxBase start = _touchProcessor.Start();
                        IsProcessorStart = true;
                        parallelVfxPlayer.Register(start);
                    }
                }
			}
			vfx = parallelVfxPlayer;
		} else {
            // No processor: the state picks Wait, CardSelected or Exit.
            switch (this.GetState())
            {
                case STATE.WAIT: 
                    vfx = Wait();
                    break;
                case STATE.CARD_SELECTED:
                    vfx = CardSelected();
                    break;
                case STATE.EXIT:
                    Exit();
                    break;
            }
        }
        // The emote and prediction VFX managers are ticked every frame on both paths.
        UpdateVfxMgrs(dt);
        // Stored after all handling, so next frame's checkHoverCard sees exactly one frame of
        // mouse movement.
        _lastMousePos = Input.mousePosition;
        return vfx;
    }

    void UpdateVfxMgrs(float dt)
    {
        _emotionVfxMgr.Update(dt);
        _predictionVfxMgr.Update(dt);
    }
    /**
     * 入力待ち
     */
    VfxBase Wait()
    {
        // True if either hand is zoomed; decides whether a tap zooms the hand or acts on the card
        // under it.
        bool isZoomHand = (m_PlayerBtlViewIns.HandControl.GetHandState() == HandControl.HandState.Zoom) ||
                            (this.BattleEnemy.BattleEnemyView.HandControl.GetHandState() == HandControl.HandState.Zoom);

        // The EP panel press flag only lives while a button is held.
        if (m_InputMgrIns.IsNone() || m_InputMgrIns.IsUp())
        {
            _evolutionClick = false;
        }

        // Without the player view, hand view or hand control nothing can be handled.
        if( m_PlayerBtlViewIns == null || m_PlayerBtlViewIns.HandView == null || m_PlayerBtlViewIns.HandControl == null )
        {
            return NullVfx.GetInstance();
        }

        // An evolution started while a menu was open is dropped and the turn-end button is
        // restored.
        if (m_PlayerBtlViewIns.IsEvolutionStart && m_PlayerBtlViewIns.IsMenuOpen)
        {
            m_PlayerBtlViewIns.IsEvolutionStart = false;
            m_PlayerBtlViewIns.TurnEndButtonUI.ShowBtn(m_PlayerBtlViewIns.CanPlayerEndTurnImmediately);
        }

        // While the activated-skill choice is on screen, it is closed after 0.05 s and the
        // turn-end button restored; no other input is read this frame.
        if (m_PlayerBtlViewIns.isSpellSelect()) {
            // 発動スキル選択中
            var vfx = SequentialVfxPlayer.Create();
            vfx.Register(WaitVfx.Create(0.05f)); // 一定間隔で実行
            vfx.Register(InstantVfx.Create(() => {
                m_PlayerBtlViewIns.ForceStopShowSelect();
                m_PlayerBtlViewIns.TurnEndButtonUI.ShowBtn(m_PlayerBtlViewIns.CanPlayerEndTurnImmediately);
            }));
            return vfx;
        } 

        // Keyboard mode starts on any key, or when an evolved card has just landed so KeyboardWait
        // can put the cursor back on it.
        if (BattleMgrBase.UseKeyboard)
        {
            if (!_isKeyboard)
            {
                if (m_InputMgrIns.IsKeyboardAny() || m_PlayerBtlViewIns._isEvolutionCardLanding)
                {
                    _isKeyboard = true;
                    _keyboardLastMousePosition = Input.mousePosition;
                }
            }
            if (_isKeyboard)
            {
                // KeyboardWait returns the shared NullVfx when nothing started; any other result
                // means it registered an action and the frame ends here.
                VfxBase keyboardVfx = KeyboardWait(isZoomHand);
                if (keyboardVfx != NullVfx.GetInstance())
                {
                    return keyboardVfx;
                }
                // Mouse drift since keyboard mode began; more than KEYBOARD_MOUSE_MOVE pixels, or
                // a press, hands control back to the mouse.
                Vector3 movement = Input.mousePosition - _keyboardLastMousePosition;

                // KEYBOARD_MOUSE_MOVE 以上動いたらキーボードガイド外す
                if (m_InputMgrIns.IsDown() || movement.magnitude > KEYBOARD_MOUSE_MOVE)
                {
                    // Dropping keyboard mode falls through, so the mouse input of this same frame
                    // is handled below.
                    _isKeyboard = false;
                }
                else
                {
                    // Still in keyboard mode, so pointer input is ignored.
                    return NullVfx.GetInstance();
                }
            }

            // Stored for KeyboardWait, which compares it with the current value to notice that
            // control was lost.
            _isKeyboardOldTouchable = m_PlayerBtlViewIns.IsTouchable();
        }

        // In mouse mode input only counts while the application has focus; in touch mode nothing
        // happens until a press.
        bool isCanMouseControl = false;
        if (BattleMgrBase.UseMouseControl)
        {
            isCanMouseControl = UIManager.GetInstance().ApplicationHasFocus;
        }

        if (!BattleMgrBase.UseMouseControl && !m_InputMgrIns.IsDown())
        {
            return NullVfx.GetInstance();
        }
        if (BattleMgrBase.UseMouseControl  && !isCanMouseControl)
        {
            return NullVfx.GetInstance();
        }

        // The battle-camera ray is used both for all hits (cards, tap areas) and below for the
        // nearest hit; the UI-camera ray is cast lazily into hitsDetail only when the detail panel
        // matters.
        Vector3 touchPosition = Input.mousePosition;
        Ray ray = m_BattleCamera.m_Camera.ScreenPointToRay(touchPosition);
        RaycastHit hit = new RaycastHit();
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
        Ray ray_UI = UIManager.GetInstance().UIRootLoadingCamera.ScreenPointToRay(touchPosition);
        RaycastHit[] hitsDetail = null;

        if(!m_PlayerBtlViewIns.IsTouchable())
        {//操作不能なら処理しない
            return NullVfx.GetInstance();
        }

        var uiManager = UIManager.GetInstance();
        if (uiManager.isOpenDialog() || uiManager.isFading())
        {
            return NullVfx.GetInstance();
        }

        //カメラが存在しなければ処理しない
        if(m_BattleCamera.m_Camera == null)
        {
            return NullVfx.GetInstance();
        }

        // The lock-on effect is cleared each frame before new input is read.
        m_PlayerBtlViewIns.LockOnEffectOff();

        // 手札が拡大されていなければ、タッチした手札を拡大する
        if (!isZoomHand)
        {
            // In mouse mode hovering over or pressing a hand card zooms the hand and uses up the
            // frame; in touch mode a press zooms and the same press is then processed with
            // isZoomHand updated.
            if (BattleMgrBase.UseMouseControl)
            {
                if (m_InputMgrIns.IsNone() || m_InputMgrIns.IsDown())
                {
                    if (TryZoomHand(hits))
                    {
                        return NullVfx.GetInstance();
                    }
                }
            }
            else if (!BattleMgrBase.UseMouseControl && m_InputMgrIns.IsDown())
            {
                isZoomHand = TryZoomHand(hits);
            }
        }
        else if (GameMgr.GetIns().IsAdmin && m_InputMgrIns.IsDown())
        {
            // すでに拡大されている間でも、
            isZoomHand |= TryZoomHand(hits);
        }

        // A card counts as clicked only on a completed click over a non-null card.
        Func<BattleCardBase, bool> clickCard = (BattleCardBase card) => m_InputMgrIns.IsClick() && card != null;
        if (BattleMgrBase.UseMouseControl)
        {
            // Mouse-only shortcuts (play, evolve, detail) and hover handling.
            BattleCardBase hitCard = TouchCard(hits);

            // The card under the press is remembered and cleared once no button is held; drags
            // only act on a card when they started on it.
            if (m_InputMgrIns.IsDown())
            {
                _pressedCard = hitCard;
            }
            else if (m_InputMgrIns.IsNone() || m_InputMgrIns.IsUp())
            {
                _pressedCard = null;
            }

            // Cards still in their draw animation and class cards never take shortcuts.
            bool isCardTouch = hitCard != null && !hitCard.IsOnDraw && !hitCard.IsClass;

            // The play shortcut (right or middle click per setting) on an own hand card plays it
            // only on the player's turn with the hand zoomed; otherwise the input is used up with
            // no action.
            if (isCardTouch && hitCard.IsInHand && hitCard.IsPlayer && UsePlayShortcut())
            {
                if (this.BattlePlayer.IsSelfTurn && isZoomHand)
                {
                    _HitCardObj = hitCard;
                    if (WillPlayCardFromHand(true))
                    {
                        // WillPlayCardFromHand began a drag, so the card is put back in its hand
                        // slot before SetCardProcessor takes over.
                        m_PlayerBtlViewIns.MoveCardCancel(_HitCardObj, _HitCardObj.transform.localPosition, _HitCardObj.transform.localRotation, false);
                        SetCardProcessor setCardProcessor = CreateSetCardProcessor(hitCard, m_InputMgrIns, _predictionVfxMgr);
                        return RegisterTouchProcessor(setCardProcessor);
                    }

                    return NullVfx.GetInstance();
                }
            }
            else if (isCardTouch && hitCard.IsOnField && hitCard.IsPlayer && UseEvolutionShortcut())
            {
                // The evolution shortcut on an own field card evolves it if the battle manager
                // allows; otherwise the input is used up.
                if (_battleMgr.CanEvolve(hitCard))
                {
                    HideAlert();
                    HideDetailPanel();
                    // With evolve confirmation enabled, the simple evolution processor is only
                    // registered when the dialog's first button is pressed.
                    if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE))
                    {
                        var dialog = _battleMgr.m_DetailMgr.m_DetailPanelControl._evolutionConfirmation.Show(this.BattlePlayer);
                        dialog.onPushButton1 = () =>
                        {
                            _battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;
                            RegisterTouchProcessor(CreateEvolutionSimpleProcessor(hitCard));
                        };
                        return NullVfx.GetInstance();
                    }

                    // Without confirmation, evolution starts at once.
                    EvolutionSimpleProcessor evolutionSimpleProcessor = CreateEvolutionSimpleProcessor(hitCard);
                   return RegisterTouchProcessor(evolutionSimpleProcessor);
                }
                else
                {
                    return NullVfx.GetInstance();
                }
            }
            else if (UseDetailShortcut() && _IsHoverActionCard(hitCard) && _detailCardStart != hitCard
                && (!m_PlayerBtlViewIns.isDetailOn() || m_PlayerBtlViewIns.m_DetailOpenCard != hitCard))
            {
                // The detail shortcut opens detail for a hoverable card that is not already
                // opening or shown; the flag is true only for a field card clicked on the left
                // half of the screen.
                HideAlert();
                StartOpenHandDetail(hitCard, !hitCard.IsInHand && Input.mousePosition.x < Screen.width / 2f);
            }
            else
            {
                // With no button held, the hover logic runs unless the pointer is over the open
                // detail panel.
                if (m_InputMgrIns.IsNone())
                {
                    if (m_PlayerBtlViewIns.isDetailOn() && hitsDetail == null)
                    {
                        hitsDetail = Physics.RaycastAll(ray_UI.origin, ray_UI.direction, Mathf.Infinity);
                    }

                    // 詳細パネル部分の場合、スルーさせる
                    if (!m_PlayerBtlViewIns.isDetailOn() || !hitsDetail.Any(entry => entry.collider.CompareTag("DetailPanel")))
                    {
                        checkHoverCard(hits, isZoomHand);
                    }
                }
            }
        }

        // メニュー中はタッチ入力受け入れない
        if (m_PlayerBtlViewIns.IsMenuOpen)
        {
            return NullVfx.GetInstance();
        }

        // Press state read once and used by every check below.
        bool isDown = m_InputMgrIns.IsDown();

        // Empty parallel player returned by the later exits that handle input without producing
        // effects.
        var p = ParallelVfxPlayer.Create();


        // The nearest hit decides deck holders, EP panel, class button and gimmicks, while the
        // card itself is chosen from all hits by TouchCard.
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
        {
            if (isDown)
            {
                //  タッチのタグが CardHolder なら
                if (hit.collider.CompareTag("CardHolder"))
                {
                    // A press on a deck holder opens the deck viewer for that side.
                    return RegisterDeckTouchProcessor(m_PlayerBtlViewIns);
                }
                else if (hit.collider.CompareTag("ECardHolder"))
                {
                    return RegisterDeckTouchProcessor(m_OpponentBattleView);
                }
            }

            // OnTouchCard is raised for whatever card is under the pointer, even null.
            BattleCardBase hitCard = TouchCard(hits);
            OnTouchCard.Call(hitCard);

            // With detail open, a press on the detail panel is ignored; a press elsewhere on empty
            // space (not the class button) closes detail, and in mouse mode also hides the hand
            // unless a BattleUI collider was hit.
            if (m_PlayerBtlViewIns.isDetailOn() && isDown)
            {
                if (hitsDetail == null)
                {
                    hitsDetail = Physics.RaycastAll(ray_UI.origin, ray_UI.direction, Mathf.Infinity);
                }

                if (!hitsDetail.Any(entry => entry.collider.CompareTag("DetailPanel")))
                {
                    if (hitCard == null && !hit.collider.CompareTag(ClassButtonTag))
                    {
                        ResetDetail();
                        if (BattleMgrBase.UseMouseControl)
                        {
                            if (!hitsDetail.Any(entry => entry.collider.CompareTag(BattleUITag)))
                            {
                                _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
                            }
                        }
                        return p;
                    }
                }
                else
                {
                    // 詳細パネルはスルー
                    return p;
                }
            }

            // No card under the pointer: empty-space taps, EP panel and evolution.
            if (hitCard == null)
            {
                // ClassButtonTagの場合は、たまたま該当のClassカードがつかえない時、「リンクされていないよ」と表示したいがため、処理を止める
                if (isDown 
                 && !m_PlayerBtlViewIns.isDetailOn() 
                 && isZoomHand
                 && !hit.collider.CompareTag(BattleUITag)
                 && !hit.collider.CompareTag(ClassButtonTag)) {
                    // A press on empty space with the hand zoomed hides both hands; field or
                    // class-button hits are excluded above.
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
                    // The keyboard cursor is cleared too, unless it is on a field.
                    if (BattleMgrBase.UseKeyboard && !_isKeyboardFocusPlayCard && !_isKeyboardFocusEnemyCard)
                    {
                        KeyboardCancel();
                    }
                }
                if (isDown)
                {
                    //タッチしているオブジェクトがエボポイントパネルか調べる
                    _evolutionClick = CheckEpPanel(hit.collider);
                }

                //タッチしているオブジェクトがエボポイントパネルかつマウスが押されていれば
                if (CheckEpPanel(hit.collider) && this.BattlePlayer.BattleView.IsTouchable() && IsFeasibleEvol()) // タッチが実行できる状況
                {
                    // Evolution from the EP panel needs normal or exceptional evolve ability on
                    // the player's own turn; touch starts on press, mouse on a click or a drag
                    // that began on the panel.
                    if (this.BattlePlayer.IsEvolve || this.BattlePlayer.IsExceptionEvolve)
                    {
                        if (this.BattlePlayer.IsSelfTurn)
                        {
                            bool execEvolutionProcessor = !BattleMgrBase.UseMouseControl && isDown;
                            execEvolutionProcessor |= BattleMgrBase.UseMouseControl && (m_InputMgrIns.IsClick() || m_InputMgrIns.IsDownMoved() && _evolutionClick);
                            if (execEvolutionProcessor)
                            {
                                // The processor's start VFX goes to the battle VFX manager, so
                                // this path returns NullVfx.
                                _battleMgr.VfxMgr.RegisterImmediateVfx(RegisterEvolutionTouchProcessor());
                                return NullVfx.GetInstance();
                            }
                        }
                    }
                }
            }
            else
            {
                // Cards in their draw animation are skipped except for the emote check below.
                if (!hitCard.IsOnDraw)
                {
                    //マウスを押した位置保存
                    _mouseFirstPos = m_InputMgrIns.GetFirstPos();

                    //ヒット時点でタップしたカードオブジェクトを格納し、保持しておくようにする
                    _HitCardObj = hitCard;

                    // Mouse mode: a click or a drag that began on this card selects a zoomed own
                    // hand card. Touch mode: a press on a hand card (own, or any for an admin)
                    // enters CARD_SELECTED.
                    if (BattleMgrBase.UseMouseControl)
                    {
                        Func<BattleCardBase, bool> canClickCard = (BattleCardBase card) => m_InputMgrIns.IsDownMoved() && _pressedCard != null && _pressedCard == card; // ちゃんと押してからドラッグしているのと

                        // Entering CARD_SELECTED requires WillPlayCardFromHand to succeed, which
                        // also starts the drag.
                        if (clickCard(hitCard) || canClickCard(hitCard))
                        {
                            if (isZoomHand && this.BattlePlayer.IsSelfTurn && _HitCardObj.IsInHand && hitCard.IsPlayer && !_HitCardObj.IsClass)
                            {
                                if (WillPlayCardFromHand(true))
                                {
                                    SetState(STATE.CARD_SELECTED);
                                }
                            }
                        }
                    }
                    else if (hitCard.IsPlayer || GameMgr.GetIns().IsWatchBattle)
                    {
                        // プレイヤーのカード
                        if (_HitCardObj.IsInHand)
                        {
                            //手札にある
                            if (GameMgr.GetIns().IsAdmin || hitCard.IsPlayer)
                            {
                                // 実際カード状態をセット
                                SetState(STATE.CARD_SELECTED);

                                // A card at full scale or larger (the hand is zoomed) also gets
                                // its detail panel on this press.
                                if (hitCard.BattleCardView.Transform.localScale.x >= 1.0f)
                                {
                                    StartOpenHandDetail(_HitCardObj, false);
                                }
                            }
                        }
                    }

                    //field上にあるか
                    if (_HitCardObj.IsOnField && !_HitCardObj.IsClass)
                    {
                        // In mouse mode a field card starts processing only on a click or a drag
                        // continuing from a press on the same card; an own card that cannot be
                        // dragged is recorded as the alert card first.
                        bool processStart = true;
                        if (BattleMgrBase.UseMouseControl)
                        {
                            if (_HitCardObj.IsPlayer && !CanInPlayCardBeDragged(_HitCardObj, _battleMgr.BattlePlayer))
                            {
                                _alertCard = hitCard;
                            }

                            if (m_InputMgrIns.IsDownMoved())
                            {
                                processStart = _pressedCard == hitCard;
                            }
                            else if (!clickCard(hitCard))
                            {
                                processStart = false;
                            }

                            if (processStart)
                            {
                                // The card's detail is closed before the processor starts, so it
                                // does not stay over the drag.
                                if (_detailCardDisplay == _HitCardObj || _detailCardStart == _HitCardObj)
                                {
                                    HideDetailPanel();
                                }
                            }
                        }

                        // Field cards go to DetailPanelTouchProcessor, which also receives a
                        // simple evolution processor for the card.
                        if (processStart)
                        {
                            EvolutionSimpleProcessor evolutionSimpleProcessor = CreateEvolutionSimpleProcessor(hitCard);
                            detailPanelTouchProcessor = new DetailPanelTouchProcessor(_battleMgr, hitCard, m_InputMgrIns, _predictionVfxMgr, OnFocusAttackTarget, OnUnfocusAttackTarget, evolutionSimpleProcessor);
                            return RegisterTouchProcessor(detailPanelTouchProcessor);
                        }                        
                    }
                }

                //エモート
                if( isDown && hitCard.IsPlayer && hitCard.IsClass && IsFeasibleEmote() && !isZoomHand ) {
                    if (BattleMgrBase.UseKeyboard)
                    {
                        if (_isKeyboardEnableClassInfomation)
                        {
                            _isKeyboardEnableClassInfomation = false;
                            this.BattlePlayer._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false); // 戻すとき、間違ってエモートしないようにしているのと、キーボード時はロールガイドでわかりやすくしているから
                            if (this.BattleEnemy._classInfomationUI != null && this.BattleEnemy._classInfomationUI.GetInfomationUI() != null)
                            {
                                this.BattleEnemy._classInfomationUI.GetInfomationUI().SendMessage("OnPress", false);
                            }
                        }
                    }
                    // Emote: a press on the player's own class card with the hand not zoomed; the
                    // keyboard class-info overlay above is switched off first.
                    EmotionTouchProcessor emoteTouchProcessor = CreateEmotionTouchProcessor(_battleMgr, m_InputMgrIns, _emotionVfxMgr);
                    return RegisterTouchProcessor(emoteTouchProcessor);
                }
            }
        }

        // Presses not used up above start field gimmicks and tap effects; hit stays default when
        // the raycast missed, and CheckFieldGimic returns on a null collider.
        if ( isDown ) {
			// フィールドギミック起動
			CheckFieldGimic(hit.collider);
			// マウスタップによるエフェクト
			PlayTapEffect(hits, touchPosition);
		}

        return p;
    }

    /// <summary>
    /// タップすると手札が真ん中くらいに拡大されるようにする
    /// </summary>
    /// <param name="hits"></param>
    /// <returns></returns>
    private bool TryZoomHand(RaycastHit[] hits)
    {
        // The own hand is zoomed only when it has cards, and the enemy hand is hidden at the same
        // time; an admin watching a battle can zoom the enemy hand instead. Returns whether a zoom
        // was requested.
        BattleCardBase hitCard = TouchCard(hits);
        if (hitCard != null && hitCard.IsInHand)
        {
            // 手札を拡大させて、詳細を開いていない状態にする(PC)
            if (hitCard.IsPlayer)
            {
                if (this.BattlePlayer.HandCardList.Count > 0)
                {
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.ZoomHand());
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.HideHand());
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER);
                    return true;
                }
            }
            else if (GameMgr.GetIns().IsAdmin && GameMgr.GetIns().IsWatchBattle)
            {
                if (!hitCard.IsPlayer && this.BattleEnemy.HandCardList.Count > 0)
                {
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_PlayerBtlViewIns.HideHand());
                    _battleMgr.VfxMgr.RegisterImmediateVfx(m_OpponentBattleView.ZoomHand());
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER);
                    return true;
                }
            }
        }
        return false;
    }

    /**
    * カードが選択されたときに呼ばれる
    */
    VfxBase CardSelected()
    {
        //入力が受け付けられない状況になっていたら
        if (!m_PlayerBtlViewIns.IsTouchable())
        {
            // If input becomes impossible mid-selection, targeting, arrow, lock-on and alert are
            // dropped; mouse mode also returns the card to the hand and exits.
            _dragTarget = null;
            m_PlayerBtlViewIns.DragArrowStop(_battleMgr);
            _AttackSelectControl.CancelAttackSelect(false, this.BattleEnemy);

            // 視認ロックオン中なら解除
            m_PlayerBtlViewIns.ReleaseLockOnTarget();

            HideAlert();

            if (BattleMgrBase.UseMouseControl)
            {
                if (_HitCardObj != null)
                {
                    StopMovingHandCard(_HitCardObj);
                }
                Exit();
            }
            _HitCardObj = null;

            return NullVfx.GetInstance();
        }

        // A keyboard cursor is removed while a pointer selection is active.
        if (BattleMgrBase.UseKeyboard && _selectKeyboardDisplay != null)
        {
            KeyboardCancel();
        }

        if (BattleMgrBase.UseMouseControl)
        {
            // An open menu or lost focus cancels the mouse drag; the frame goes on with
            // _HitCardObj cleared.
            if (m_PlayerBtlViewIns.IsMenuOpen || !UIManager.GetInstance().ApplicationHasFocus)
            {
                if (_HitCardObj != null)
                {
                    StopMovingHandCard(_HitCardObj);
                }
                Exit();
            }
        }
        //スクリーン座標をワールド座標に変換する
        //1.5fはカメラから見たワールド座標の距離
        Vector3 tempMousePosTap = Input.mousePosition;

        Vector3 ScreenPos = new Vector3(tempMousePosTap.x, tempMousePosTap.y, 1.5f);

        // IsContinueSelection covers holding and dragging, IsStopSelection covers release or
        // click; both depend on the input mode.
        if (IsContinueSelection()) {
			if ( _HitCardObj != null ) {
                if (m_PlayerBtlViewIns.isFieldDetailOn())
                {
                    // 押されているカードの情報表示画面が出ていて
                    return NullVfx.GetInstance();
                }

                if (m_PlayerBtlViewIns.isSpellSelect())
                {
                    // 発動スキルを選択する画面が出ている
                    return NullVfx.GetInstance();
                }

                if (this.BattleEnemy.IsSelfTurn)
                {
                    // 相手のターンの詳細反応はいらない
                    return NullVfx.GetInstance();
                }

				if ( _HitCardObj.IsOnDraw ) { // ドローの時のドラッグとか処理しちゃだめっすよ
					return NullVfx.GetInstance();
				}

                // An own hand card follows the pointer while moving; if it had passed the drag
                // threshold and comes back below it, the drag is cancelled (and in mouse mode the
                // selection ends).
                if( _HitCardObj.IsPlayer && _HitCardObj.IsInHand ) {
                    // Z = 1.5 in ScreenPos makes the card follow the pointer at a fixed depth in
                    // front of the camera.
                    if (_HitCardObj.IsOnMove)
                    {
                        moveWorld = m_BattleCamera.m_Camera.GetComponent<Camera>().ScreenToWorldPoint(ScreenPos);
                        m_PlayerBtlViewIns.MoveCard(_HitCardObj, moveWorld);

                        // 指が戻ってきたらドラッグオブジェクトもやめる
                        if (!OverDragDistance() && _wentOverDrag)
                        {
                            StopMovingHandCard(_HitCardObj);
                            if (BattleMgrBase.UseMouseControl)
                            {
                                Exit();
                            }
                        }
                    }
                    else if (OverDragDistance() && !WillPlayCardFromHand(!BattleMgrBase.UseMouseControl))
                    {
                        // Past the threshold but the card cannot be played: nothing else happens,
                        // and an alert is shown only in touch mode.
                        return NullVfx.GetInstance();
                    }
                }
			} else if( _dragTarget == null ) { //ドラッグオーバーをしていない場合，そのままにして以下をスキップ
				return NullVfx.GetInstance();
			}
		} else if (IsStopSelection()) {
            // クリック/プレス/ダブルクリックした時
            if (!m_PlayerBtlViewIns.IsTouchable())
            {
                // Release while input is blocked leaves the selection as it is.
                return NullVfx.GetInstance();
            }

            // Touch mode hides the alert on release; mouse mode keeps it up.
            if (!BattleMgrBase.UseMouseControl)
            {
                HideAlert();
            }

            // The drag arrow always stops on release.
            m_PlayerBtlViewIns.DragArrowStop(_battleMgr);

            // A released moving card is played if it went past the play threshold or the
            // double-click play shortcut fired; otherwise it returns to the hand.
            if (_HitCardObj != null && _HitCardObj.IsOnMove) {
                m_PlayerBtlViewIns.MoveCardCancel(_HitCardObj, _HitCardObj.transform.localPosition, _HitCardObj.transform.localRotation, false);
				if( OverDragDistancePlay() || UsePlayShortcutDoubleClick() ) {
					// Before-end and play-card event VFX are queued in this order ahead of the new
					// processor.
					_predictionVfxMgr.RegisterSequentialVfx(OnTouchProcesserBeforeEnd.GetAllFuncVfxResults()); // 終了処理のVfxを先に格納
					_predictionVfxMgr.RegisterSequentialVfx(OnPlayCard.GetAllFuncVfxResults());
					var setCardProcessor = CreateSetCardProcessor(_HitCardObj, m_InputMgrIns, _predictionVfxMgr);
                    // Exit clears _HitCardObj only after the processor was built from it, so the
                    // state is WAIT when the processor later ends.
                    Exit();
					return RegisterTouchProcessor(setCardProcessor);

				} else if (_HitCardObj.IsPlayer && _HitCardObj.IsInHand) {
                    // 手札へ戻す
                    StopMovingHandCard(_HitCardObj);
					// With double-click detail set, returning a card to the hand also opens its
					// detail.
					if (UseDetailShortcutDoubleClick())
					{
                        HideAlert();
						StartOpenHandDetail(_HitCardObj, !_HitCardObj.IsInHand && Input.mousePosition.x < Screen.width / 2f);
                    }
				}
			}
			// Any release ends the selection.
			Exit();
		}
        return NullVfx.GetInstance();
	}

    bool WillPlayCardFromHand(bool showAlert)
    {
        // Detail is always closed first, even when the card cannot be played.
        HideDetailPanel();

        // A card is played only if it can move, its play conditions are met and the subclass
        // allows playing; then the drag starts, hand info is hidden, OnSelectPlayTargetCard VFX is
        // queued and _wentOverDrag is reset for this drag.
        if (_HitCardObj.Movable(true) && _HitCardObj.AreCanPlayConditionsFulfilled && IsFeasiblePlayCard())
        {//移動可能（プレイアブル)な状態なら
            m_PlayerBtlViewIns.MoveCardStart(_HitCardObj, true);

            _HitCardObj.BattleCardView.HideHandCardInfo();

            _predictionVfxMgr.RegisterSequentialVfx(OnSelectPlayTargetCard.GetAllFuncVfxResults(_HitCardObj));

            _wentOverDrag = false;
            return true;
        } else {
            if (showAlert)
            {
                ShowAlertMessage(_HitCardObj);	//成ってないので，アラートを表示
            }
            return false;
        }
    }

	/// <summary>
	/// タッチ時の対象カードを判別し、返す。ヒットしたオブジェクト,カメラの位置、座標などからRaycastHitを返す処理
	/// </summary>
	/// <param name="hits"></param>
	/// <returns></returns>
	public BattleCardBase TouchCard(RaycastHit[] hits)
	{
		// Returns the card of the closest hit that maps to a card, or null; for example hits at
		// distance 5 (card A) and 3 (card B) give B.
		BattleCardBase result = null; //タップされたカード
        float minDistance = float.PositiveInfinity;

        for (int i = 0; i < hits.Length; ++i)
        {
            // 一個ずつ当たったコライダーを見ていく
            RaycastHit hit = hits[i];

            BattleCardBase card = GetHitCardFromRayCastHit(hit);
            if (card != null)
            {
                if (hit.distance < minDistance)
                {
                    result = card;
                    minDistance = hit.distance;
                }
            }
        }

		return result;
	}

    BattleCardBase GetHitCardFromRayCastHit(RaycastHit hit)
    {
        // Card colliders sit on a child of the card object, so the parent is looked up, first
        // among the player's cards and then the enemy's.
        GameObject hitObject = hit.collider.gameObject.transform.parent.gameObject;
        BattleCardBase result = this.BattlePlayer.FindCardFromGameObject(hitObject); // Playerのカードから探す
        if (result != null) {
            return result;
        }
        BattleCardBase enemyResult = this.BattleEnemy.FindCardFromGameObject(hitObject); // Enemyのカードから探す
        if (enemyResult != null) {
            return enemyResult;
        }
        return null;
    }

    /// <summary>
    /// マウスタップによるエフェクト
    /// </summary>
    /// <param name="hits"></param>
    /// <param name="currentMousePosition"></param>
    private void PlayTapEffect(RaycastHit[] hits, Vector3 currentMousePosition)
    {
        bool isTap1 = false;
        bool isTap2 = false;
        Vector3 touchPos1 = Vector3.zero;
        Vector3 touchPos2 = Vector3.zero;

        // No effect when the UI camera ray hits a BattleUI collider.
        if(true == CastRayWithBattleUI(currentMousePosition))
        {
            return;
        }

        // Any hit that is not a tap area cancels the effect, so it plays only when every hit is a
        // tap area; with several hits of one tag the last point is used.
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag(TapEffectArea1Tag))
            {
                isTap1 = true;
                touchPos1 = hit.point;
            }
            else if (hit.collider.CompareTag(TapEffectArea2Tag))
            {
                isTap2 = true;
                touchPos2 = hit.point;
            }
            else
            {
                // BattleUI や Card を押したら何もタップしない
                return;
            }
        }

        // Area 1 wins when both areas were hit.
        if (isTap1)
        {
            m_BackGround.StartFieldTapEffect(1, touchPos1);
        }
        else if (isTap2)
        {
            m_BackGround.StartFieldTapEffect(2, touchPos2);
        }
    }

    /// <summary>
    /// フィールドギミックを起動させる
    /// </summary>
    /// <param name="touch"></param>
    public void CheckFieldGimic(Collider touch)
    {
        // Null when Wait's raycast hit nothing.
        if (touch == null)
        {
            return;
        }
        if (touch.CompareTag(FieldGimic1Tag) || touch.CompareTag(FieldGimic2Tag) || touch.CompareTag(FieldGimic3Tag))
        {
            // タッチのタグがギミック発動領域ならギミックを起動する
            m_BackGround.StartFieldGimic(touch.gameObject);
        }
    }

    /**
    * エボポイント部分の点検
    */
    public bool CheckEpPanel(Collider touch) {
        if( touch.CompareTag( EpPanelTag ) ) {
            return true;
        }
        return false;
    }

    //入力を継続している時の処理
    bool ShiftHandCardDetail(Ray ray, RaycastHit hit)
    {
        //詳細カードが開いておらず、かつ指定しているカードが何もないとき
        if (!m_PlayerBtlViewIns.isDetailOn()) { //詳細を開いていない時
            // With no detail open the caller may go on; the slide logic below needs an open detail
            // panel.
            return true;
        }

        if (_HitCardObj == null) {
            return false;
        }
        //カードを指定して、移動中でない場合
        if (Physics.Raycast(ray.origin, ray.direction, out hit, 10.0f)
                //spellの選択中はカード移動をさせない
                && !m_PlayerBtlViewIns.isSpellSelect()
                && hit.collider.CompareTag("Detail") && !_HitCardObj.IsOnMove)
        {
            if (!_HitCardObj.IsInHand)
            {
                return false;
            }
            _battleMgr.m_PanelMgr.AlertActionFalse();
            //持ってきたカードの情報を持ってくる
            GameObject obj = hit.collider.transform.parent.parent.parent.gameObject;
            // The object three parents above the Detail collider is the card; the Player or
            // PlayerToken tag marks an own card.
            bool isPC = obj.CompareTag("Player") || obj.CompareTag("PlayerToken");
            //違うカードであれば再セットする。同じものであれば何もしない
            if (obj != _HitCardObj.BattleCardView.GameObject) {
                if (isPC || GameMgr.GetIns().IsWatchBattle) {
                    // 表示をして、スライドでカードを切り替える
                    if (GameMgr.GetIns().IsAdmin) {
                        // Sliding onto a card not on the field makes it the held card; the panel
                        // is reshown for it either way.
                        BattleCardBase t_BattleCard = obj.GetBattleCard();
                        if (!t_BattleCard.IsOnField) {
                            _HitCardObj = t_BattleCard;
                        }
                        PressSlidePlayerOperation(t_BattleCard);
                        return false;
                    } else if (isPC) {
                        BattleCardBase t_BattleCard = obj.GetBattleCard();
                        if (!t_BattleCard.IsOnField) {
                            _HitCardObj = t_BattleCard;
                        }
                        PressSlidePlayerOperation(t_BattleCard);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    //ドラッグの距離の認識
    private bool OverDragDistance() {
        // Only upward movement counts: first y 100 and current y 145 gives 45, not under 40, so
        // true; downward or sideways moves never pass. A pass is latched into _wentOverDrag.
        bool result = !(m_InputMgrIns.GetPos().y - _mouseFirstPos.y < DRAG_DISTANCE);
        _wentOverDrag = _wentOverDrag || result;
        return result;
    }

    private bool OverDragDistancePlay()
    {
        bool result = OverDragDistance();
        if (BattleMgrBase.UseMouseControl)
        {
            // In mouse mode the card's local y must also be above 300, so a short upward flick on
            // a large screen does not play it.
            result = result && _HitCardObj.transform.localPosition.y > OldTouchControl.DRAG_DISTANCE_PC; // スクリーンが大きいから
        }
        return result;
    }

    public void StopMovingHandCard(BattleCardBase card)
    {
        // Clears the press, cancels the drag, shows the hand info again and queues the cancel-play
        // VFX.
        _pressedCard = null;
        m_PlayerBtlViewIns.CancelCardDrag(card);
        ImmediateVfxMgr.GetInstance().Register(card.BattleCardView.ShowHandCardInfo(false));
        _predictionVfxMgr.RegisterSequentialVfx(OnCancelPlayTargetCard.GetAllFuncVfxResults());
    }

    void StartOpenHandDetail(BattleCardBase card, bool right) {
        // _detailCardStart marks the pending open; clearing it before the coroutine resumes
        // cancels the open.
        _detailCardStart = card;
        // The side flag only matters in mouse mode.
        _battleMgr.m_DetailMgr.m_DetailPanelControl.SetScreenPosition(BattleMgrBase.UseMouseControl && right);
        BattleCoroutine.GetInstance().StartCoroutine(HandCardDetail(card));
    }

    IEnumerator HandCardDetail(BattleCardBase card) {
        bool t_IsPlayTurn = true;   // プレイヤーターンだよ
        // Recorded before the wait so a card played during it can be noticed.
        var wasCardInHandBeforeDetailOpen = !card.IsOnField;
        if (m_PlayerBtlViewIns.isDetailOn())
        {
            m_PlayerBtlViewIns.HideDetailPanel();
        }
        // Short delay, so a quick drag to play does not flash the detail panel first.
        yield return new WaitForSeconds(0.1f);

        // The card went from hand to field during the delay, so no detail is shown.
        if (wasCardInHandBeforeDetailOpen && card.IsOnField)
        {
            _detailCardStart = null;
            yield break; // 手札にあるカードを移動させて、場に出そうとしている時、場に出たらいかないようにする
        }

        // 移動中じゃなくて、開始カードがあるなら
        if (!card.IsOnMove && _detailCardStart != null) {
            if (BattleMgrBase.UseKeyboard)
            {
                m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();
            }
            m_PlayerBtlViewIns.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, card, DetailPanelControl.ShowRequest.NORMAL);

            //キーボード設定
            if (BattleMgrBase.UseKeyboard)
            {
                // The keyboard cursor is synced to the shown card: hand focus for hand cards,
                // otherwise own or enemy field by the card's owner.
                if (card.IsInHand)
                {
                    SetKeyboardSelectCard(card, false, false);
                }
                else
                {
                    SetKeyboardSelectCard(card, card.IsPlayer == t_IsPlayTurn, !card.IsPlayer);
                }
            }
        }
        // Cleared in every case, so the next open is not blocked.
        _detailCardStart = null;
    }


    /**
    * 詳細が開かれているときに閉じることができるようにする
    */
    public virtual void ResetDetail() {
        // Detail and held card are cleared only if a detail card exists; the state always returns
        // to WAIT.
        BattleCardBase detailCard = m_PlayerBtlViewIns.GetDetailCard();
        if (detailCard != null) {
            HideDetailPanel();
            _HitCardObj = null;
        }
        SetState(STATE.WAIT);
    }

    /**
     * スライド時の処理
     */
	public bool PressSlidePlayerOperation(BattleCardBase hitCard) {
        // For a card off the field, the detail object matching its kind (spell, field, otherwise
        // normal) is deactivated before the panel is shown again; the method always returns true.
        if (!hitCard.IsOnField)
        {
            if (hitCard.IsSpell)
            {
                _battleMgr.m_DetailMgr.m_DetailSkill.SetActive(false);
            }
            else if (hitCard.IsField)
            {
                _battleMgr.m_DetailMgr.m_DetailField.SetActive(false);
            }
            else
            {
                _battleMgr.m_DetailMgr.m_DetailNormal.SetActive(false);
            }
        }
        m_PlayerBtlViewIns.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, hitCard, DetailPanelControl.ShowRequest.NORMAL);
        return true;
    }

    public VfxBase RegisterEvolutionTouchProcessor( bool isDetailPanelEvolution = false ) {
        // Marks evolution skill selection in the view, builds the processor and wires its
        // callbacks before registering it.
        m_PlayerBtlViewIns._isEvolutionSkillSelect = true;
        evolutionTouchProcessor = CreateEvolutionTouchProcessor(m_InputMgrIns, isDetailPanelEvolution);
        evolutionTouchProcessor.OnFocusTarget += (targetCard) =>
        {
            // Focus only reacts to a field card its owner can evolve: it raises OnEvolveFocus and
            // shows the detail panel in evolution-select mode with the focus effect and hidden
            // message.
            if (targetCard != null && (targetCard.SelfBattlePlayer.CanEvolution(targetCard, false)) && targetCard.IsOnField){
                OnEvolveFocus.Call();
                _battleMgr.VfxMgr.RegisterImmediateVfx(ParallelVfxPlayer.Create(
                    InstantVfx.Create(() => m_PlayerBtlViewIns.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, targetCard, DetailPanelControl.ShowRequest.EVOLUTION_SELECT)), // 詳細画面を出す
                    new StartEvolutionTargetFocasVfx(targetCard.BattleCardView.GameObject),
                    new EvolutionHideMessageVfx(_battleMgr, _battleMgr.BattleResourceMgr)
                ));
            }
            return NullVfx.GetInstance();
        };
        evolutionTouchProcessor.OnUnfocusTarget += (targetCard) =>
        {
            // Unfocus stops the focus effect and hides detail for a real card; the skill-target
            // unfocus VFX and the evolution message run either way.
            var stopEffectVfx = ParallelVfxPlayer.Create();
            if(targetCard != null)
            {
                OnEvolveUnfocus.Call();
                stopEffectVfx.Register(new StopEvolutionTargetFocasVfx(targetCard.BattleCardView.GameObject));
                stopEffectVfx.Register(InstantVfx.Create(() => HideDetailPanel()));
            }
            _battleMgr.VfxMgr.RegisterImmediateVfx(ParallelVfxPlayer.Create(
                OnUnfocusSkillTargetSelect.GetAllFuncVfxResults(), // OnAfterEvolveDragSelect で Finalize (スキル対象選択に移行)完了している状態で呼ばれるので、それを解除するために。
                stopEffectVfx,
                evolutionTouchProcessor.ShowEvolutionMessage()
            ));
            return NullVfx.GetInstance();
        };
        evolutionTouchProcessor.OnSelectTarget += (targetCard) =>
        {
            // Selecting a target stops the arrow on an allowed turn, fades the background and
            // shows the evolve button only when evolve confirmation is on, and stops the EP icon
            // effect.
            _battleMgr.VfxMgr.RegisterImmediateVfx(ParallelVfxPlayer.Create(
                InstantVfx.Create(() => {
                    if (IsFeasibleEvol()) // 自分のターンであれば
                    {
                        m_PlayerBtlViewIns.DragArrowStop(_battleMgr);
                        if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE))
                        {
                            m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();
                        }
                    }
                }),
                new StopEvolutionChoiceEffectVfx(m_PlayerBtlViewIns.EpPanel.transform.FindChild("EpIcon").gameObject),

                ((PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE)) ? _battleMgr.m_DetailMgr.m_DetailPanelControl.ShowEvolutionButton(targetCard) : NullVfx.GetInstance())
            ));
            return NullVfx.GetInstance();
        };

        evolutionTouchProcessor.OnAfterEvolveDragSelect += this.OnAfterEvolveDragSelect;
        // No target chosen: stop the arrow and the EP icon effect.
        evolutionTouchProcessor.OnNotSelectTarget += () =>
        {
            m_PlayerBtlViewIns.DragArrowStop(_battleMgr);
            _battleMgr.VfxMgr.RegisterImmediateVfx(new StopEvolutionChoiceEffectVfx(m_PlayerBtlViewIns.EpPanel.transform.FindChild("EpIcon").gameObject));
        };
        // State goes back to WAIT so the state machine resumes cleanly once the processor ends.
        Exit();
        return RegisterTouchProcessor(evolutionTouchProcessor);
    }

    VfxBase RegisterDeckTouchProcessor(BattlePlayerViewBase battlePlayerView)
    {
        return RegisterTouchProcessor(new DeckTouchProcessor(battlePlayerView, m_InputMgrIns));
    }

    public bool ShowAlertMessage(BattleCardBase hitCard)
    {
        // Picks the first failing reason: spells check PP then valid targets; other cards check
        // PP, a full board (more than five entries in the class-and-field list, e.g. 6), then a
        // cannot-play flag. Only the full-board alert keeps the turn-end button; returns whether
        // an alert was shown.
        PanelMgr.BattleAlertType type = PanelMgr.BattleAlertType.None;
        bool isWithTurnEndBtn = true;
        if (hitCard.IsSpell)
        { //カード：Spellの場合
            if (_battleMgr.BattlePlayer.Pp < hitCard.Cost)
            {
                type = PanelMgr.BattleAlertType.NotEnoughPp;
                isWithTurnEndBtn = false;
            }
            else if (!hitCard.Skills.CheckWhenPlaySelectTargetSkillCondition)
            { // 発動可能なスキルが無い場合
                type = PanelMgr.BattleAlertType.NoInPlayTarget;
                isWithTurnEndBtn = false;
            }
        }
        else
        { 
            //カード：Spell以外の場合
            if (_battleMgr.BattlePlayer.Pp < hitCard.Cost)
            {
                type = PanelMgr.BattleAlertType.NotEnoughPp;
                isWithTurnEndBtn = false;
            }
            else if (_battleMgr.BattlePlayer.ClassAndInPlayCardList.Count > 5) //カード数が上限
            {
                type = PanelMgr.BattleAlertType.InPlayIsFull;
            }
            else if (hitCard.IsCantPlay)
            {
                type = PanelMgr.BattleAlertType.CannotPlay;
                isWithTurnEndBtn = false;
            }
        }
        if (type != PanelMgr.BattleAlertType.None)
        {
            _alertCard = hitCard;
            m_PlayerBtlViewIns.ShowAlert(type, isWithTurnEndBtn, null);
            return true;
        }
        else
        {
            return false;
        }
    }

    public VfxWith<ITouchProcessor> ForceEndTouchProcessor()
    {
        // Ends the active processor, if any, and returns its closing VFX and follow-up processor
        // to the caller without starting it; with no processor it returns NullVfx and null.
        var vfxWith = _touchProcessor != null ? _touchProcessor.End() : new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
        _touchProcessor = null;
        return vfxWith;
    }

    /**
     * 次の操作に備えて現在の状態を離脱する
     */
    public void Exit() {
        _HitCardObj = null;
        SetState(STATE.WAIT);
    }

    /**
     * 状態をセットする
     */
    void SetState( STATE state )
    {
        // Entering CARD_SELECTED removes the keyboard lock-on from the turn-end button.
        if (BattleMgrBase.UseKeyboard && state == STATE.CARD_SELECTED)
        {
            m_PlayerBtlViewIns.LockOnKeyboardTurnEndOff();
        }
        m_State = state;
    }

    /**
    * 状態を取得する
    */
    public STATE GetState()
    {
        return m_State;
    }


    public VfxBase RegisterTouchProcessor( ITouchProcessor touchProcessor)
    {
        // Replaces the current processor without ending it and returns Start's VFX for the caller
        // to play.
        _touchProcessor = touchProcessor;
        var vfx = touchProcessor.Start();
        IsProcessorStart = true;
        return vfx;
    }

    protected virtual bool IsFeasibleAttack()
    {
        // Hooks a subclass can override to forbid attacking, playing, emotes or evolving; here all
        // are allowed.
        return true;
    }

    protected virtual bool IsFeasiblePlayCard()
    {
        return true;
    }

    protected virtual bool IsFeasibleEmote()
    {
        return true;
    }

    protected virtual bool IsFeasibleEvol()
    {
        return true;
    }

    protected virtual SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, VfxMgr predictionVfxMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve) 
    {
        return new SkillTargetSelectTouchProcessor(_battleMgr, actingCard, inputMgr, skillList, predictionVfxMgr, selectedCardList, isEvolve); 
    }

    protected Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> CreateSkillTargetSelectTouchProcessorFunc(InputMgr inputMgr, VfxMgr predictionVfxMgr)
    {
        // The returned closure takes (card, selected cards, skills, isEvolve) and passes them to
        // CreateSkillTargetSelectTouchProcessor in a different order, which the constructor call
        // reorders again.
        Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> funcCreateSkillTargetSelectTouchProcessor = ( actingCard, selectedCardList, skillList, isEvolve) => {
            return CreateSkillTargetSelectTouchProcessor(actingCard, inputMgr, predictionVfxMgr, skillList, selectedCardList, isEvolve);
        };
        return funcCreateSkillTargetSelectTouchProcessor;
    }

    protected SetCardProcessor CreateSetCardProcessor(BattleCardBase actingCard, InputMgr inputMgr, VfxMgr predictionVfxMgr)
    {
        // Play-time user-select skills (false) are collected for the card;
        // CreateEvolutionSimpleProcessor asks for evolution ones (true).
        var triggers = OperateMgr.GetSelectTypeSkill(actingCard, false);
        Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> funcCreateSkillTargetSelectTouchProcessor = CreateSkillTargetSelectTouchProcessorFunc(inputMgr, predictionVfxMgr);
        return new SetCardProcessor(_battleMgr, actingCard, inputMgr, triggers.ToList(), predictionVfxMgr, funcCreateSkillTargetSelectTouchProcessor);
    }

    protected virtual EvolutionTouchProcessor CreateEvolutionTouchProcessor(InputMgr inputMgr, bool isDetailEvolution = false)
    {
        // The skill-target closure uses the stored input manager, while the processor itself gets
        // the inputMgr argument.
        Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> funcCreateSkillTargetSelectTouchProcessor = CreateSkillTargetSelectTouchProcessorFunc(m_InputMgrIns, _predictionVfxMgr);
        return new EvolutionTouchProcessor(_battleMgr, inputMgr, _battleMgr.BattleResourceMgr, isDetailEvolution, funcCreateSkillTargetSelectTouchProcessor);
    }

    public EvolutionSimpleProcessor CreateEvolutionSimpleProcessor(BattleCardBase card)
    {
        var triggers = OperateMgr.GetSelectTypeSkill(card, true);
        Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> funcCreateSkillTargetSelectTouchProcessor = CreateSkillTargetSelectTouchProcessorFunc(m_InputMgrIns, _predictionVfxMgr);
        return new EvolutionSimpleProcessor(_battleMgr, card, m_InputMgrIns, triggers.ToList(), funcCreateSkillTargetSelectTouchProcessor, OnStartEvolveSkillTargetSelect);
    }

    protected virtual EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, VfxMgr emotionVfxMgr)
    {
        // Touch emotes pass false for the keyboard flag; the keyboard path builds its own
        // processor with true.
        return new EmotionTouchProcessor(this.BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr, false);
    }

    /// <summary>
    /// カメラ目線でタッチした位置(選択して離したとき)にあるレイヤー上のGameObjectを探し出す
    /// </summary>
    /// <param name="gameObjects"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static GameObject FindTouchPositionObject(IEnumerable<GameObject> gameObjects, Camera camera)
    {
        if (gameObjects == null)
        {
            return null;
        }
        // Returns the first object, in the caller's order, that the current mouse ray hits,
        // whatever its distance; null for a null input or no match.
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        foreach (var gameObject in gameObjects)
        {
            for (int i = 0; i < hits.Length; ++i)
            {
                if (hits[i].collider.gameObject == gameObject)
                {
                    return gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 場のカードがドラッグできる状態になっているか
    /// </summary>
    /// <returns></returns>
    public static bool CanInPlayCardBeDragged(BattleCardBase attackCard, BattlePlayerBase battlePlayer)
    {
        // A field card can be dragged only on its owner's turn, by the player, as a unit that can
        // attack with its conditions met.
        return battlePlayer.IsSelfTurn && attackCard.IsPlayer && attackCard.IsUnit && attackCard.Attackable && attackCard.AreCanAttackConditionsFulfilled;
    }

    /// <summary>
    /// 攻撃できないカードをドラッグしたときの警告を表示するかどうかを決める
    /// </summary>
    /// <param name="attackCard"></param>
    /// <returns></returns>
    public static PanelMgr.BattleAlertType GetCannotAttackAlertType(BattleCardBase attackCard)
    {
        // Checks run in order: opponent's turn gives no message, then non-units, used-up attacks,
        // summoning sickness; unmet attack conditions give no message, and anything else gets the
        // generic alert.
        if (!attackCard.IsSelfTurn) {
            return PanelMgr.BattleAlertType.None; // 相手のターン中はメッセージを出さない
        }
        if (!attackCard.IsUnit) {
            return PanelMgr.BattleAlertType.CannotAttackGeneric;
        }
        if (attackCard.AttackableCount <= 0) {
            return PanelMgr.BattleAlertType.AlreadyAttackedThisTurn;
        }
        if (attackCard.IsSummonDrunkenness) {
            return PanelMgr.BattleAlertType.CannotAttackOnSameTurn;
        }
        if (!attackCard.AreCanAttackConditionsFulfilled) {
            return PanelMgr.BattleAlertType.None;
        }
        return PanelMgr.BattleAlertType.CannotAttackGeneric;
    }

    public static bool IsOverDragDistanceInHand(InputMgr inputMgr) {
		// Upward only and strictly greater: a rise of exactly 40 does not count.
		return inputMgr.GetPos().y - inputMgr.GetFirstPos().y > OldTouchControl.DRAG_DISTANCE;
	}

    public static bool IsOverDragDistanceInPlay(InputMgr inputMgr)
    {
        // Either axis in either direction: a move of (-50, 0) counts.
        return Mathf.Abs(inputMgr.GetPos().y - inputMgr.GetFirstPos().y) > OldTouchControl.DRAG_DISTANCE || Mathf.Abs(inputMgr.GetPos().x - inputMgr.GetFirstPos().x) > OldTouchControl.DRAG_DISTANCE;
    }

    public static bool IsOverDragDistanceInPlay(InputMgr inputMgr, Vector2 firstPos)
    {
        return Mathf.Abs(inputMgr.GetPos().y - firstPos.y) > OldTouchControl.DRAG_DISTANCE || Mathf.Abs(inputMgr.GetPos().x - firstPos.x) > OldTouchControl.DRAG_DISTANCE;
    }

    /// <summary>
    /// 指定したマウス座標に BattleUI タグのものがあるか調べる
    /// </summary>
    /// <param name="mousePosition"></param>
    /// <returns></returns>
    public static bool CastRayWithBattleUI(Vector3 mousePosition)
    {
        // Casts through the UI camera and reports any hit with the BattleUI tag.
        Ray ray = UIManager.GetInstance().getCamera().ScreenPointToRay(mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity);
        for (int i = 0; i < hits.Length; ++i)
        {
            if (hits[i].collider.CompareTag(BattleUITag))
            {
                return true;
            }
        }

        return false;
    }

    //現在の行動を継続して処理としていいかを判定する
    bool IsContinueSelection()
    {
        // Mouse mode: field and class cards or a double-click end at once; a drag from the pressed
        // card goes on until it drops back below the threshold after passing it; otherwise it goes
        // on while no button is held. Touch mode goes on while pressed.
        if (BattleMgrBase.UseMouseControl)
        {
            if(_HitCardObj != null)
            {
                if (_HitCardObj.IsOnField || _HitCardObj.IsClass) {
                    return false; // 決定。連続しない
                }
            }
            if (m_InputMgrIns.IsDoubleClick()){
                return false;
            }
            if (m_InputMgrIns.IsDownMoved() && _pressedCard != null)
            {
                if (_wentOverDrag)
                {
                    return OverDragDistance(); // 距離以上はまだ移動中
                }
                return true;
            }

            return m_InputMgrIns.IsNone();
        }
        return m_InputMgrIns.IsPress();
    }

    //現在の行動をやめて良いか判定する
    bool IsStopSelection()
    {
        // Mirror of IsContinueSelection: in mouse mode a release, click or double-click ends the
        // selection, as does returning below the threshold after having passed it.
        if (BattleMgrBase.UseMouseControl)
        {
            if (_HitCardObj != null)
            {
                if (_HitCardObj.IsOnField || _HitCardObj.IsClass) {
                    return true;
                }
            }

            if (m_InputMgrIns.IsDownMoved() && _pressedCard != null)
            {
                if (_wentOverDrag)
                {
                    return !OverDragDistance(); // 距離以下は次に行く
                }
                return false;
            }
            return m_InputMgrIns.IsUp() || m_InputMgrIns.IsDoubleClick() || m_InputMgrIns.IsClick();
        }
        return m_InputMgrIns.IsUp();
    }

    private void HideDetailPanel()
    {
        // Also clears the static keyboard cursor card and the keyboard detail flag, so keyboard
        // and hover state stay in step with the panel.
        m_PlayerBtlViewIns.HideDetailPanel();
        _detailCardDisplay = null;
        _detailCardStart = null;
        _selectKeyboardDisplay = null;
        _isKeyboardDetailWindow = false;
    }

    private void HideAlert()
    {
        m_PlayerBtlViewIns.HideAlertDialogue();
        _alertCard = null;
    }

    bool _IsHoverActionCard(BattleCardBase card)
    { // ホバー対象のカードであるか
        // Class cards, moving cards and cards being drawn are never hovered; enemy hand cards only
        // for an admin.
        if (card == null)
        {
            return false;
        }
        if (card.IsClass)
        {
            return false;
        }
        if (card.IsOnMove)
        {
            return false;
        }
        if (card.IsOnDraw)
        {
            return false;
        }
        if (!GameMgr.GetIns().IsAdmin && !card.IsPlayer && card.IsInHand)
        {
            return false;
        }
        return true;
    }

    void checkHoverCard(RaycastHit[] hits, bool isZoomHand)
    {
        // Hover detail only runs when the detail setting is Auto.
        if (SettingBase.ShortcutDetailPanel != SettingBase.ShortcutDetail.Auto)
        {
            return;
        }

        BattleCardBase hitCard = TouchCard(hits);
        BattleCardBase cardToShowDetail = null;

        if (KeepAlertCard != null && KeepAlertCard == hitCard && m_PlayerBtlViewIns.IsShowingAlert())
        {
            return;
        }
        // Any other case drops the kept alert card.
        KeepAlertCard = null;


        if (_IsHoverActionCard(hitCard))
        {
            if (_detailCardDisplay == null)
            { // 詳細を出しているカードが未設定であれば、そのまま対象にする
                cardToShowDetail = hitCard;
                _hoverTime = 0f;
                _detailCardHover = null;
            }
            else
            {
                // With a hand card's detail open, moving over a hand card switches at once if the
                // motion is more than 70° from straight up: a delta of (10, 2) is about 79° and
                // switches, while (1, 10) is about 6° and waits 0.2 s. Moving from a field card's
                // detail onto a hand card also switches at once.
                bool shouldReset = false;
                if (hitCard.IsInHand)
                { // 手札のカードを開いているとき
                    if (_detailCardDisplay.IsInHand)
                    {
                        Vector2 deltaMouse = m_InputMgrIns.GetPos() - _lastMousePos;
                        if (deltaMouse.sqrMagnitude > 1f)
                        {
                            float angle = Vector2.Angle(Vector2.up, deltaMouse);
                            if (Mathf.Abs(angle) > HOVER_HAND_ANGLE_MAX)
                            {
                                shouldReset = true; // ジェスチャーを検出
                            }
                        }
                    }
                    else
                    {
                        shouldReset = true;
                    }
                }
                if (shouldReset)
                {
                    cardToShowDetail = hitCard;
                }
                else if (_detailCardHover == hitCard)
                {
                    _hoverTime += Time.deltaTime;
                    if (_hoverTime > HOVER_TIME)
                    {
                        cardToShowDetail = hitCard;
                    }
                }
                else
                {
                    _detailCardHover = hitCard;
                    _hoverTime = 0f;
                }
            }
        }

        // Nothing to show: a panel not opened by hover is closed, and the hover alert is hidden.
        if (cardToShowDetail == null)
        {
            if (_detailCardDisplay == null && m_PlayerBtlViewIns.isDetailOn())
            {
                HideDetailPanel();
            }
            if (_alertCard != null && m_PlayerBtlViewIns.IsShowingAlert())
            {
                m_PlayerBtlViewIns.HideAlertDialogue();
                _alertCard = null;
            }
        }
        else
        {
            // The card is not reopened when its own alert is showing or it is already in the
            // panel; otherwise any alert is hidden and detail opens.
            bool alertSameCard = m_PlayerBtlViewIns.IsShowingAlert() ? cardToShowDetail == _alertCard : false;
            if (cardToShowDetail != m_PlayerBtlViewIns.GetDetailCard() && !alertSameCard)
            {
                if (_alertCard != null || m_PlayerBtlViewIns.IsShowingAlert())
                {
                    m_PlayerBtlViewIns.HideAlertDialogue();
                    _alertCard = null;
                }
                _detailCardDisplay = cardToShowDetail;
                StartOpenHandDetail(cardToShowDetail, !cardToShowDetail.IsInHand && Input.mousePosition.x < Screen.width / 2f);
            }
        }
    }

    bool UsePlayShortcut()
    {
        // Play shortcut by right or middle button press this frame; the double-click setting is
        // checked separately in CardSelected.
        SettingBase.Shortcut shortcut = SettingBase.ShortcutPlay;
        switch (shortcut)
        {
            case SettingBase.Shortcut.RightClick:
                return Input.GetMouseButtonDown(1);
            case SettingBase.Shortcut.MiddleClick:
                return Input.GetMouseButtonDown(2);
        }
        return false;
    }

    bool UsePlayShortcutDoubleClick()
    {
        // Only the double-click setting can play on release.
        SettingBase.Shortcut shortcut = SettingBase.ShortcutPlay;
        switch (shortcut)
        {
            case SettingBase.Shortcut.DoubleClick:
                return m_InputMgrIns.IsDoubleClick();
        }
        return false;
    }

    bool UseEvolutionShortcut()
    {
        // The evolution shortcut accepts right click, middle click or double-click, depending on
        // the setting.
        SettingBase.Shortcut shortcut = SettingBase.ShortcutEvolution;
        switch (shortcut)
        {
            case SettingBase.Shortcut.RightClick:
                return Input.GetMouseButtonDown(1);
            case SettingBase.Shortcut.MiddleClick:
                return Input.GetMouseButtonDown(2);
            case SettingBase.Shortcut.DoubleClick:
                return m_InputMgrIns.IsDoubleClick();
        }
        return false;
    }

    bool UseDetailShortcut()
    {
        // The detail shortcut also allows a long press; Auto and other settings return false,
        // since hover handles them.
        SettingBase.ShortcutDetail shortcut = SettingBase.ShortcutDetailPanel;
        switch (shortcut)
        {
            case SettingBase.ShortcutDetail.RightClick:
                return Input.GetMouseButtonDown(1);
            case SettingBase.ShortcutDetail.MiddleClick:
                return Input.GetMouseButtonDown(2);
            case SettingBase.ShortcutDetail.DoubleClick:
                return m_InputMgrIns.IsDoubleClick();
            case SettingBase.ShortcutDetail.LongPress:
                return m_InputMgrIns.IsLongPress();
        }
        return false;
    }

    bool UseDetailShortcutDoubleClick()
    {
        // Only the double-click setting opens detail when a dragged card returns to the hand.
        SettingBase.ShortcutDetail shortcut = SettingBase.ShortcutDetailPanel;
        switch (shortcut)
        {
            case SettingBase.ShortcutDetail.DoubleClick:
                return m_InputMgrIns.IsDoubleClick();
        }
        return false;
    }

    public bool IsPerformingAction()
    {
        // Busy while a card is selected or a processor is active.
        return m_State != STATE.WAIT || _touchProcessor != null;
    }
}
