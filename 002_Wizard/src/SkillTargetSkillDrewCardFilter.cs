/*
 * Returns the option's SkillDrewCards as is, with no side check against the given players; null
 * becomes an empty array.
 */
using System.Collections.Generic;
using Wizard.Battle;


//スキルでドローしたキャラクターカード
public class SkillTargetSkillDrewCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        if (option.SkillDrewCards == null)
            return new IReadOnlyBattleCardInfo[0];

        return option.SkillDrewCards;



    }
}
