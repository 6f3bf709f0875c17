/*
 * Returns the option's DamageCards whose side matches a given player entry, concatenated per
 * entry; each Where is materialized with ToList so filtering happens at call time, and null
 * DamageCards yields an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//攻撃を受けたもの
public class SkillTargetReceivedDamageCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        IEnumerable<IReadOnlyBattleCardInfo> cards = new IReadOnlyBattleCardInfo[0];

        if (option.DamageCards == null)
            return cards;
        
        
        //攻撃を受けたカード
        foreach (var info in battlePlayerInfos) {
            cards = cards.Concat(option.DamageCards.Where(c => c.IsPlayer == info.IsPlayer).ToList());
        }

        return cards;



    }
}
