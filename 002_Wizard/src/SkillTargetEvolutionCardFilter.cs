/*
 * Returns the option's EvolutionCards on the sides of the given player entries, appended player
 * entry by player entry; a null EvolutionCards gives an empty list instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


public class SkillTargetEvolutionCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = new List<IReadOnlyBattleCardInfo>();

        if (option.EvolutionCards == null)
            return cards;
        
        
        //進化カード
        foreach (var info in battlePlayerInfos) {
            cards.AddRange(option.EvolutionCards.Where(c => c.IsPlayer == info.IsPlayer).ToList());
        }

        return cards;



    }
}
