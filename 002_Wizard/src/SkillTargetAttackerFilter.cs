/*
 * Returns the attacking card from the condition option once for each given player entry on the
 * attacker's side, so passing only the opposing player yields an empty list.
 */
using System.Collections.Generic;
using Wizard.Battle;


public class SkillTargetAttackerFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
        var cardList = new List<IReadOnlyBattleCardInfo>();

        if (option.AttackerCard == null)
            return cardList;

        //攻撃側
        foreach (var p in battlePlayerInfos)
            if (option.AttackerCard.IsPlayer == p.IsPlayer)
                cardList.Add(option.AttackerCard);

        return cardList;



    }
}
