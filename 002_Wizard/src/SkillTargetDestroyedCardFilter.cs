/*
 * Lazily yields the destroyed card from the condition option once for each given player entry on
 * that card's side; yield break with no destroyed card gives an empty sequence.
 */
using System.Collections.Generic;
using Wizard.Battle;


//破壊されたカード
public class SkillTargetDestroyedCardFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        if (option.DestroyedCard == null)
            yield break;


        foreach (var info in battlePlayerInfos) {

            if (info.IsPlayer == option.DestroyedCard.IsPlayer) {
                
                yield return option.DestroyedCard;
            }

                
        }





    }





}
