/*
 * Lazily selects each given player's SkillInfoClassAndInPlayCards whose Life is at least MaxLife,
 * the complement of the damaged-card filter on the same lists.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


public class SkillTargetNotDamagedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards);

        return cards.Where(p => p.MaxLife <= p.Life);



    }
}
