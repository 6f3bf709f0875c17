/*
 * Yields the option's SummonedCard only if it is still present among the given players'
 * SkillInfoInPlayCards.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//場に召喚されたカード
public class SkillTargetSummonedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var summonedCard = option.SummonedCard;

        if (summonedCard == null)
            yield break;

        // Side plus Index locate the card, so a match is found even if the in-play entry is a
        // different object.
        if (battlePlayerInfos.SelectMany(i => i.SkillInfoInPlayCards).Any(c => c.IsPlayer == summonedCard.IsPlayer && c.Index == summonedCard.Index))
            yield return option.SummonedCard;


    }





}
