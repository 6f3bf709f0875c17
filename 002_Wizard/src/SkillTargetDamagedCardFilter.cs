/*
 * Lazily selects cards from each given player's SkillInfoClassAndInPlayCards whose Life is below
 * MaxLife; for example, Life 3 with MaxLife 5 qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


public class SkillTargetDamagedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards);

        return cards.Where(p => p.MaxLife > p.Life);



    }
}
