/*
 * Maps each player's SkillInfoLastTargets to the matching card now held in the in-play, hand,
 * deck, cemetery or banish lists, searched with EquelsID across all given players.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;


//条件式攻守共にチェック、保存しているものすべて
public class SkillTargetLastTargetFilter : ISkillTargetFilter {

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {

        var findTargets = new List<IReadOnlyBattleCardInfo>();
        var allCards = new List<IReadOnlyBattleCardInfo>();

        // Pool order is search priority: FirstOrDefault keeps the first EquelsID match, so a card
        // from SkillInfoClassAndInPlayCards beats one in hand, deck, cemetery or banishment.
        allCards.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards));
        allCards.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoHandCards));
        allCards.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoDeckCards));
        allCards.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoCemeterys));
        allCards.AddRange(battlePlayerInfos.SelectMany(p => p.SkillInfoBanishCards));

        var lastTargets = battlePlayerInfos.SelectMany(p => p.SkillInfoLastTargets);

        //前回参照したターゲットカードの現在のデータをIDで検索する
        foreach (var card in lastTargets) {

            var elem = allCards.FirstOrDefault(c => {
                //IDで比較(呪術者も呪術者、キャラクタカードもキャラクタカードの場合のみ比較可)
                return c.EquelsID(card);
            });

            // Targets with no match in these lists are dropped, so the result may be shorter than
            // the stored targets.
            if (elem != null) {
                findTargets.Add(elem);
            }
        }


        return findTargets;






    }


}
