/*
 * Makes a token card for the summoning side from each id GetTokenIds gives and hooks it to the
 * battle manager's card events. Start returns the skill effect followed by the base class's Summon
 * of all the tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Summons tokens: the "summon_token" option's ids (else the card's own token ids), repeated
/// "repeat_count" times.
/// </summary>
public class Skill_summon_token : SkillBaseSummon
{
	public Skill_summon_token(SkillParameter skillPrm, string option) : base(skillPrm, option)
	{
	}

	public IEnumerable<int> GetTokenIds()
	{
		var option = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token, null);
		// The option's ids replace the card's own token ids; the two lists are not combined.
		var ids = option != null ? SkillOptionValue.ParseOptionTokenID(option).ToList() : SkillPrm.TokenIds.ToList();
		// A missing repeat_count, or one below 1, counts as 1. Ids [10, 20] repeated 2 times give
		// 10, 20, 10, 20.
		int repeat = System.Math.Max(1, OptionValue.GetInt(SkillFilterCreator.ContentKeyword.repeat_count, 1));
		return Enumerable.Repeat(ids, repeat).SelectMany(i => i).ToList();
	}

	public override VfxBase Start(CallParameter parameter)
	{
		var side = SummonSide;
		var tokens = GetTokenIds().Select(id => side.CreateNextIndexCard(id)).ToList();
		foreach (var token in tokens)
		{
			side._battleMgr.SetupCardEvent(token);
		}
		return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), Summon(side, tokens, parameter, true));
	}
}
