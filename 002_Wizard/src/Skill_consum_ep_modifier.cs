/*
 * Gives each target card a not-consume-EP modifier built from the tribe option and this skill, and
 * keeps a card/modifier pair for each one. A target's one-time lose-skill handler force-deprives
 * that card and drops its pair. Stop deprives each pair that remains by its own info and then
 * clears the list. Neither path plays any effect.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

public class Skill_consum_ep_modifier : SkillBase
{
    /// <summary>
    /// Set on each Start from the tribe option, with "ALL" as the default.
    /// </summary>
    private string tribe = string.Empty;

    /// <summary>
    /// Pairs leave the list either through their card's lose-skill handler or when Stop clears it.
    /// </summary>
    private readonly List<CardEpModifierPair> m_pairList = new List<CardEpModifierPair>();

    private class CardEpModifierPair
    {
        public BattleCardBase modifiedCard;
        public NotConsumEpModifierInfo info;

        /// コンストラクタ
        public CardEpModifierPair( BattleCardBase modifiedCard, NotConsumEpModifierInfo info )
        {
            this.modifiedCard = modifiedCard;
            this.info = info;
        }
    }

    public Skill_consum_ep_modifier( SkillParameter skillPrm, string option )
		: base(skillPrm, option)
    {
    }

    public override bool ShowSideLog
    {
        get
        {
            return false;
        }
    }

    public override VfxBase Start( CallParameter parameter )
    {
        tribe = OptionValue.GetString( SkillFilterCreator.ContentKeyword.tribe, "ALL" );

        foreach ( var target in parameter.targetCards )
        {
            var localTarget = target;
            NotConsumEpModifierInfo info = new NotConsumEpModifierInfo( tribe, target, this );
            CardEpModifierPair pair = new CardEpModifierPair( localTarget, info );
            m_pairList.Add( pair );

            localTarget.SkillApplyInformation.GiveNotConsumEpModifier( info );

            // The handler uses ForceDeprive on the card rather than removing this pair's specific
            // info, as Stop does.
            localTarget.OnLoseSkillOneTime += () => { 
                ClearParameterModifier(pair);
                m_pairList.Remove(pair);
                return NullVfx.GetInstance(); 
            };
        }
        // The modifier is applied without any visual effect.
        return NullVfx.GetInstance();
    }

    public override VfxBase Stop()
    {
        base.Stop();
        foreach ( var pair in m_pairList )
        {
            pair.modifiedCard.SkillApplyInformation.DepriveNotConsumEpModifier(pair.info);
        }
        // Clearing the list means a second Stop call deprives nothing.
        m_pairList.Clear();
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// Unlike Stop, this removes the modifier without passing the pair's info.
    /// </summary>
    private void ClearParameterModifier( CardEpModifierPair targetCardPair )
    {
        targetCardPair.modifiedCard.SkillApplyInformation.ForceDepriveNotConsumEpModifier();
    }
}
