/*
 * Lazily flattens each given player's SkillInfoSkillDestroyedCards into one sequence, in player
 * order, without looking at the condition option.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//破壊されたカードリスト
public class SkillTargetSkillDestroyedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var cards = battlePlayerInfos.SelectMany(p => p.SkillInfoSkillDestroyedCards);

        return cards;



    }





}
