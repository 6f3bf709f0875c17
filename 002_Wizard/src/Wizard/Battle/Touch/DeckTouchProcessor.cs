/*
 * Shows the common status panel while the deck is held and hides it on release. When the static
 * AlwaysShowStatusPanel flag is set, neither step runs. Both panel changes go through
 * ImmediateVfxMgr as instant vfx, so every returned vfx is NullVfx.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch {

  public class DeckTouchProcessor : ITouchProcessor
  {
    readonly BattlePlayerViewBase _battlePlayerView;
    readonly InputMgr _inputMgr;

    public DeckTouchProcessor(BattlePlayerViewBase battlePlayerView, InputMgr inputMgr)
    {
      _battlePlayerView = battlePlayerView;
      _inputMgr = inputMgr;
    }

    private bool AlwaysShowStatusPanel { get { return BattlePlayerViewBase.AlwaysShowStatusPanel; } }

    public VfxBase Start()
    {
      if (!AlwaysShowStatusPanel) {
        ImmediateVfxMgr.GetInstance().Register(InstantVfx.Create(_battlePlayerView.ShowCommonPanel));
      }
      return NullVfx.GetInstance();
    }

    public VfxBase Update(float dt, Camera camera)
    {
      return NullVfx.GetInstance();
    }

    public VfxWith<ITouchProcessor> End()
    {
      if (!AlwaysShowStatusPanel) {
        ImmediateVfxMgr.GetInstance().Register(InstantVfx.Create(_battlePlayerView.HideCommonPanel));
      }
      return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
    }

    public bool CheckIsEnd()
    {
      // The touch ends on the first frame where input is no longer pressed.
      return !_inputMgr.IsPress();
    }
  }
}
