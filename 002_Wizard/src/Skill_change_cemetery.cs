/*
 * Changes the owning player's graveyard. It adds add_count dummy cards and passes gain_count to
 * GainCemetery, collects their effects in parallel, and logs one count outside virtual battles.
 */
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_change_cemetery : SkillBase
{
    public Skill_change_cemetery( SkillParameter skillPrm, string option )
        : base(skillPrm, option)
    {
    }

    public override bool IsTargetIndicate
    {
        get
        {
            return false;
        }
    }

    public override VfxBase Start( CallParameter parameter )
    {
        // Both options default to 0, so a missing option adds or gains nothing.
        var addCount = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_count, 0);
        var gainCount = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.gain_count, 0);

        var vfx = ParallelVfxPlayer.Create();

        // Each pass creates a new dummy instance; a zero or negative count skips the loop.
        for ( int i = 0; i < addCount; i++ )
        {
            var card = CardCreatorBase.CreateDummyInstance();
            var tmpVfx = SkillPrm.selfBattlePlayer.DummyCardToSemetary(card);
            vfx.Register(tmpVfx);
        }
        // Only a positive gain count calls GainCemetery.
        if (gainCount > 0)
        {
            vfx.Register( SkillPrm.selfBattlePlayer.GainCemetery(gainCount));
        }

        vfx.Register( InstantVfx.Create(() =>
                                            {
                                                
                                            } ) );

        if ( !SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle )
        {
            // If add_count is nonzero, only it is logged; gain_count is logged negated only when
            // add_count is zero, e.g. gain_count 3 logs -3.
            if ( addCount != 0)
            {
                BattleLogManager.GetInstance().AddLogSkillChangeCemetery( addCount, this );
            }
            else if ( gainCount != 0)
            {
                BattleLogManager.GetInstance().AddLogSkillChangeCemetery( -gainCount, this );
            }
        }
        return vfx;
    }
}
