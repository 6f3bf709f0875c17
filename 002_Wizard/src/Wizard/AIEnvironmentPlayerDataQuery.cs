/*
 * Wraps one player's environment data as IAICard queries and answers counting and attack-sum
 * questions about that board. The constructor wraps every hand card and every in-play card once,
 * and records the class card as Leader. Those lists are not rebuilt afterwards, so
 * AIEnvironmentDataQuery creates a new instance on each update. Counting methods look at
 * non-leader in-play cards. Any filter passed in is applied before the type-specific test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AIEnvironmentPlayerDataQuery : IAIEnvironmentPlayerDataQuery
    {
        private IAIEnvironmentPlayerData _data;
        /// <summary>
        /// The field is handed to each card query so that cards can reach board-wide queries.
        /// </summary>
        private IAIField _field;

        public AIEnvironmentPlayerDataQuery(IAIEnvironmentPlayerData data, IAIField field)
        {
            _data = data;
            _field = field;
            InitializeCardDataQuery();
        }

        public BattlePlayerBase PlayerBase
        {
            get { return _data.PlayerBase; }
        }

        public IList<IAICard> HandCardListQuery { get; private set; }

        public IList<IAICard> ClassAndInplayCardsQuery { get; private set; }

        public IAICard Leader { get; private set; }

        public bool IsEvolve
        {
            get { return _data.IsEvolve; }
        }

        /// <summary>
        /// This is evaluated lazily on each enumeration and skips the class card, so only followers
        /// and amulets remain.
        /// </summary>
        private IEnumerable<IAICard> InplayCardsQuery
        {
            get
            {
                for (int i = 0; i < ClassAndInplayCardsQuery.Count; ++i)
                {
                    if (ClassAndInplayCardsQuery[i].BaseCard is ClassBattleCardBase)
                    {
                        continue;
                    }

                    yield return ClassAndInplayCardsQuery[i];
                }
            }
        }


        /// <summary>
        /// If several class cards are present, Leader ends up as the last one in the list. If there
        /// is none, Leader stays null.
        /// </summary>
        private void InitializeCardDataQuery()
        {
            HandCardListQuery = new List<IAICard>();

            for (int i = 0; i < _data.HandCardList.Count; ++i)
            {
                var handCard = new AIEnvironmentCardDataQuery(_data.HandCardList[i], _field);
                HandCardListQuery.Add(handCard);
            }

            ClassAndInplayCardsQuery = new List<IAICard>();

            for (int i = 0; i < _data.ClassAndInplayCardList.Count; ++i)
            {
                var inplayCard = new AIEnvironmentCardDataQuery(_data.ClassAndInplayCardList[i], _field);
                ClassAndInplayCardsQuery.Add(inplayCard);

                if (inplayCard.BaseCard is ClassBattleCardBase)
                {
                    Leader = inplayCard;
                }
            }
        }

        public int GetInplayAttackSumToLeader()
        {
            // On the player's own turn, only cards that can attack now count. Otherwise every unit
            // counts, except those that cannot attack the class. For example, take units with
            // attack 3 and 2 where the 2 is not Attackable. That gives 3 on the player's own turn
            // and 5 otherwise.
            if (_data.IsSelfTurn)
            {
                return InplayCardsQuery.Sum(card => card.IsUnit && card.Attackable && !card.IsCantAttackClass ? card.Attack : 0);
            }

            return InplayCardsQuery.Sum(card => card.IsUnit && !card.IsCantAttackClass ? card.Attack : 0);
        }

        public int GetInplayCountWithIDDesignation(int id, Func<IAICard, bool> filter)
        {
            var enumerable = InplayCardsQuery;
            if (filter != null)
            {
                enumerable = enumerable.Where(card => filter(card));
            }
            // A null filter counts every non-leader in-play card whose BaseId matches.
            return enumerable.Count(card => card.BaseId == id);
        }

        public int GetInplayCount(AIScriptTokenArgType arg, Func<IAICard, bool> filter)
        {
            var enumerablte = InplayCardsQuery;

            if (filter != null)
            {
                enumerablte = enumerablte.Where(card => filter(card));
            }

            switch (arg)
            {
                case AIScriptTokenArgType.LEGION:
                    return enumerablte.Count(card => card.Tribe == CardBasePrm.TribeType.LEGION);

                case AIScriptTokenArgType.LORD:
                    return enumerablte.Count(card => card.Tribe == CardBasePrm.TribeType.LORD);

                case AIScriptTokenArgType.WHITE_RITUAL:
                    return enumerablte.Count(card => card.Tribe == CardBasePrm.TribeType.WHITE_RITUAL);

                case AIScriptTokenArgType.ALL:
                    return enumerablte.Count();

                case AIScriptTokenArgType.UNIT:
                    return enumerablte.Count(card => card.IsUnit);

                case AIScriptTokenArgType.FIELD:
                    return enumerablte.Count(card => card.IsAmulet);

                case AIScriptTokenArgType.CHANT_FIELD:
                    return enumerablte.Count(card => card.IsCountdownAmulet);

                case AIScriptTokenArgType.SNEAK:
                    return enumerablte.Count(card => card.IsSneak);

                case AIScriptTokenArgType.FIRST_TURN:
                    return enumerablte.Count(card => card.IsFirstTurn && card.IsUnit);

                case AIScriptTokenArgType.EVOLVED:
                    return enumerablte.Count(card => card.IsUnit && card.IsEvolution);

                // Neutral followers are those whose clan is ClanType.ALL.
                case AIScriptTokenArgType.NEUTRAL_FOLLOWER:
                    return enumerablte.Count(card => card.IsUnit && card.Clan == CardBasePrm.ClanType.ALL);

                case AIScriptTokenArgType.ROYAL_FOLLOWER:
                    return enumerablte.Count(card => card.IsUnit && card.Clan == CardBasePrm.ClanType.ROYAL);

                case AIScriptTokenArgType.DRAGON_FOLLOWER:
                    return enumerablte.Count(card => card.IsUnit && card.Clan == CardBasePrm.ClanType.DRAGON);

                // Any argument type not listed counts every filtered card, the same as ALL.
                default:
                    return enumerablte.Count();
            }
        }
    }
}
