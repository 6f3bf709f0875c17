/*
 * Builds a 40-card deck for one clan from the player's owned cards, topping up the deck list
 * passed in. Create pools every owned copy whose clan is NONE or the chosen clan, skipping
 * maintenance cards, and removes one pool copy for each card already in the deck. It then fills in
 * three passes: legend cards first, then cost buckets, then any leftovers. Each pass respects the
 * three-per-base-card cap and returns as soon as 40 cards are reached. The caller's list is
 * mutated in place, and a separate list sorted by card id is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    public class AutoDeckCreator
    {
        /// <summary>
        /// Deck size at which every filling pass returns early.
        /// </summary>
        private const int DECK_CARD_NUM_MAX = 40;
        /// <summary>
        /// Cap on cards that share a BaseCardId, so different cards with the same base count
        /// together.
        /// </summary>
        private const int SAME_KIND_NUM_MAX = 3;
        private const int LEGEND_CARD_RARITY = 4;
        private const int NUM_OF_LEGEND_CARD = 5;
        private const int MIN_COST = 2;
        /// <summary>
        /// Cost bucket targets for cost 2 or less, 3, 4, 5, 6 and 7 or more. They sum to 40,
        /// matching DECK_CARD_NUM_MAX.
        /// </summary>
        private static readonly ReadOnlyCollection<int> NUM_OF_EACH_COST = Array.AsReadOnly(new int[]{12, 8, 6, 5, 5, 4} );

        /// <summary>
        /// ランダムにデッキを作る
        /// </summary>
        public static List<int> Create(CardBasePrm.ClanType clan, List<int> deck)
        {
            // Copied so the shared read-only table is not altered when quotas are decremented and
            // carried over.
            int[] numOfEachCost = NUM_OF_EACH_COST.ToArray();

            // A null deck starts empty. A non-null list is filled in place, so the caller sees the
            // added cards.
            if (deck == null)
            {
                deck = new List<int>();
            }

            // 現在所持しているカードが対象
            Dictionary<int , int> dictionary =
                GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData() // 所持カードリストを取得する
                    .Select(pair => new { pair, cardId = pair.Key }) // カードID
                    .Select(a => new { a, cardClan = GetClan(a.cardId) }) // クラン（対象カードが指定クランで生成するカードと一致しているかを判定するため）
                    .Where(a => (a.cardClan == CardBasePrm.ClanType.CLAN_TYPE_NONE || a.cardClan == clan) && !GameMgr.GetIns().GetDataMgrIns().IsMaintenanceCard(a.a.cardId)) // 作成対象のクランと同じものかクラン：NONEのもの、メンテナンスカードを除く
                    .Select(a => new {pair = a.a.pair})
                    .ToDictionary(entry => entry.pair.Key, entry => entry.pair.Value); // カードIDをKey、所持数をValueとしてDictionary化する

            // 全カードリストを作成
            List<int> cardIdList = new List<int>();
            // Expands each owned card into one entry per copy, so owning 2 copies puts the id into
            // the pool twice.
            foreach (var entry in dictionary)
            {
                int cardId = entry.Key;
                int num = entry.Value;
                for (int i = 0; i < num; i++)
                {
                    cardIdList.Add(cardId);
                }
            }

            // 既に登録しているカードを候補から除く
            for (int i = 0; i < deck.Count; i++)
            {
                // List.Remove takes out a single occurrence. A deck holding one copy of a card
                // leaves the other owned copies available.
                cardIdList.Remove(deck[i]);
            }

            // レジェンド確定カードはなるべく入れる
            List<int> highRarityCardList = cardIdList
                .Where(cardId => IsLegendCard(cardId)) // レジェンドをフィルタ
                .OrderBy(cardId => Guid.NewGuid()) // シャッフル
                .ToList();

            // Cards already in the deck count toward the five-legend target, so a deck that
            // already holds 5 legends skips this pass.
            int deckLegendCardCount = deck.Count(cardId => IsLegendCard(cardId));
            for (int i = 0; i < highRarityCardList.Count; i++)
            {
                if (deckLegendCardCount >= NUM_OF_LEGEND_CARD)
                {
                    break;
                }

                int cardId = highRarityCardList[i];

                if (IsMaxSameKindCardNum(deck, cardId))
                {
                    // これ以上入らないので次のカードを追加する
                    continue;
                }

                deck.Add(cardId);

                if (IsDeckCompleted(deck))
                {
                    // 40枚のデッキ完成
                    return GetSortedDeck(deck);
                }

                // The count goes up only after the completion check, since a completed deck has
                // already returned.
                deckLegendCardCount++;

                cardIdList.Remove(cardId);
            }

            // コストごとにカードを入れていく
            // コスト２以下のカードの合計は12枚、３:8枚、４:6枚、５:5枚、６:5枚、７以上が4枚ほしい

            // デッキに入れたコストは減数
            for (int i = 0; i < deck.Count; i++)
            {
                int cardId = deck[i];
                // Maps cost to a bucket index. Cost 1 clamps to 0, cost 4 gives 2, and cost 9
                // clamps to 5.
                int index = Mathf.Clamp(GetCost(cardId) - MIN_COST, 0, (numOfEachCost.Length - 1));
                // Floors at zero, so extra cards in one cost band do not lower the quotas of other
                // bands.
                numOfEachCost[index] = Mathf.Max(0, numOfEachCost[index] - 1);
            }

            // コストに合ったカードが足りない場合は、不足分を次のコストに繰り越す

            Func<int, int, bool> filter = null;
            for (int i = 0; i < numOfEachCost.Length; i++)
            {
                // Moves any unmet quota into the next bucket. For example, if only 9
                // cost-2-or-less cards fit, 3 remain and the cost-3 target becomes 8 + 3 = 11. Any
                // shortfall left in the last bucket falls through to the final pass.
                if (i > 0 && numOfEachCost[i - 1] > 0)
                {
                    numOfEachCost[i] += numOfEachCost[i - 1];
                    numOfEachCost[i - 1] = 0;
                }

                // The first bucket takes every cost up to 2 and the last takes 7 and above, so
                // every cost belongs to exactly one bucket.
                if (i == 0)
                {
                    filter = (cost, tag) => cost <= tag;
                }
                else if (i == numOfEachCost.Length - 1)
                {
                    filter = (cost, tag) => cost >= tag;
                }
                else
                {
                    filter = (cost, tag) => cost == tag;
                }

                // ToList evaluates at once, while filter and i still hold this iteration's values.
                // Candidates are ordered by clan value descending, then shuffled within each clan.
                List<int> sameCostSortedList = cardIdList
                    .Where(cardId => filter(GetCost(cardId), i + MIN_COST)) // コストをフィルタ（コスト2以下はそのまま、7以上もそのまま、それ以外は必要枚数にあったコストのみを入れる）
                    .OrderByDescending(cardId => GetClan(cardId)) // 指定クランのカードを優先
                    .ThenBy(cardId => Guid.NewGuid()) // シャッフル
                    .ToList();

                // The loop stops when the quota reaches zero or the candidates run out. Capped
                // cards are skipped without using up quota.
                for (int j = 0; j < sameCostSortedList.Count; j++)
                {
                    if (numOfEachCost[i] <= 0)
                    {
                        // コスト制限を満たした
                        break;
                    }

                    int cardId = sameCostSortedList[j];

                    if (IsMaxSameKindCardNum(deck, cardId))
                    {
                        // これ以上入らないので次のカードを追加する
                        continue;
                    }

                    deck.Add(cardId);

                    if (IsDeckCompleted(deck))
                    {
                        // 40枚のデッキ完成
                        return GetSortedDeck(deck);
                    }

                    numOfEachCost[i]--;
                    cardIdList.Remove(cardId);
                }
            }

            // デッキコストは完成したが、まだ40枚に達していないデッキが対象
            // すでにデッキにおいているクランと同じカードか
            // クラン指定なしのカードを入れる

            cardIdList = cardIdList
                .OrderByDescending(cardId => GetClan(cardId)) // 指定クランと同じカードでデッキを完成させる
                .ThenBy(cardId => Guid.NewGuid()) // シャッフル
                .ToList();

            // Final pass with no cost limits. Each remaining pool entry is tried once, and only
            // the same-kind cap is checked. If the pool runs dry, the deck is returned with fewer
            // than 40 cards.
            for (int i = 0; i < cardIdList.Count; i++)
            {
                int cardId = cardIdList[i];

                if (IsMaxSameKindCardNum(deck, cardId))
                {
                    // 元カード名×3枚以上入らないので次のカードを追加する
                    continue;
                }

                deck.Add(cardId);

                if (IsDeckCompleted(deck))
                {
                    // 40枚のデッキ完成
                    return GetSortedDeck(deck);
                }
            }

            // （この関数では）完成しなかった場合
            return GetSortedDeck(deck);
        }


        private static int GetCost(int cardId)
        {
            return CardMaster.GetInstance().GetCardParameterFromId(cardId).Cost;
        }

        private static CardBasePrm.ClanType GetClan(int cardId)
        {
            return CardMaster.GetInstance().GetCardParameterFromId(cardId).Clan;
        }

        private static int GetRarity(int cardId)
        {
            return CardMaster.GetInstance().GetCardParameterFromId(cardId).Rarity;
        }

        /// <summary>
        /// Any rarity of 4 or higher counts as legend.
        /// </summary>
        private static bool IsLegendCard(int cardId)
        {
            return GetRarity(cardId) >= LEGEND_CARD_RARITY;
        }

        private static int GetBaseID(int cardId)
        {
            return CardMaster.GetInstance().GetCardParameterFromId(cardId).BaseCardId;
        }

        private static bool IsMaxSameKindCardNum(List<int> deck, int cardId)
        {
            int baseCardId = GetBaseID(cardId);
            // Counts deck cards with the same base id, so a third copy makes this true and blocks
            // a fourth.
            return deck.Count(entry => GetBaseID(entry) == baseCardId) >= SAME_KIND_NUM_MAX;
        }

        private static bool IsDeckCompleted(List<int> deck)
        {
            return deck.Count >= DECK_CARD_NUM_MAX;
        }

        /// <summary>
        /// Returns a new ascending-id list and leaves the order of the caller's deck unchanged.
        /// </summary>
        private static List<int> GetSortedDeck(List<int> deck)
        {
            return deck.OrderBy(cardId => cardId).ToList();
        }
    }
}
