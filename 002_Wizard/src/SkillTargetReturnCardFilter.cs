/*
 * Lazily flattens every given player's SkillInfoReturnCards into one sequence without filtering;
 * the condition option is not read.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//手札から破壊されたカード
public class SkillTargetReturnCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = battlePlayerInfos.SelectMany(p => p.SkillInfoReturnCards);

        return cards;
    }
}
