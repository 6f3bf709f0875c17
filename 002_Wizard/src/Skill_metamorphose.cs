/*
 * Replaces each target that is in play or in hand with a new card of the card_id option, which the
 * target's own side makes and hooks to the battle manager's card events. The new card takes the
 * old card's index, and the pair is kept for the battle log. Targets elsewhere are skipped, and an
 * id of 0 does nothing. The skill effect plays first, then the banish, play and metamorphose
 * effects in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Turns each target into the card of the "card_id" option: the old card leaves the battle and
/// the new one takes its place (in play, or in the hand).
/// </summary>
public class Skill_metamorphose : SkillBase
{
	/// <summary>
	/// A card and what it became.
	/// </summary>
	public class MetamorphoseCardPair
	{
		public BattleCardBase oldCard;
		public BattleCardBase newCard;

		public MetamorphoseCardPair(BattleCardBase oldCard, BattleCardBase newCard)
		{
			this.oldCard = oldCard;
			this.newCard = newCard;
		}
	}

	public Skill_metamorphose(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		int cardId = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.card_id, 0);
		var pairs = new List<MetamorphoseCardPair>();
		var vfx = ParallelVfxPlayer.Create();
		if (cardId == 0)
		{
			return NullVfx.GetInstance();
		}
		// The loop walks a copy of the target list.
		foreach (var oldCard in parameter.targetCards.ToList())
		{
			var side = oldCard.SelfBattlePlayer;
			var newCard = side.CreateNextIndexCard(cardId);
			side._battleMgr.SetupCardEvent(newCard);
			if (oldCard.IsOnField)
			{
				// The index is read before Banish, so the new card can be put back into that slot.
				int index = side.InPlayCards.IndexOf(oldCard);
				vfx.Register(side.Banish(oldCard, parameter.skillProcessor));
				vfx.Register(side.PutIntoPlay(newCard, parameter.skillProcessor, false, null));
				// The new card is moved only if PutIntoPlay left it on the field and the old index
				// still fits the shortened list.
				if (newCard.IsOnField && index >= 0 && index < side.InPlayCards.Count)
				{
					side.InPlayCards.Remove(newCard);
					side.InPlayCards.Insert(index, newCard);
				}
			}
			else if (oldCard.IsInHand)
			{
				int index = side.HandCardList.IndexOf(oldCard);
				vfx.Register(side.Banish(oldCard, parameter.skillProcessor));
				side.AddHandCard(newCard);
				side.HandCardList.Remove(newCard);
				side.HandCardList.Insert(index, newCard);
			}
			else
			{
				continue;
			}
			vfx.Register(oldCard.RaiseMetamorphose(parameter.skillProcessor));
			side.LogBattle(": " + oldCard + " becomes " + newCard);
			pairs.Add(new MetamorphoseCardPair(oldCard, newCard));
		}
		// The log is written only outside virtual battles and only when the side has a view.
		if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && !SkillPrm.selfBattlePlayer.IsNullView)
		{
			BattleLogManager.GetInstance().AddLogSkillMetamorphose(pairs, this);
		}
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), vfx);
	}
}
