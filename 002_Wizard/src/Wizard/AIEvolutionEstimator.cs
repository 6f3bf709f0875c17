/*
 * Estimates what evolving one board card would do by running the evolution on a simulated battle
 * state through OperationSimulator. The constructor does all the work. If the card can evolve, it
 * picks a target, simulates, records the AI-side cards that are new or newly evolved, and records
 * the life the opponent's class lost. Otherwise the results are null and 0.
 */
using System.Collections.Generic;
using System.Linq;
using Tellalin.Extensions;
using Wizard.Battle;
using Wizard.Battle.Operation;

namespace Wizard
{
    // カード進化結果のシミュレータ結果定義
    public class AIEvolutionEstimator
    {
        private BattleCardBase
            _baseCard;
        private List<BattleCardBase>
            _evolutionEstimations;
        private int _skillDamageToOpponentLeaderByEvolving;

        public AIEvolutionEstimator(BattleCardBase baseCard, BattlePlayerPair sourcePair, AIParamQuery paramQuery)
        {
            _baseCard = baseCard;
            if (paramQuery.IsAbleEvoCard(baseCard))
            {
                var resultPair = (BattlePlayerPair)null;
                var tmpCandidateList = paramQuery.GetEvoSelectCandidates(baseCard, sourcePair);
                if (tmpCandidateList != null && tmpCandidateList.Count > 0)
                {
                    // Targets the opponent's class when it is selectable, otherwise the first
                    // candidate. With no candidates, the evolution is simulated without a target.
                    var tmpSelectTarget = tmpCandidateList.Contains(sourcePair.Opponent.Class) ? sourcePair.Opponent.Class : tmpCandidateList[0];
                    resultPair = OperationSimulator.Evolve(sourcePair, baseCard, tmpSelectTarget);
                }
                else
                {
                    resultPair = OperationSimulator.Evolve(sourcePair, baseCard, null);
                }
                _evolutionEstimations = GetEvolveEstimations(sourcePair, resultPair);
                // Life before minus life after: 20 before and 17 after gives 3. A heal during the
                // simulation makes the value negative.
                _skillDamageToOpponentLeaderByEvolving = sourcePair.Opponent.Class.Life - resultPair.Opponent.Class.Life;
                return;
            }
            _evolutionEstimations = null;
            _skillDamageToOpponentLeaderByEvolving = 0;
        }

        public BattleCardBase BaseCard
        {
            get
            {
                return _baseCard;
            }
        }

        public int SkillDamageToOpponentLeaderByEvolving
        {
            get
            {
                return _skillDamageToOpponentLeaderByEvolving;
            }
        }
        public List<BattleCardBase> EvolutionEstimations
        {
            get
            {
                return _evolutionEstimations;
            }
        }

        /// <summary>
        /// Cards are matched across the two states by Index. A result card counts when its Index is
        /// absent from the source list, or when it is evolved in the result but was not evolved in
        /// the source.
        /// </summary>
        private List<BattleCardBase> GetEvolveEstimations(BattlePlayerPair sourcePair, BattlePlayerPair resultPair)
        {
            var sourceInPlayCardList = sourcePair.Self.ClassAndInPlayCardList;
            var resultInPlayCardList = resultPair.Self.ClassAndInPlayCardList;
            var cardList = resultInPlayCardList.FindAll(card => 
            {
                var cardIndex = card.Index;
                if (!sourceInPlayCardList.Any(sourceInplay => sourceInplay.Index == cardIndex)) return true;
                if (card.IsEvolution)
                {
                    // First cannot fail here, because the Any check above already found a matching
                    // card.
                    var source = sourceInPlayCardList.First(sourceInplay => sourceInplay.Index == cardIndex);
                    return !source.IsEvolution;
                }
                return false;
            });
            return cardList;
        }
    }
}
