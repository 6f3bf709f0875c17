/*
 * Collects cards whose IsDead is true from each given player's SkillInfoNecromanceZoneCards, then
 * from their SkillInfoCemeterys, into one list with zone cards ahead of cemetery cards.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//破壊されたカードリスト
public class SkillTargetDestroyedCardListFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var finalCard = new List<IReadOnlyBattleCardInfo>();

        //ネクロマンスゾーンに置かれたカード
        finalCard = battlePlayerInfos.SelectMany(p => p.SkillInfoNecromanceZoneCards.Where(pp => {
            // Only cards flagged dead pass; any others held in these lists are skipped.
            bool isDead = true;
            return pp.IsDead == isDead;
        })).ToList();

        //墓場カード
        finalCard.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoCemeterys.Where(pp => {
            bool isDead = true;
            return pp.IsDead == isDead;
        })));






        return finalCard;
    }


}
