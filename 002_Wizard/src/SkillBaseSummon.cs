using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts cards into play for the owner's side (tokens, or cards from the hand or deck); cards that
/// find no room are banished.
/// </summary>
public abstract class SkillBaseSummon : SkillBase
{
	/// <summary>
	/// The cards one summon brought into play and those that found no room, each with its summon
	/// effect.
	/// </summary>
	public class SummonedCardsList : IEnumerable<BattleCardBase>
	{
		public class CardEffectPair
		{
			public BattleCardBase card;
			public VfxBase summonEffect;

			public CardEffectPair(BattleCardBase card, VfxBase summonEffect)
			{
				this.card = card;
				this.summonEffect = summonEffect;
			}
		}

		private readonly List<CardEffectPair> _summoned = new List<CardEffectPair>();
		private readonly List<CardEffectPair> _overflow = new List<CardEffectPair>();

		public void AddSummoned(BattleCardBase card, VfxBase summonEffect)
		{
			_summoned.Add(new CardEffectPair(card, summonEffect));
		}

		public void AddOverflow(BattleCardBase card, VfxBase summonEffect)
		{
			_overflow.Add(new CardEffectPair(card, summonEffect));
		}

		public ReadOnlyCollection<CardEffectPair> summonedCardEffectPairList { get { return _summoned.AsReadOnly(); } }
		public ReadOnlyCollection<CardEffectPair> overflowCardEffectPairList { get { return _overflow.AsReadOnly(); } }
		public IEnumerable<BattleCardBase> summonedCards { get { return _summoned.Select(p => p.card); } }
		public IEnumerable<BattleCardBase> overflowCards { get { return _overflow.Select(p => p.card); } }

		public IEnumerator<BattleCardBase> GetEnumerator()
		{
			return _summoned.Concat(_overflow).Select(p => p.card).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	protected SkillBaseSummon(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	/// <summary>
	/// Puts the cards into play for the side, in order, and shows it.
	/// </summary>
	protected VfxBase Summon(BattlePlayerBase side, IEnumerable<BattleCardBase> cards, CallParameter parameter, bool isToken)
	{
		var list = new SummonedCardsList();
		var vfx = SequentialVfxPlayer.Create();
		foreach (var card in cards.ToList())
		{
			side.HandCardList.Remove(card);
			side.DeckCardList.Remove(card);
			vfx.Register(side.PutIntoPlay(card, parameter.skillProcessor, false, null));
			if (card.IsOnField)
			{
				list.AddSummoned(card, null);
				side.SkillSummonCards.Add(card);
				side.LogBattle(": " + card + " is summoned");
			}
			else
			{
				list.AddOverflow(card, null);
			}
		}
		if (!side._battleMgr.IsVirtualBattle && !side.IsNullView)
		{
			BattleLogManager.GetInstance().AddLogSkillSummon(list.summonedCards.ToList(), this);
			vfx.Register(new StartPickMultiCardVfx(list, SkillPrm.resourceMgr, side.IsPlayer, isToken));
		}
		return vfx;
	}

	/// <summary>
	/// The side the summoned cards join (the owner's, or the opponent's for character=op).
	/// </summary>
	protected BattlePlayerBase SummonSide
	{
		get { return ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer; }
	}
}
