/*
 * Returns the option's Discards whose side matches a given player entry, appended entry by entry;
 * a null Discards gives an empty list rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//捨て札にしたカード
public class SkillTargetDiscardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = new List<IReadOnlyBattleCardInfo>();

        if (option.Discards == null)
            return cards;

        foreach (var info in battlePlayerInfos) {
            cards.AddRange(option.Discards.Where(c => c.IsPlayer == info.IsPlayer).ToList());
        }

        return cards;



    }

}
