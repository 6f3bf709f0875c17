/*
 * Returns the option's HealingCards on the sides of the given player entries by chaining Concat
 * over per-player ToList results, so matching runs at call time; null HealingCards yields an empty
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//手札から回復したカード
public class SkillTargetHealingCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        IEnumerable<IReadOnlyBattleCardInfo> cards = new IReadOnlyBattleCardInfo[0];

        if (option.HealingCards == null)
            return cards;
        
        foreach (var info in battlePlayerInfos) {
            cards = cards.Concat(option.HealingCards.Where(c => c.IsPlayer == info.IsPlayer).ToList());
        }

        return cards;



    }
}
