/*
 * Returns each given player's SkillInfoClassAndInPlayCards after Distinct with BaseCardIDComp;
 * deduplication runs per player, so each side can keep one of two cards the comparer deems equal.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//場のクラスカードのみ
//ベースカードごとに1つ
public class SkillTargetUniqueBaseCardIDCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        return battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards.Distinct(new BaseCardIDComp()));


    }
}
