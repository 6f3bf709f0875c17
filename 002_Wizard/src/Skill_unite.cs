using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Unites the targets: they are banished and the card of the "card_id" option comes into play for
/// the owner's side.
/// </summary>
public class Skill_unite : SkillBaseSummon
{
	/// <summary>
	/// The cards that went into the union and those it made.
	/// </summary>
	public class UniteCardPair
	{
		public List<BattleCardBase> _materialCards = new List<BattleCardBase>();
		public List<BattleCardBase> _uniteCards = new List<BattleCardBase>();
	}

	public Skill_unite(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public override VfxBase Start(CallParameter parameter)
	{
		int cardId = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.card_id, 0);
		var pair = new UniteCardPair();
		var vfx = SequentialVfxPlayer.Create();
		foreach (var card in parameter.targetCards.ToList())
		{
			pair._materialCards.Add(card);
			vfx.Register(card.SelfBattlePlayer.Banish(card, parameter.skillProcessor));
		}
		if (cardId != 0 && pair._materialCards.Count > 0)
		{
			var side = SkillPrm.selfBattlePlayer;
			var united = side.CreateNextIndexCard(cardId);
			side._battleMgr.SetupCardEvent(united);
			vfx.Register(Summon(side, new[] { united }, parameter, false));
			pair._uniteCards.Add(united);
		}
		if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle && !SkillPrm.selfBattlePlayer.IsNullView)
		{
			BattleLogManager.GetInstance().AddLogSkillUnite(pair, this);
		}
		return vfx;
	}
}
