/*
 * Lazily flattens each given player's SkillInfoSkillSummonedCards in player order; no further
 * filter is applied and the condition option is unused.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// スキル効果ターゲット『スキル召喚されたカード』
/// </summary>
public class SkillTargetSkillSummonedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
        
        var cards = battlePlayerInfos.SelectMany(p => p.SkillInfoSkillSummonedCards);

        return cards;
    }
}
