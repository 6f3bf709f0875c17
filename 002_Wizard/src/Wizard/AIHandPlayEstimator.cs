/*
 * Estimates what playing one hand card would do by simulating the play through OperationSimulator.
 * The constructor does all the work. If the card can be played, it picks a target when a play
 * skill needs one and simulates the play. It then collects the cards newly on the AI's side, tags
 * them through AIParamQuery, and records the life the opponent's class lost. Otherwise the results
 * are null and 0.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Operation;

namespace Wizard
{
    // カードをプレイした際のシュレーション結果
    public class AIHandPlayEstimator
    {
        private int
            _handIndex;
        private List<BattleCardBase>
            _inplayEstimations;
        private int _SkillDamageToOpponentLeaderByPlaying;

        public AIHandPlayEstimator(AIParamQuery paramQuery, int handIndex, BattleCardBase handOriginal, BattlePlayerPair sourcePair)
        {
            _handIndex = handIndex;
            if (handOriginal.Movable(true))
            {
                var resultPair = (BattlePlayerPair)null;
                if (handOriginal.Skills.CheckWhenPlaySelectTargetSkillCondition)
                {
                    var option = new SkillConditionCheckerOption();
                    // Takes the first user-select skill whose condition holds. This First throws
                    // if no skill qualifies, and candidates.First below throws if the candidate
                    // list is empty.
                    var skill = handOriginal.Skills.First(s => s.IsUserSelectType && s.CheckCondition(sourcePair, null, option, true));
                    var candidates = skill.GetSelectableCards(sourcePair, option);
                    // The opponent's class is preferred as the target whenever it is selectable.
                    var selected = candidates.Contains(sourcePair.Opponent.Class) ? sourcePair.Opponent.Class : candidates.First();
                    resultPair = OperationSimulator.Play(sourcePair, handOriginal, selected);
                }
                else
                {
                    resultPair = OperationSimulator.Play(sourcePair, handOriginal, null);
                }
                _inplayEstimations = GetInplayEstimations(sourcePair, resultPair);
                paramQuery.Tag_PlayptnBaseStatsRate(resultPair.Self.ClassAndInPlayCardList, _inplayEstimations, null);
                // Opponent class life before minus life after: 20 before and 16 after gives 4.
                _SkillDamageToOpponentLeaderByPlaying = sourcePair.Opponent.Class.Life - resultPair.Opponent.Class.Life;
                return;
            }
            _inplayEstimations = null;
            _SkillDamageToOpponentLeaderByPlaying = 0;
        }

        public int HandIndex
        {
            get
            {
                return _handIndex;
            }
        }
        public List<BattleCardBase> InplayEstimations
        {
            get
            {
                return _inplayEstimations;
            }
        }
        public int SkillDamageToOpponentLeaderByPlay
        {
            get
            {
                return _SkillDamageToOpponentLeaderByPlaying;
            }
        }

        /// <summary>
        /// Keeps result cards whose Index does not occur in the source list, that is, the cards
        /// that reached the board through the play.
        /// </summary>
        private List<BattleCardBase> GetInplayEstimations(BattlePlayerPair sourcePair, BattlePlayerPair resultPair)
        {
            var sourceInPlayCardList = sourcePair.Self.ClassAndInPlayCardList;
            var resultInPlayCardList = resultPair.Self.ClassAndInPlayCardList;
            var cardList = resultInPlayCardList.FindAll(card =>
            {
                var cardIndex = card.Index;
                return !sourceInPlayCardList.Any(sourceInplay => sourceInplay.Index == cardIndex);
            });
            return cardList;
        }
    }
}
