/*
 * Drives one touch that starts on a card and ends on an enemy card, which becomes the target.
 * Start raises OnTouchStart and hides the detail panel. Each Update hit-tests the colliders of
 * _targetCards under the camera; when a new object comes under the pointer, it chains the unfocus
 * handlers for the old card with the focus handlers for the new one. End looks up the last focused
 * object among the enemy's class and in-play cards and fires either OnSelectTarget or
 * OnNotSelectTarget. Subclasses attach their handlers in SetupTouchProcessorEvents, which the
 * constructor calls.
 */
using System;
using System.Linq;
using UnityEngine;
using Tellalin.Extensions;
using Wizard.Battle.View.Vfx;

using Cute;

namespace Wizard.Battle.Touch {
  public class CardTouchProcessorBase : ITouchProcessor
  {
    protected readonly BattleMgrBase _battleMgr;
    protected readonly BattlePlayer _battlePlayer;
    protected readonly BattleCardBase _firstTouchCard;
    /// <summary>
    /// Update enumerates this without a null check, so it must be assigned before the first Update
    /// runs.
    /// </summary>
    protected System.Collections.Generic.IEnumerable<BattleCardBase> _targetCards;
    /// <summary>
    /// Collider object that was under the pointer at the end of the last full Update, or null if
    /// nothing was hit; End resolves the selected target from it.
    /// </summary>
    protected GameObject _lastFocusedObject = null;
    protected BattleCardBase _lastFocusedCard;
    protected InputMgr _inputMgr;

    public event Action OnTouchStart;
    public event Func<BattleCardBase, VfxBase> OnFocusTarget;
    public event Func<BattleCardBase, VfxBase> OnUnfocusTarget;
    public event Func<BattleCardBase, VfxBase> OnSelectTarget;
    public event Action<BattleCardBase> OnNotSelectTarget;

    public CardTouchProcessorBase(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr)
    {
      _battleMgr = battleMgr;
      _battlePlayer = battleMgr.BattlePlayer;
      _firstTouchCard = touchCard;
      _inputMgr = inputMgr;

      // Because this virtual call runs inside the base constructor, an override runs before the
      // derived constructor body, so derived fields are still unassigned.
      SetupTouchProcessorEvents();
    }

    public virtual VfxBase Start()
    {
      if (OnTouchStart != null) {
        OnTouchStart.Call();
      }
      _battlePlayer.PlayerBattleView.HideDetailPanel();
      return NullVfx.GetInstance();
    }

    public virtual VfxBase Update(float dt, Camera camera)
    {
      // The Select is lazy and is re-run every frame, so changes to _targetCards take effect on
      // the next Update.
      var targetGameObjects = _targetCards.Select(s => s.BattleCardView.Collider.gameObject);
      var currentFocusedObject = OldTouchControl.FindTouchPositionObject(targetGameObjects, camera);
      var vfx = NullVfx.GetInstance() as VfxBase;

      // Effects come only when the pointer moves onto a different target: staying on card A gives
      // NullVfx, while moving from A to B unfocuses A and then focuses B.
      if (currentFocusedObject != null &&
          _lastFocusedObject != currentFocusedObject) {
        var focusedCard = this._battleMgr.BattleEnemy.ClassAndInPlayCardList
                                     .SingleOrDefault(c => c.BattleCardView.Collider.gameObject == currentFocusedObject);
        if(focusedCard.IsPlayer)
          return NullVfx.GetInstance();
        vfx = SequentialVfxPlayer.Create(
          OnUnfocusTarget.GetAllFuncVfxResults(_lastFocusedCard),
          OnFocusTarget.GetAllFuncVfxResults(focusedCard)
        );
        _lastFocusedCard = focusedCard;
      }
      else if (currentFocusedObject == null) {
        vfx = OnUnfocusTarget.GetAllFuncVfxResults(_lastFocusedCard);
        _lastFocusedCard = null;
      }

      _lastFocusedObject = currentFocusedObject;
      
      return vfx;
    }

    public virtual VfxWith<ITouchProcessor> End()
    {
      var targetCard = this._battleMgr.BattleEnemy.ClassAndInPlayCardList
                               .SingleOrDefault(c => c.BattleCardView.Collider.gameObject == _lastFocusedObject);

      // Releasing over nothing, or back over the card the touch began on, counts as no selection,
      // and the handlers receive the first touched card.
      if (targetCard == null || targetCard == _firstTouchCard) {
        OnNotSelectTarget.Call(_firstTouchCard);
        return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
      }
      
      return new VfxWith<ITouchProcessor>(
        OnSelectTarget.GetAllFuncVfxResults(targetCard)
      );
    }

    private BattleCardBase GetBattleCardFromObject(GameObject cardObject)
    {
      return _battlePlayer.InPlayCards.SingleOrDefault(c => c.BattleCardView.CardWrapObject == cardObject);
    }
    
    public virtual bool CheckIsEnd()
    {
      if (!_inputMgr.IsPress()) {
        return true;
      }

      return false;
    }

    protected virtual void SetupTouchProcessorEvents()
    {
    }

    /// <summary>
    /// The detail panel opens at call time, not when the returned vfx plays; the returned value is
    /// always NullVfx.
    /// </summary>
    protected VfxBase CreateOpenCardDetailVfx(BattleCardBase targetCard, bool isPlayer)
    {
      _battlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, targetCard, DetailPanelControl.ShowRequest.NORMAL);
      return NullVfx.GetInstance();
    }
  }
}
