/*
 * Builds the AI's view of a battle from two players: one snapshot for the AI's own side and one
 * for its opponent. Each snapshot holds card snapshots for its hand and for its class-and-in-play
 * list. Construction runs in two steps because each player snapshot must exist before the other's
 * card lists can be filled, and every card snapshot links to both sides. UpdateEnvironment repeats
 * that build from fresh player state and leaves the earlier snapshots with anyone still holding
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wizard.Battle.Params;
using Wizard.Battle;


namespace Wizard
{
	/*クラスにする理由は、現在の場から取りうる状態の候補を作るとき、状態を直接変更するのではなく、一時的に変更して確認するため。
	  ただ対象がプレイヤー、かつ単一操作を司るクラスであればメソッドのみで事足りるが、そもそも多人数であることと、
	  一連の操作にわたり、状態を蓄えておくこと、の2つの理由により、単独のクラスになっている。
	*/

	//プレイヤー用の各種データを作成するクラス
	public class AIEnvironmentData : IAIEnvironmentData
	{
		/// <summary>
		/// Pair of the player objects given to the constructor; UpdateEnvironment does not replace
		/// it.
		/// </summary>
		private BattlePlayerPair _pair;
        private IAIEnvironmentPlayerData _self;
        private IAIEnvironmentPlayerData _opponent;
        public AIEnvironmentData(BattlePlayerBase ally, BattlePlayerBase opponent)
        {
            _pair = new BattlePlayerPair(ally, opponent);
            _self = new AIEnvironmentPlayerData(ally, true);
            _opponent = new AIEnvironmentPlayerData(opponent, false);
            // Both player snapshots are created before either list is filled, because each side's
            // cards refer to the other side as their opponent.
            _self.InitializeCardLists(ally, _opponent);
            _opponent.InitializeCardLists(opponent, _self);
        }

        public BattlePlayerPair Pair
        {
            get
            {
                return _pair;
            }
        }
        public IAIEnvironmentPlayerData Self
        {
            get
            {
                return _self;
            }
        }
        public IAIEnvironmentPlayerData Opponent
        {
            get
            {
                return _opponent;
            }
        }
        /// <summary>
        /// Rebuilds both snapshots from scratch. References returned earlier by Self or Opponent
        /// still point to the old, unchanged objects.
        /// </summary>
        public void UpdateEnvironment(BattlePlayerBase ally, BattlePlayerBase opponent)
        {
            _self = new AIEnvironmentPlayerData(ally, true);
            _opponent = new AIEnvironmentPlayerData(opponent, false);
            _self.InitializeCardLists(ally, _opponent);
            _opponent.InitializeCardLists(opponent, _self);
        }
    }

    public class AIEnvironmentPlayerData : IAIEnvironmentPlayerData
    {
        /// <summary>
        /// Copies only scalar state plus the deck and cemetery list sizes. The card lists and Class
        /// stay null until InitializeCardLists runs.
        /// </summary>
        public AIEnvironmentPlayerData(BattlePlayerBase playerBase, bool isAlly)
        {
            PlayerBase = playerBase;
            IsPlayer = playerBase.IsPlayer;
            IsAlly = isAlly;
            NowTurnEvol = playerBase.NowTurnEvol;
            IsEvolve = playerBase.IsEvolve;
            IsSelfTurn = playerBase.IsSelfTurn;
            Pp = playerBase.Pp;
            PpTotal = playerBase.PpTotal;
            EvolCount = playerBase.EvolCount;
            EvolveWaitTurnCount = playerBase.EvolveWaitTurnCount;
            AddDamage = playerBase.AddDamage;
            DeckCardListCount = playerBase.DeckCardList.Count;
            CemeteryListCount = playerBase.CemeteryList.Count;
        }
        public BattlePlayerBase PlayerBase { get; private set; }
        public bool IsPlayer { get; private set; }
        public bool IsAlly { get; private set; }
        public bool NowTurnEvol { get; private set; }
        public bool IsEvolve { get; private set; }
        public bool IsSelfTurn { get; private set; }

        public int Pp { get; private set; }
        public int PpTotal { get; private set; }
        public int EvolCount { get; private set; }
        public int EvolveWaitTurnCount { get; private set; }
        public int AddDamage { get; private set; }
        public IList<IAIEnvironmentCardData> HandCardList { get; private set; }
        public IList<IAIEnvironmentCardData> ClassAndInplayCardList { get; private set; }
        public int DeckCardListCount { get; private set; }
        public int CemeteryListCount { get; private set; }
        public IAIEnvironmentCardData Class { get; private set; }
        public IAIEnvironmentPlayerData OpponentPlayerData { get; private set; }

        /// <summary>
        /// Called after construction, by AIEnvironmentData with the same player object. It stores
        /// the opponent link and replaces both card lists with new card snapshots.
        /// </summary>
        public void InitializeCardLists(BattlePlayerBase playerBase, IAIEnvironmentPlayerData opponent)
        {
            OpponentPlayerData = opponent;
            InitializeHandCardList(playerBase.HandCardList, opponent);
            InitializeClassAndInplayCardList(playerBase.ClassAndInPlayCardList, opponent);
        }
        private void InitializeHandCardList(List<BattleCardBase> handCardList, IAIEnvironmentPlayerData opponent)
        {
            // Each call makes a fresh list, so calling again drops the previous snapshots instead
            // of appending to them.
            HandCardList = new List<IAIEnvironmentCardData>();
            for (int i = 0; i < handCardList.Count; ++i)
            {
                var card = handCardList[i];
                var newCard = new AIEnvironmentCardData(card, this, opponent);
                HandCardList.Add(newCard);
            }
        }
        private void InitializeClassAndInplayCardList(List<BattleCardBase> classAndInplayCardList, IAIEnvironmentPlayerData opponent)
        {
            ClassAndInplayCardList = new List<IAIEnvironmentCardData>();
            for (int i = 0; i < classAndInplayCardList.Count; ++i)
            {
                var card = classAndInplayCardList[i];
                var newCard = new AIEnvironmentCardData(card, this, opponent);
                ClassAndInplayCardList.Add(newCard);
                // Class ends up as the last class card in the list. With no class card it keeps
                // its earlier value, which is null on the first call.
                if (card.IsClass)
                {
                    Class = newCard;
                }
            }
        }
    }
}
