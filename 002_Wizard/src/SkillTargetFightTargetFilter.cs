/*
 * Returns the card facing this filter's owner card in the current attack, with the owner fixed at
 * construction.
 */
using System.Collections.Generic;
using Wizard.Battle;


public class SkillTargetFightTargetFilter : ISkillTargetFilter {

    private readonly IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetFightTargetFilter(IReadOnlyBattleCardInfo ownerCard) {
        _ownerCard = ownerCard;
    }




    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
        var cardList = new List<IReadOnlyBattleCardInfo>();

        // Empty when the opponent card is missing.
        if (option.AttackTargetCard == null && option.AttackerCard == null)
            return cardList;

        //攻撃関連
        var opponentCard = _ownerCard == option.AttackerCard ? option.AttackTargetCard : option.AttackerCard;
        if (opponentCard != null)
            cardList.Add(opponentCard);

        return cardList;



    }
}
