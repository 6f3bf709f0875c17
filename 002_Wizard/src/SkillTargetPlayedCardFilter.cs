/*
 * Lazily yields the option's PlayedCard once per given player entry on its side; with a null
 * PlayedCard or no matching side, the sequence is empty.
 */
using System.Collections.Generic;
using Wizard.Battle;


//プレイされたカード
public class SkillTargetPlayedCardFilter : ISkillTargetFilter {


    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        if (option.PlayedCard == null)
            yield break;


        foreach (var info in battlePlayerInfos) 
            if (option.PlayedCard.IsPlayer == info.IsPlayer)
                yield return option.PlayedCard;





    }





}
