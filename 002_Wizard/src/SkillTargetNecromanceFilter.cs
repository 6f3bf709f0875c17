/*
 * Lazily yields the option's NecromanceCard alone, with no side check against the given players,
 * or nothing when it is null.
 */
using System.Collections.Generic;
using Wizard.Battle;


public class SkillTargetNecromanceFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        if (option.NecromanceCard == null)
            yield break;

        //リリースされたカード
        yield return option.NecromanceCard;
    }

}
