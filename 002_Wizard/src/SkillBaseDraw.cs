/*
 * Base for draw skills that builds one sequential effect: a draw animation followed by a hand
 * animation, with player or opponent variants chosen by side, and lets such skills destroy
 * targets.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public abstract class SkillBaseDraw : SkillBase
{
    protected SkillBaseDraw(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override bool IsAllowDestroyTarget { get { return true; } }

    public VfxBase DrawCardAnime(bool isPlayer,IEnumerable<BattleCardBase> Cards)
    {
        var vfx = SequentialVfxPlayer.Create();
        if (isPlayer)
        {
            // Registration order is play order, so the draw effect finishes before the follow-up
            // effect starts.
            vfx.Register(new PlayerDrawCardVfx(Cards));
            vfx.Register(new PlayerEndDrawVfx(Cards));
        }
        else
        {
            vfx.Register(new OpponentDrawCardVfx(Cards));
            vfx.Register(new OpponentDrawCardToHandVfx(Cards.ToList(), 0.4f, string.Empty));
        }
        return vfx;
    }
}
