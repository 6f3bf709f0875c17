/*
 * Returns cards in the option's InHandCard collection whose side matches a given player entry,
 * appended in player-entry order; a null collection gives an empty list instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//手札にあるカード
public class SkillTargetInHandCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = new List<IReadOnlyBattleCardInfo>();

        if (option.InHandCard == null)
            return cards;

        foreach (var info in battlePlayerInfos) {
            cards.AddRange(option.InHandCard.Where(c => c.IsPlayer == info.IsPlayer).ToList());
        }

        return cards;



    }

}
