/*
 * Shows the battle card detail panel: cost, attack, life, skill text, the evolved form's stats,
 * active buffs, and an evolve button or a wait-turn message. Show starts StartShow on the shared
 * BattleCoroutine. StartShow fills the labels, anchors the evolution and buff sub-panels under the
 * visible stats panel, resizes the touch colliders and slides the panel in. Hide clears that
 * state, stops listening to the card's events and parks the panel HIDE_DISTANCE to the left at
 * zero alpha. StartShow and StartHide rely on the default positions, colliders and light frames
 * that Start caches. The static header loaders share one static coroutine handle across every
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Tellalin.Extensions;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;
using Wizard.Dialog.Setting;

public class DetailPanelControl : UIBase
{
    /// <summary>
    /// Selects the layout. MULLIGAN and BATTLELOG move the panel through GetShowPos.
    /// EVOLUTION_SELECT shows only the evolved panel and leaves the text and buff click handlers
    /// cleared. EVOLUTION_SELECT and BATTLELOG both hide the buff panel and the evolve button.
    /// </summary>
    public enum ShowRequest
    {
        NORMAL = 0,
        MULLIGAN = 1,
        EVOLUTION_SELECT = 2,
        BATTLELOG = 3
    }

    [SerializeField]
    Wizard.BattleButtonControl battleButtonControl = null;

    [SerializeField]
    UIPanel MainPanel = null;

    [SerializeField]
    UIScrollView _mainPanelScrollView = null;

    [SerializeField]
    UILabel NameLabel = null;

    [SerializeField]
    UILabel TribeLabel = null;

    [SerializeField]
    GameObject Window = null;

    [SerializeField]
    GameObject NorPanel = null;

    [SerializeField]
    UISprite NorAtkIcon = null;

    [SerializeField]
    UILabel NorAtkLabel = null;

    [SerializeField]
    UISprite NorLifeIcon = null;

    [SerializeField]
    UILabel NorLifeLabel = null;

    [SerializeField]
    UISprite NorCostIcon = null;

    [SerializeField]
    UILabel NorCostLabel = null;

    [SerializeField]
    UILabel NorDiscLabel = null;

    [SerializeField]
    GameObject EvoPanel = null;

    [SerializeField]
    GameObject EvoPanelEvolvePosObj = null;

    [SerializeField]
    UILabel EvoTitleLabel = null;

    [SerializeField]
    UISprite EvoAtkIcon = null;

    [SerializeField]
    UILabel EvoAtkLabel = null;

    [SerializeField]
    UISprite EvoLifeIcon = null;

    [SerializeField]
    UILabel EvoLifeLabel = null;

    [SerializeField]
    UILabel EvoDiscLabel = null;

    [SerializeField]
    UISprite Underline = null;

    [SerializeField]
    UIButton EvolutionButton = null;

    public UIButton EvolveButton { get { return EvolutionButton; } }

    [SerializeField]
    UILabel EvolutionComment = null;

    [SerializeField]
    UISprite BuffPanel = null;

    [SerializeField]
    UITable BuffTable = null;

    [SerializeField]
    DetailPanelBuffInfo BuffInfo = null;

    [SerializeField]
    GameObject SubPanel = null;

    [SerializeField]
    GameObject SubPage = null;

    [SerializeField]
    UIScrollView SubPageScrView = null;

    [SerializeField]
    UITable SubPageTable = null;

    [SerializeField]
    NguiObjs BufPanel = null;

    [SerializeField]
    UISprite BgPanel = null;

    [SerializeField]
    UITexture CardNameBg = null;

    [SerializeField]
    UISprite ParameterBg = null;

    [SerializeField]
    public GameObject EvoTargetPanel = null;

    [SerializeField]
    GameObject EvoKeyboardSelectFrame = null;
    
    /// <summary>
    /// The "LightFrame" children of NorPanel and EvoPanel, looked up in Start; StartShow lights the
    /// one for the card's current form.
    /// </summary>
    GameObject _normalLightFrame = null;
    GameObject _evoLightFrame = null;

    /// <summary>
    /// Cached in Start. ResetDetailPosition restores the sub-panel positions on each show;
    /// DefaultPanelPos is the base for GetShowPos and for the hidden position.
    /// </summary>
    Vector3 DefaultPanelPos = Vector3.zero;
    Vector3 DefaultNorPanelPos = Vector3.zero;
    Vector3 DefaultEvoPanelPos = Vector3.zero;

    /// <summary>
    /// Taken from the panels in Start and resized in StartShow to the current sprite sizes, with
    /// depth LabelColliderSizeZ.
    /// </summary>
    BoxCollider _normalPanelColider;
    BoxCollider _evolutionPanelColider;
    BoxCollider _buffPanelColider;

    BattleMgrBase _battleMgr;
    OperateMgr _operateMgr;
    /// <summary>
    /// The card currently displayed; StartShow sets it and StartHide clears it to null.
    /// </summary>
    public BattleCardBase _card { get; private set; }
    SystemText _text = null;

    /// <summary>
    /// Offsets added to DefaultPanelPos by GetShowPos for the battle log and mulligan layouts.
    /// </summary>
    readonly Vector3 BATTLELOG_DETAIL = new Vector3(650, -100, 0);
    readonly Vector3 MULLIGAN_DETAIL = new Vector3(0, 0, -350);
    
    /// <summary>
    /// Buff row pool. Start adds the serialized BuffInfo template as entry 0, and AddBuffInfo
    /// appends clones of it.
    /// </summary>
    List<DetailPanelBuffInfo> buffPanelList = new List<DetailPanelBuffInfo>();
    
    const float BUFF_Y_SIZE = 140;                  // バフウィンドウのY座標足す分

    const int LabelTextMinLine = 0;
    const int LabelTextMaxLine = 4;
    const int LabelTextWidth = 370;
    const int LabelTextHeight = 116;
    /// <summary>
    /// Replaced in Start with NorDiscLabel's configured font size, then passed to both description
    /// labels on each show.
    /// </summary>
    int _defaultFontSize = 25;

    const float LabelColliderSizeZ = 500;

    /// <summary>
    /// Class ids below this get a leading zero in LoadClassHeaderTexture, so header names keep two
    /// digits.
    /// </summary>
    const int ClassIdUpperLimit = 10;

    /// <summary>
    /// Invoked by the next hide and then cleared, so each subscriber fires at most once.
    /// </summary>
    public event Action OnHideOneTime;

    /// <summary>
    /// When true, the evolve button always opens the confirmation dialog, whatever the
    /// CONFIRM_EVOLVE preference says.
    /// </summary>
    public bool forceEvolutionConfirm = false;

    public BattleCardBase Card { get; private set; }
    public bool IsShow { get; private set; }
    public Wizard.Battle.UI.EvolutionConfirmation _evolutionConfirmation { get; private set; }


    /// <summary>
    /// Static, so all instances share one pending header load; a new non-battle-log load stops the
    /// previous one before starting.
    /// </summary>
    static Coroutine loadHeaderCoroutine = null;

    /// <summary>
    /// Caches defaults and wires the evolve button. The panel begins hidden: off-screen and at
    /// alpha 0.
    /// </summary>
    void Start()
    {
        buffPanelList.Add(BuffInfo);
        _defaultFontSize = NorDiscLabel.fontSize;
        _evolutionConfirmation = new EvolutionConfirmation(this.transform);

        EvolutionButton.transform.FindChild("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0117");

        EvolutionButton.onClick.Clear();
        // Ignored while spectating. Acts only after a Show has supplied the battle manager,
        // operate manager and card.
        EvolutionButton.onClick.Add(new EventDelegate(() =>
        {
            if (GameMgr.GetIns().IsWatchBattle)
            {
                return;
            }
            if (_battleMgr != null && _operateMgr != null && _card != null)
            {
                // Copies _card to a local because Hide sets _card to null, and the dialog callback
                // runs after that.
                BattleCardBase evoCard = _card;

                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                // Uses the dialog when the preference or forceEvolutionConfirm asks for it. Its
                // first button then runs the same three steps as the direct path: hide, flag
                // evolution skill selection, register an evolution touch processor for evoCard.
                if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE) || forceEvolutionConfirm)
                {
                    _battleMgr.BattlePlayer.PlayerBattleView.CallOnOpenEvolveDialoguePanel();

                    DialogBase panel = _evolutionConfirmation.Show(_battleMgr.BattlePlayer);
                    panel.onPushButton1 = () =>
                    {
                        Hide();
                        _battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;
                        _battleMgr.TouchControl.RegisterTouchProcessor(_battleMgr.TouchControl.CreateEvolutionSimpleProcessor(evoCard));
                    };
                }
                else
                {
                    Hide();
                    _battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;
                    _battleMgr.TouchControl.RegisterTouchProcessor(_battleMgr.TouchControl.CreateEvolutionSimpleProcessor(evoCard));
                }
            }
        }));

        _normalLightFrame = NorPanel.transform.FindChild("LightFrame").gameObject;
        _evoLightFrame = EvoPanel.transform.FindChild("LightFrame").gameObject;

        // Stores the shown position, then parks the panel 10000 units to the left; StartHide
        // repeats this exact offset.
        DefaultPanelPos = MainPanel.transform.localPosition;
        MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;

        MainPanel.alpha = 0f;

        IsShow = false;

        DefaultNorPanelPos = NorPanel.transform.localPosition;
        DefaultEvoPanelPos = EvoPanel.transform.localPosition;

        var text = Data.SystemText;

        _normalPanelColider = NorPanel.GetComponent<BoxCollider>();
        _evolutionPanelColider = EvoPanel.GetComponent<BoxCollider>();
        _buffPanelColider = BuffPanel.GetComponent<BoxCollider>();

        EvoTargetPanel.transform.FindChild("Label").GetComponent<UILabel>().text = text.Get("Battle_0117");

        // Attaches atlases to this object and its sub-panels in a single AttachAtlas call.
        var atlasList = new List<GameObject>();
        atlasList.Add(this.gameObject);
        atlasList.Add(NorPanel);
        atlasList.Add(EvoPanel);
        atlasList.Add(BuffPanel.gameObject);
        atlasList.Add(EvoTargetPanel);
        UIManager.GetInstance().AttachAtlas(atlasList, true);

        // Applies the saved size setting as a percent scale; see SetSize.
        SetSize(SettingBase.GetBattleDetailPanelSizePercent());
    }

    /// <summary>
    /// Runs on the BattleCoroutine instance because a Unity MonoBehaviour cannot start a coroutine
    /// while its object is inactive; StartShow then activates this object itself.
    /// </summary>
    public void Show(BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest)
    {
        BattleCoroutine.GetInstance().StartCoroutine(StartShow(battleMgrBase, operateMgr, card, showRequest));
    }

    IEnumerator StartShow(BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest)
    {
        base.gameObject.SetActive(true);
        
        // Unsubscribes from the previous card before replacing it, so that card's destroy-type
        // events no longer hide this panel.
        RemoveCardEvent(_card);
        
        _battleMgr = battleMgrBase;
        _operateMgr = operateMgr;
        _card = card;

        _text = Data.SystemText;

        var baseParameter = card.BaseParameter;

        int clanId = (int)card.BaseParameter.Clan;
        // Clan background sprite name, zero-padded to two digits: clan 3 gives
        // "battle_card_info_03". It is reassigned only when it changes.
        string clanBgPath = string.Format("battle_card_info_{0}",clanId.ToString("00"));

        if (ParameterBg.spriteName != clanBgPath)
        {
            ParameterBg.spriteName = clanBgPath;
        }

        int cardId = card.BaseParameter.NormalCardId;
        // Evolved units get the evolved header; see LoadCardHeaderTexture.
        LoadCardHeaderTexture(cardId, card.IsUnit, CardNameBg, card.IsEvolution);
        
        ResetDetailPosition();

        // Non-unit cards show only cost and description in the normal panel; the evolution panel
        // is turned off.
        if (card.IsUnit == false)
        {
            NorPanel.SetActive(true);
            EvoPanel.SetActive(false);

            NorCostIcon.gameObject.SetActive(true);
            NorCostLabel.gameObject.SetActive(true);
            NorCostLabel.text = baseParameter.Cost.ToString();

            NorAtkIcon.gameObject.SetActive(false);
            NorAtkLabel.gameObject.SetActive(false);
            NorLifeIcon.gameObject.SetActive(false);
            NorLifeLabel.gameObject.SetActive(false);

            SimpleCardDetail.ChangeLabelSetTextByLines(NorDiscLabel, card.SkillDisc, _defaultFontSize, LabelTextMaxLine);
            _normalLightFrame.SetActive(true);
        }
        else
        {
            NorPanel.SetActive(true);

            NorCostIcon.gameObject.SetActive(true);
            NorCostLabel.gameObject.SetActive(true);

            NorAtkIcon.gameObject.SetActive(true);
            NorAtkLabel.gameObject.SetActive(true);

            NorLifeIcon.gameObject.SetActive(true);
            NorLifeLabel.gameObject.SetActive(true);

            NorCostLabel.text = baseParameter.Cost.ToString();
            NorAtkLabel.text = baseParameter.Atk.ToString();
            NorLifeLabel.text = baseParameter.Life.ToString();
            SimpleCardDetail.ChangeLabelSetTextByLines(NorDiscLabel, card.SkillDisc, _defaultFontSize, LabelTextMaxLine);

            EvoPanel.SetActive(true);

            EvoTitleLabel.text = _text.Get("Card_0038");
            EvoAtkLabel.text = baseParameter.EvoAtk.ToString();
            EvoLifeLabel.text = baseParameter.EvoLife.ToString();
            SimpleCardDetail.ChangeLabelSetTextByLines(EvoDiscLabel, card.EvoSkillDisc, _defaultFontSize, LabelTextMaxLine);
            // Exactly one light frame is on, marking whether the card is currently evolved.
            _normalLightFrame.SetActive(!card.IsEvolution);
            _evoLightFrame.SetActive(card.IsEvolution);

            // On the owner's turn, for the player's own card on the field with no attacks left,
            // queues the attack-finished visual on the card.
            if (_card.SelfBattlePlayer.IsSelfTurn && _card.IsPlayer && _card.IsOnField && _card.AttackableCount <= 0)
            {
                _battleMgr.VfxMgr.RegisterImmediateVfx(_card.BattleCardView.ShowAttackFinished());
            }
        }

        // Subscribed until the next show or hide, so the panel closes if this card is destroyed,
        // banished, returned or metamorphosed.
        AddCardEvent(card);

        // Sets the evolution panel's bottom anchor; its top anchor is set just below.
        EvolutionConfigSetup(card, _text, showRequest);
        

        var evoPanelAnchor = EvoPanel.GetComponent<UISprite>();
        
        // In evolution select the evolution panel hangs from EvoPanelEvolvePosObj and the normal
        // panel is hidden. Otherwise it hangs below the normal panel.
        if (showRequest == ShowRequest.EVOLUTION_SELECT)
        {
            evoPanelAnchor.topAnchor.target = EvoPanelEvolvePosObj.transform;
            evoPanelAnchor.ResetAnchors();
            evoPanelAnchor.UpdateAnchors();
            NorPanel.SetActive(false);
            EvoPanel.SetActive(true);
        }
        else
        {
            evoPanelAnchor.topAnchor.target = NorPanel.transform;
            evoPanelAnchor.ResetAnchors();
            evoPanelAnchor.UpdateAnchors();
        }

        var buffPanelAnchor = BuffPanel.GetComponent<UISprite>();
        

        // The buff panel hangs below the lowest stats panel: the evolution panel for units, the
        // normal panel for everything else.
        if (card.IsUnit)
        {
            buffPanelAnchor.topAnchor.target = EvoPanel.transform;
        }
        else
        {
            buffPanelAnchor.topAnchor.target = NorPanel.transform;
        }
        buffPanelAnchor.ResetAnchors();
        buffPanelAnchor.UpdateAnchors();

        NameLabel.text = baseParameter.CardName;

        int ClanTypeInt = (int)baseParameter.Clan;

        // Tribe "ALL" shows the clan name alone; any other tribe shows "Clan / Tribe".
        switch (baseParameter.TribeName)
        {
            case "ALL":
                TribeLabel.text = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(ClanTypeInt);
                break;

            default:
                TribeLabel.text = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(ClanTypeInt) + " / " + baseParameter.TribeName;
                break;
        }

        // アニメーション
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CARD_INFO_SMALL);
        // The fade, slide and buff rebuild run only when the panel was hidden. A Show on an
        // already visible panel swaps the contents in place.
        bool isShowAnimation = !IsShow;
        if (!IsShow)
        {
            IsShow = true;
            iTween.Stop(MainPanel.gameObject);
            // Waits one frame, then checks IsShow again, because a Hide during that frame clears
            // it and the fade must not then start.
            yield return null;
            if (IsShow)
            {
                MainPanel.alpha = 0f;
                TweenAlpha.Begin(MainPanel.gameObject, 0.1f, 1f);

                // BUFF情報
                if (card._buffInfoList.Count <= 0 || showRequest == ShowRequest.EVOLUTION_SELECT || showRequest == ShowRequest.BATTLELOG)
                {
                    BuffPanel.gameObject.SetActive(false);
                }
                else
                {
                    BuffPanel.gameObject.SetActive(true);
                    AddBuffInfo(card._buffInfoList);
                    _buffPanelColider.size = new Vector3(BuffPanel.GetComponent<UISprite>().localSize.x, BuffPanel.GetComponent<UISprite>().localSize.y, LabelColliderSizeZ);
                }
            }
        }


        // Colliders match the sprite sizes. The centre moves down half the height, so a sprite 200
        // high gets centre y -100 and the box runs from its top edge downward.
        _normalPanelColider.size = new Vector3(NorPanel.GetComponent<UISprite>().localSize.x, NorPanel.GetComponent<UISprite>().localSize.y, LabelColliderSizeZ);
        _normalPanelColider.center = new Vector3(0, NorPanel.GetComponent<UISprite>().localSize.y / 2 * -1, 0);

        _evolutionPanelColider.size = new Vector3(EvoPanel.GetComponent<UISprite>().localSize.x, EvoPanel.GetComponent<UISprite>().localSize.y, LabelColliderSizeZ);
        _evolutionPanelColider.center = new Vector3(0, EvoPanel.GetComponent<UISprite>().localSize.y / 2 * -1, 0);

        SetupPanelTouchEvent(showRequest);

        // Deactivating and reactivating Window re-runs its children's OnDisable and OnEnable
        // before the scroll view is reset.
        Window.SetActive(false);
        Window.SetActive(true);
        _mainPanelScrollView.RestrictWithinBounds(true);
        _mainPanelScrollView.ResetPosition();
        // Scrolling is enabled only for units.
        this._mainPanelScrollView.enabled = card.IsUnit;

        var showPos = GetShowPos(showRequest);

        MainPanel.transform.localPosition = showPos;
        // Places the panel, then, on a fresh show, slides it from 5 units lower over 0.1 s with
        // easeOutCubic.
        if (isShowAnimation)
        {
            iTween.MoveFrom(MainPanel.gameObject, iTween.Hash("x", showPos.x, "y", showPos.y - 5, "z", showPos.z,
                "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
        }
    }
    /// <summary>
    /// NORMAL and EVOLUTION_SELECT use DefaultPanelPos unchanged. MULLIGAN adds z -350, and
    /// BATTLELOG adds (650, -100, 0).
    /// </summary>
    Vector3 GetShowPos(ShowRequest showRequest)
    {
        var addPos = Vector3.zero;
        switch (showRequest)
        {
            case ShowRequest.MULLIGAN:
                addPos = MULLIGAN_DETAIL;
                break;

            case ShowRequest.BATTLELOG:
                addPos = BATTLELOG_DETAIL;
                break;
        }
        return DefaultPanelPos + addPos;
    }

    void SetupPanelTouchEvent(ShowRequest showRequest)
    {
        // All three handlers are cleared first, so none from an earlier show survives; in
        // EVOLUTION_SELECT they stay cleared.
        UIEventListener.Get(NorDiscLabel.gameObject).onClick = null;
        UIEventListener.Get(EvoDiscLabel.gameObject).onClick = null;
        UIEventListener.Get(BuffPanel.gameObject).onClick = null;

        if (showRequest != DetailPanelControl.ShowRequest.EVOLUTION_SELECT)
        {
            // A description that is a single space counts as empty and gets no keyword handler or
            // keyword colouring.
            if( NorDiscLabel.text != " ")
            {
                UIEventListener.Get(NorDiscLabel.gameObject).onClick = battleButtonControl.OnPressKeyBtn;
                BattlePlayerView.SetKeyWordColor(NorDiscLabel.gameObject);
            }
            if (EvoDiscLabel.text != " ")
            {
                UIEventListener.Get(EvoDiscLabel.gameObject).onClick = battleButtonControl.OnPressKeyBtn;
                BattlePlayerView.SetKeyWordColor(EvoDiscLabel.gameObject);
            }
            UIEventListener.Get(BuffPanel.gameObject).onClick = battleButtonControl.OnPressBuffBtn;
        }
    }

    /// <summary>
    /// The returned effect, when run, moves EvoTargetPanel onto the card's view at a fixed offset
    /// and scale 1.6 and starts the frame effect. It also recentres the evolution collider, shifted
    /// right by half its width here.
    /// </summary>
    public VfxBase ShowEvolutionButton(BattleCardBase card)
    {
        return InstantVfx.Create(() =>
        {
            EvoTargetPanel.transform.parent = card.BattleCardView.Transform;
            EvoTargetPanel.transform.localPosition = new Vector3(0, 18.5f, -1);
            EvoTargetPanel.SetActive(true);
            GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.CMN_FRAME_BTN_2, EvoTargetPanel);
            
            _evolutionPanelColider.size = new Vector3(EvoPanel.GetComponent<UISprite>().localSize.x, EvoPanel.GetComponent<UISprite>().localSize.y, LabelColliderSizeZ);
            _evolutionPanelColider.center = new Vector3(EvoPanel.GetComponent<UISprite>().localSize.x / 2, EvoPanel.GetComponent<UISprite>().localSize.y / 2 * -1, 0);

            EvoTargetPanel.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            EvoTargetPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        });
    }

    /// <summary>
    /// Chooses the underline, button or comment and retargets the evolution panel's bottom anchor
    /// to whichever is shown. The controls appear only for the player's own unevolved unit on the
    /// field during their turn, outside evolution select, battle log and spectating.
    /// </summary>
    void EvolutionConfigSetup(BattleCardBase targetCard, SystemText text, ShowRequest showRequest)
    {
        var evoPanelAnchor = EvoPanel.GetComponent<UISprite>();

        if (showRequest != ShowRequest.EVOLUTION_SELECT &&
            showRequest != ShowRequest.BATTLELOG &&
            targetCard.IsEvolution == false &&
            targetCard.IsUnit &&
            targetCard.IsOnField &&
            targetCard.SelfBattlePlayer.IsSelfTurn &&
            targetCard.IsPlayer &&
            GameMgr.GetIns().IsWatchBattle == false)
        {
            // Before evolution is unlocked for the turn, the button is shown but disabled.
            if (targetCard.SelfBattlePlayer.NowTurnEvol == false)
            {
                Underline.gameObject.SetActive(true);

                EvolutionButton.isEnabled = false;
                EvolutionButton.UpdateColor(true);

                EvolutionButton.gameObject.SetActive(true);
                EvolutionComment.gameObject.SetActive(false);
                evoPanelAnchor.bottomAnchor.target = EvolutionButton.transform;
            }
            else if (targetCard.SelfBattlePlayer.EvolveWaitTurnCount > 0)
            {
                // ターンによる待ち時間
                Underline.gameObject.SetActive(true);
                EvolutionComment.text = text.Get("Battle_0114", new string[] { targetCard.SelfBattlePlayer.EvolveWaitTurnCount.ToString() });
                EvolutionComment.gameObject.SetActive(true);
                EvolutionButton.gameObject.SetActive(false);
                evoPanelAnchor.bottomAnchor.target = EvolutionComment.transform;
            }
            else
            {
                // The button is enabled only when CanEvolution passes, operation isn't stopped and
                // AreCanEvolveConditionsFulfilled is true; otherwise it is shown disabled.
                if (targetCard.SelfBattlePlayer.CanEvolution(targetCard, false) && targetCard.IsOnField && _battleMgr.IsStopOperate == false)
                {
                    Underline.gameObject.SetActive(true);
                    EvolutionButton.isEnabled = targetCard.AreCanEvolveConditionsFulfilled;
                    EvolutionButton.UpdateColor(true);
                    EvolutionButton.gameObject.SetActive(true);
                    EvolutionComment.gameObject.SetActive(false);
                    evoPanelAnchor.bottomAnchor.target = EvolutionButton.transform;
                }
                else
                {
                    Underline.gameObject.SetActive(true);
                    EvolutionButton.isEnabled = false;

                    EvolutionButton.UpdateColor(true);

                    EvolutionButton.gameObject.SetActive(true);
                    EvolutionComment.gameObject.SetActive(false);
                    evoPanelAnchor.bottomAnchor.target = EvolutionButton.transform;
                }
            }
        }
        else
        {
            // Without evolve controls, the panel's bottom edge follows the evolved description
            // label.
            Underline.gameObject.SetActive(false);
            EvolutionButton.gameObject.SetActive(false);
            EvolutionComment.gameObject.SetActive(false);
            evoPanelAnchor.bottomAnchor.target = EvoDiscLabel.transform;
        }

        // Anchor targets changed above take effect only after ResetAnchors and UpdateAnchors.
        evoPanelAnchor.ResetAnchors();
        evoPanelAnchor.UpdateAnchors();
    }

    public void Hide()
    {
        StartHide();
    }
    
    void StartHide()
    {
        // Cleared first, so a StartShow waiting on its one-frame yield sees the hide and skips its
        // fade.
        IsShow = false;

        OnHideOneTime.Call();
        OnHideOneTime = null;

        // Unsubscribes while _card is still set; it is nulled further down.
        RemoveCardEvent(_card);
        
        BgPanel.gameObject.SetActive(false);

        EvoTargetPanel.SetActive(false);

        GameMgr.GetIns().GetEffectMgrIns().Stop(EffectMgr.EffectType.CMN_FRAME_BTN_2);

        MainPanel.alpha = 0f;

        MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;
        iTween.Stop(MainPanel.gameObject);
        // Kills leftover scroll momentum so the next show does not drift.
        _mainPanelScrollView.currentMomentum = Vector3.zero;
        _card = null;

        base.gameObject.SetActive(false);
    }

    void ResetDetailPosition()
    {
        NorPanel.transform.localPosition = DefaultNorPanelPos;
        EvoPanel.transform.localPosition = DefaultEvoPanelPos;
    }

    /// <summary>
    /// Grows the row pool to the drawn count, fills the first rows and hides the rest. Drawing 3
    /// buffs with 1 child under BuffTable clones 2 rows; later drawing 1 hides rows 1 and 2.
    /// </summary>
    void AddBuffInfo(List<BuffInfo> buff)
    {
        BuffInfo.DrawBuffInfo m_drawBuffs = new BuffInfo.DrawBuffInfo(buff);

        // Compares against BuffTable's child count, not buffPanelList.Count.
        if (BuffTable.transform.childCount < m_drawBuffs._drawBuffNum)
        {
            int Generate_num = m_drawBuffs._drawBuffNum - BuffTable.transform.childCount;
            for (int i = 0; i < Generate_num; i++)
            {
                GameObject Panel = GameObject.Instantiate(this.BuffInfo.gameObject) as GameObject;
                Panel.transform.parent = BuffTable.transform;
                Panel.transform.localScale = new Vector3(1, 1, 1);
                buffPanelList.Add(Panel.GetComponent<DetailPanelBuffInfo>());
                BuffTable.Reposition();
            }
        }
        
        for (int i = 0; i < m_drawBuffs._drawBuffNum; i++)
        {
            buffPanelList[i].SetLabel(GetBuffFromName(m_drawBuffs._baseCardIDList[i]), m_drawBuffs._buffTextList[i]);

            //リポジションを実行する前に必ずオブジェクトを一度オフにする。こうしないとリポジションが実行されない
            buffPanelList[i].gameObject.SetActive(false);
            buffPanelList[i].gameObject.SetActive(true);
        }


        for (int i = m_drawBuffs._drawBuffNum; i < buffPanelList.Count; i++)
        {
            buffPanelList[i].gameObject.SetActive(false);
        }

        BuffTable.Reposition();
        BuffPanel.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0443");
        // Anchors the panel's bottom to the last filled row's label so the background fits the
        // rows.
        if (buff.Count > 0)
        {
            BuffPanel.bottomAnchor.target = buffPanelList[m_drawBuffs._drawBuffNum - 1].GetLabel().transform;
            BuffPanel.ResetAnchors();
        }
    }

    /// <summary>
    /// Id 0 maps to a fixed system text; any other id is looked up in CardMaster for its card name.
    /// </summary>
    string GetBuffFromName(int baseCardID)
    {

        if (baseCardID == 0)
        {
            return Data.SystemText.Get("BattleLog_0097");
        }

        var newData = CardMaster.GetInstance().GetCardParameterFromId(baseCardID);
        return newData.CardName;
    }

    void AddCardEvent(BattleCardBase card)
    {
        if (card != null)
        {
            card.OnDestroy += OnDestroyCard;
            card.OnBanish += OnDestroyCard;
            card.OnReturnCard += OnDestroyCard;
            card.OnMetamorphose += OnDestroyCard;
        }
    }

    void RemoveCardEvent(BattleCardBase card)
    {
        if (card != null)
        {
            card.OnDestroy -= OnDestroyCard;
            card.OnBanish -= OnDestroyCard;
            card.OnReturnCard -= OnDestroyCard;
            card.OnMetamorphose -= OnDestroyCard;
        }
    }

    /// <summary>
    /// Hides only when the event is about the displayed card; any other card gets a no-op effect.
    /// </summary>
    VfxBase OnDestroyCard(BattleCardBase card, SkillProcessor skill)
    {
        if (_card == card)
        {
            return InstantVfx.Create(() =>
            {
                Hide();
            });
        }

        return NullVfx.GetInstance();
    }

    public void ShowKeySubPanel(int page)
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
    }

    public void HideKeySubPanel()
    {
        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
    }

    /// <summary>
    /// Clears the player view only while a mulligan manager exists and the panel is showing.
    /// </summary>
    public void OnClickBg()
    {
        if (BattleMgrBase.GetIns().m_MulliganMgr != null && IsShow)
        {
            BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.AllClear(false);
        }
    }

    /// <summary>
    /// Turns on the description labels' colliders, and so their keyword taps, only when the card
    /// has keywords.
    /// </summary>
    public void SetKeyBtnActive(bool hasKeyword)
    {
        NorDiscLabel.GetComponent<BoxCollider>().enabled = hasKeyword;
        EvoDiscLabel.GetComponent<BoxCollider>().enabled = hasKeyword;
    }

    /// <summary>
    /// Header name is "log_" + id + form digit: units use "1" when evolved and "0" otherwise,
    /// non-units always "0". Card 123 evolved gives "log_1231". If the card's material bundle is
    /// loaded, the texture is set at once; otherwise it loads asynchronously.
    /// </summary>
    public static void LoadCardHeaderTexture(int cardId, bool isUnit, UITexture headerUITexture, bool isEvolution = false, bool isBattleLogHeader = false, Action<Texture> cbOnLoaded = null)
    {
        var resMgr = Toolbox.ResourcesManager;

        var cardNameBgPath = "log_" + cardId;
        ResourcesManager.AssetLoadPathType resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
        ResourcesManager.AssetLoadPathType cardAssetType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;

        if (isUnit)
        {
            resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
            cardNameBgPath = isEvolution ? cardNameBgPath + "1" : cardNameBgPath + "0";
            cardAssetType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;
        }
        else
        {
            resourceType = ResourcesManager.AssetLoadPathType.OtherHeader;
            cardNameBgPath = cardNameBgPath + "0";
            cardAssetType = ResourcesManager.AssetLoadPathType.SpellCardMaterial;
        }

        var cardAssetPath = resMgr.GetAssetTypePath(cardId.ToString(), cardAssetType, false);  // mtrをロード

        if (resMgr.IsLoadedAssetBundle(cardAssetPath))
        {
            // Battle log loads never stop the shared pending load, so they don't cancel the main
            // panel's header.
            if (!isBattleLogHeader && loadHeaderCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(loadHeaderCoroutine);
                loadHeaderCoroutine = null;
            }
            var tex = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true)); // テクスチャーをロード
            headerUITexture.mainTexture = tex;
            cbOnLoaded.Call(tex);
        }
        else
        {
            if (!isBattleLogHeader && loadHeaderCoroutine != null)
                BattleCoroutine.GetInstance().StopCoroutine(loadHeaderCoroutine);

            // The async path records the bundle path in BattleListAssetPathList. A battle-log load
            // still overwrites the shared handle here.
            loadHeaderCoroutine = BattleCoroutine.GetInstance().StartCoroutine(resMgr.LoadAssetAsync(cardAssetPath, () =>
            {
                var tex = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true)); // テクスチャーをロード
                headerUITexture.mainTexture = tex;
                cbOnLoaded.Call(tex);

                Toolbox.ResourcesManager.BattleListAssetPathList.Add(cardAssetPath);
            }));

        }
    }

    /// <summary>
    /// Always loads asynchronously and does not touch loadHeaderCoroutine, so class header loads
    /// never cancel each other.
    /// </summary>
    public static void LoadClassHeaderTexture(int cardId, UITexture headerUITexture, Action<Texture> cbOnLoaded = null)
    {
        var resMgr = Toolbox.ResourcesManager;
        
        // ヘッダー画像読み込みタイプを切り分け
        ResourcesManager.AssetLoadPathType resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
        resourceType = ResourcesManager.AssetLoadPathType.ClassCharaHeader;

        // クラスヘッダー画像の名前
        // 0～9:頭に0つける
        string cardNameBgPath = cardId < ClassIdUpperLimit ? "log_class_0" + cardId : "log_class_" + cardId;
        var cardAssetName = resMgr.GetAssetTypePath(cardNameBgPath, resourceType, false);
        BattleCoroutine.GetInstance().StartCoroutine( resMgr.LoadAssetAsync(cardAssetName,() => {
            var tex = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true));
            headerUITexture.mainTexture = tex;
            cbOnLoaded.Call(tex);

            Toolbox.ResourcesManager.BattleListAssetPathList.Add(cardAssetName);
        }));
    }

    const float RIGHT_REL_OFFSET = -0.44f;
    const float RIGHT_REL_OFFSET_MIN = -0.222f;
    const float TOP_PIXEL_OFFSET = 34f;
    const float TOP_PIXEL_OFFSET_MIN = -30f;
    const float MIN_SCALE = 0.4f;
    const float HIDE_DISTANCE = 10000f;
    const int CARD_ID_CLASS = 0;

    #region screen position and size
    /// <summary>
    /// スクリーン内位置を設定する。
    /// </summary>
    public void SetScreenPosition(bool right)
    {
        // Right-side offset x = -0.3633333 × scale + (-0.222 + 0.3633333 × 0.4). Scale 1 gives
        // -0.44 (RIGHT_REL_OFFSET), and MIN_SCALE 0.4 gives -0.222.
        UIAnchor anchor = base.transform.FindChild("AnchorL").GetComponent<UIAnchor>();
        if (right)
        {
            float rateToMax = -0.3633333f;
            float offsetMin = RIGHT_REL_OFFSET_MIN - rateToMax * MIN_SCALE;
            anchor.relativeOffset.x = rateToMax * base.transform.localScale.x + offsetMin;
        }
        else
        {
            anchor.relativeOffset.x = 0;
        }
        anchor.side = (right) ? UIAnchor.Side.TopRight : UIAnchor.Side.TopLeft;
        anchor.enabled = true;
    }

    /// <summary>
    /// サイズを設定する。
    /// </summary>
    public void SetSize(int percent)
    {
        // Percent 100 gives scale 1. A right-anchored panel recomputes its x offset with the same
        // formula as SetScreenPosition, because that offset depends on scale.
        float scalePercent = (float)percent / 100;
        this.transform.localScale = new Vector3(scalePercent, scalePercent, scalePercent);
        UIAnchor anchor = base.transform.FindChild("AnchorL").GetComponent<UIAnchor>();
        if (anchor.side == UIAnchor.Side.TopRight)
        {
            float rateToMax = -0.3633333f;
            float offsetMin = RIGHT_REL_OFFSET_MIN - rateToMax * MIN_SCALE;
            anchor.relativeOffset.x = rateToMax * base.transform.localScale.x + offsetMin;
        }

        anchor.relativeOffset.y = 0f;
        float pixelToMax = 106.666664f;
        float pixelOffsetMin = TOP_PIXEL_OFFSET_MIN - pixelToMax * MIN_SCALE;
        // y = 106.666664 × scale + (-30 - 106.666664 × 0.4): scale 1 gives 34 (TOP_PIXEL_OFFSET),
        // and 0.4 gives -30 (TOP_PIXEL_OFFSET_MIN).
        anchor.pixelOffset.y = pixelToMax * scalePercent + pixelOffsetMin;
        anchor.enabled = true;
    }

    public void ShowKeyboardSelectEvolveFrame()
    {
        // The keyboard selection frame is optional; when it isn't assigned, both methods do
        // nothing.
        if (EvoKeyboardSelectFrame != null)
        {
            EvoKeyboardSelectFrame.SetActive(true);
        }
    }

    public void HideKeyboardSelectEvolveFrame()
    {
        if (EvoKeyboardSelectFrame != null)
        {
            EvoKeyboardSelectFrame.SetActive(false);
        }
    }
    #endregion
}
