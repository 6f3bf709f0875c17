/*
 * Handles a touch that starts on an in-play card and decides whether it was a tap, which opens the
 * card's detail panel; a drag, which becomes an attack through a new
 * AttackTargetSelectTouchProcessor; or neither. CheckIsEnd does the deciding each frame by setting
 * the flags, and End only reads them. Start records the first pointer position used to measure
 * drag distance, and Update does no hit-testing, unlike the base. With UseMouseControl the touch
 * ends on the next press instead of on release, and alert handling ends the touch sooner.
 */
using System;
using UnityEngine;
using Tellalin.Extensions;
using Wizard.Battle.View.Vfx;

using Cute;
using UI.Battle;

namespace Wizard.Battle.Touch {
  public class DetailPanelTouchProcessor : CardTouchProcessorBase
  {
    private readonly VfxMgr _predictionVfxMgr;
    private readonly Func<BattleCardBase, BattleCardBase, VfxBase> _onFocusAttackTarget;
    private readonly Func<VfxBase>_onUnfocusAttackTarget;
    /// <summary>
    /// Set only when the touch ends; true if the pointer stayed within drag distance of _firstPos.
    /// </summary>
    private bool showDetailPanelOnEnd = false;
    /// <summary>
    /// Set by CheckIsEnd when a player card that can be dragged is dragged; End then hands over to
    /// attack targeting.
    /// </summary>
    private bool isEnteringAttackPhase = false;
    /// <summary>
    /// Keeps the cannot-attack alert from being shown again on every frame of one drag.
    /// </summary>
    private bool isShowingAlertPanel = false;
    private Vector2 _firstPos;
    private AttackTargetSelectTouchProcessor attackTargetSelectTouchProcessor;

    private EvolutionSimpleProcessor _evolutionProcessor;


    public DetailPanelTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr,
                                     VfxMgr predictionVfxMgr,
                                     Func<BattleCardBase, BattleCardBase, VfxBase> onFocusAttackTarget,
                                     Func<VfxBase> onUnfocusAttackTarget,
                                     EvolutionSimpleProcessor evolutionProcessor) : base(battleMgr, touchCard, inputMgr)
    {
      _predictionVfxMgr = predictionVfxMgr;
      _onFocusAttackTarget = onFocusAttackTarget;
      _onUnfocusAttackTarget = onUnfocusAttackTarget;
      _evolutionProcessor = evolutionProcessor;
    }

    public override VfxBase Start()
    {
      _firstPos = _inputMgr.GetFirstPos();

      return base.Start();
    }

    public override VfxBase Update(float dt, Camera camera)
    {
      return NullVfx.GetInstance();
    }

    private AttackTargetSelectTouchProcessor _CreateAttackTargetSelectTouchProcessor()
    {
      // In watch mode the watch variant is built, and it is not given the evolution processor.
      if (GameMgr.GetIns().IsWatchBattle) {
        return new WatchAttackTargetSelectTouchProcessor(_battleMgr, _firstTouchCard, _inputMgr, _predictionVfxMgr, _onFocusAttackTarget, _onUnfocusAttackTarget);
      }
      
      return new AttackTargetSelectTouchProcessor(_battleMgr, _firstTouchCard, _inputMgr, _predictionVfxMgr, _onFocusAttackTarget, _onUnfocusAttackTarget, false){
        EvolutionProcessor = _evolutionProcessor
      };
    }

    public override VfxWith<ITouchProcessor> End()
    {
      // Only touch mode hides the alert here; in mouse mode it stays up.
      if (isShowingAlertPanel && !BattleMgrBase.UseMouseControl) {
        _battlePlayer.PlayerBattleView.HideAlertDialogue();
      }

      // A tap wins over the attack flag when both are set.
      if (showDetailPanelOnEnd) {
        return new VfxWith<ITouchProcessor>(CreateOpenCardDetailVfx(_firstTouchCard, _firstTouchCard.IsPlayer));
      }
      else if (isEnteringAttackPhase) {

        // If the view is not touchable, the attack is dropped and no next processor is returned.
        if (!_battlePlayer.PlayerBattleView.IsTouchable()) {
          return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
        }
        
        // Kept in a field so that StopAttackTarget can still reach the processor after this one
        // has ended.
        attackTargetSelectTouchProcessor = _CreateAttackTargetSelectTouchProcessor();
        return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), attackTargetSelectTouchProcessor);
      }

      return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
    }

    public override bool CheckIsEnd()
    {
      if (IsEnd()) {
        // The overload taking _firstPos measures from the touch start, so a release close to where
        // the touch began counts as a tap.
        showDetailPanelOnEnd = !OldTouchControl.IsOverDragDistanceInPlay(_inputMgr, _firstPos);

        return true;
      }

      if (_firstTouchCard.IsPlayer) {
        var isDrag = OldTouchControl.IsOverDragDistanceInPlay(_inputMgr);
        // In mouse mode this branch runs every frame, without needing a drag.
        if (isDrag || BattleMgrBase.UseMouseControl) {

          if (BattleMgrBase.UseMouseControl && _battlePlayer.PlayerBattleView.isDetailOn()) {
            _battlePlayer.PlayerBattleView.HideDetailPanel();
          }

          if (OldTouchControl.CanInPlayCardBeDragged(_firstTouchCard, _battlePlayer)) {
            isEnteringAttackPhase = true;
            return true;
          }
          else {
            // The alert is shown once per excursion past drag distance; in mouse mode the touch
            // ends right after it appears.
            if(!isShowingAlertPanel) {
              isShowingAlertPanel = true;
              var alertType = OldTouchControl.GetCannotAttackAlertType(this._firstTouchCard);
              _battlePlayer.PlayerBattleView.ShowAlert(alertType);

              if (BattleMgrBase.UseMouseControl) {
                return true;
              }
            }
          }
        }
        else {
          // Coming back within drag distance clears the flag and hides the alert, so dragging out
          // again shows it again.
          isShowingAlertPanel = false;
          _battlePlayer.PlayerBattleView.HideAlertDialogue();
        }
      }
      else if(BattleMgrBase.UseMouseControl) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// ドラッグ中に別カードに触れた場合に、Detailの選択ターゲットを移さないようにする
    /// </summary>
    public void StopAttackTarget()
    {
      if (attackTargetSelectTouchProcessor != null) {
        attackTargetSelectTouchProcessor.stopAttack = true;
      }
    }

    /// <summary>
    /// Mouse mode ends on a fresh press; touch mode ends on release.
    /// </summary>
    private bool IsEnd()
    {
      if (BattleMgrBase.UseMouseControl) {
        return _inputMgr.IsDown();
      }
      return !_inputMgr.IsPress();
    }
  }
}
