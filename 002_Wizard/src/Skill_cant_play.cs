/*
 * Puts a cannot-play restriction on the owning player's hand cards that pass one card-type filter,
 * and lifts it again. Start hooks Stop to the owner card's one-time lose-skill event and registers
 * the skill with the player. It then marks every matching hand card and plays the skill effect
 * before those per-card effects. Stop unregisters the skill and removes the mark from matching
 * hand cards. StartBattleHandCard and StopBattleHandCard apply the same filter test to a single
 * card.
 */
using UnityEngine;
using System.Linq;
using System.Text;
using Wizard.Battle.View.Vfx;

public class Skill_cant_play : SkillBase, IBattlePlayerSkill
{
    /// <summary>
    /// Chosen once in the constructor from the card_type option and used for every hand card that
    /// is tested.
    /// </summary>
    private ISkillCardFilter m_filter;

    public Skill_cant_play( SkillParameter skillPrm, string option ) : base(skillPrm, option)
    {
        // The option values "unit", "class", "spell" and "field" each pick a filter; any other
        // value, including a missing one (null), only logs an error.
        string card_type = OptionValue.GetString( SkillFilterCreator.ContentKeyword.card_type, null );
        switch ( card_type )
        {
            case "unit" : m_filter = new SkillUnitFilter(); break;
            case "class": m_filter = new SkillClassFilter(); break;
            case "spell": m_filter = new SkillSpellFilter(); break;
            case "field": m_filter = new SkillFieldFilter(); break;
            default: Debug.LogError( "Skill_cant_play : " + card_type + " is not supported."); break;
        }
    }

    public override bool IsTargetIndicate
    {
        get
        {
            return false;
        }
    }

    public override VfxBase Start(CallParameter parameter)
    {
        // Because Stop is subscribed here, the owner card losing its skill undoes the restriction.
        SkillPrm.ownerCard.OnLoseSkillOneTime += Stop;
        SkillPrm.selfBattlePlayer.RegisterSkill( this );

        var vfx = ParallelVfxPlayer.Create();
        foreach ( var handCard in SkillPrm.selfBattlePlayer.HandCardList )
        {
            VfxBase tmpVfx = StartBattleHandCard( handCard );
            vfx.Register(tmpVfx);
        }

        // The skill effect plays first, then all hand-card changes run in parallel.
        var seqVfx = SequentialVfxPlayer.Create();
        seqVfx.Register( CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards) );
        seqVfx.Register( vfx );
        return seqVfx;
    }

    public override VfxBase Stop()
    {
        base.Stop();
        SkillPrm.selfBattlePlayer.UnregisterSkill( this );

        var vfx = ParallelVfxPlayer.Create();
        // Only cards in hand when Stop runs are restored.
        foreach ( var handCard in SkillPrm.selfBattlePlayer.HandCardList )
        {
            VfxBase tmpVfx = StopBattleHandCard( handCard );
            vfx.Register( tmpVfx );
        }

        return vfx;
    }
 
    public VfxBase StartBattleHandCard(BattleCardBase card)
    {
        var fltr = new SkillOptionValue( string.Empty );
        var matches = m_filter.Filtering( new[] { card }, fltr );
        // A card that fails the filter gets a null vfx and is left unchanged.
        if ( !matches.Any() )
        {
            return NullVfx.GetInstance();
        }

        return card.SkillApplyInformation.GiveCantPlay();
    }

    public VfxBase StopBattleHandCard(BattleCardBase card)
    {
        var fltr = new SkillOptionValue( string.Empty );
        // This is the same test as StartBattleHandCard, so only cards that would have been given
        // the restriction are deprived of it.
        var matches = m_filter.Filtering( new[] { card }, fltr );
        if ( !matches.Any() )
        {
            return NullVfx.GetInstance();
        }

        return card.SkillApplyInformation.DepriveCantPlay();
    }
}
