/*
 * Creates animation objects for a player's battle view: PP spending, EP updates and card draws.
 * The PP animation plays a cost effect at the label while, in parallel, pushing the new PP values
 * to the status panel. The draw animation runs the draw animation and then the end-of-draw step in
 * order, using the same card sequence for both.
 */
using System.Collections.Generic;
using UnityEngine;

using Wizard.Battle.View.Vfx;

public class BattlePlayerVfxCreatorBase : IBattlePlayerVfxCreator
{
    private readonly Wizard.Battle.View.BattlePlayerViewBase m_battleView;

    public BattlePlayerVfxCreatorBase(Wizard.Battle.View.BattlePlayerViewBase battleView)
    {
        m_battleView = battleView;
    }

    public VfxBase CreateUsePp(int pp, int maxPp, Vector3 labelPosition)
    {
        var vfxPlayer = ParallelVfxPlayer.Create();
        vfxPlayer.Register<VfxBase>(new LoadAndPlayEffectVfx("cmn_ui_cost_1", null, labelPosition, 0f));
        // The status panel is looked up through the stored view when this step plays, not when the
        // animation is created.
        vfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
        {
            //現在PPを減らせばゲージも減算表示ができる
            m_battleView.StatusParentPanel.GetComponent<IStatusPanelControl>().SetPp(pp, maxPp);
        }));
        return vfxPlayer;
    }

    public VfxBase CreateUpdateEp(int evolCount, int evolveWaitTurnCount)
    {
        return new UpdateEpVfx(m_battleView, evolCount, evolveWaitTurnCount);
    }

    public VfxBase CreateCardDraw(IEnumerable<BattleCardBase> cards)
    {
        var vfxPlayer = SequentialVfxPlayer.Create();
        // Both steps get the same enumerable, so a lazily evaluated sequence is enumerated by each
        // one.
        vfxPlayer.Register<PlayerDrawCardVfx>(new PlayerDrawCardVfx(cards));
        vfxPlayer.Register<PlayerEndDrawVfx>(new PlayerEndDrawVfx(cards));
        return vfxPlayer;
    }
}
