/*
 * Returns the card under attack from the condition option once for each given player entry on its
 * side; with no such card, or no matching player, the list is empty.
 */
using System.Collections.Generic;
using Wizard.Battle;


public class SkillTargetBeAttackedFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
        var cardList = new List<IReadOnlyBattleCardInfo>();

        if (option.AttackTargetCard == null)
            return cardList;

        //攻撃される側
        foreach (var p in battlePlayerInfos)
            if (option.AttackTargetCard.IsPlayer == p.IsPlayer)
                cardList.Add(option.AttackTargetCard);

        return cardList;



    }
}
