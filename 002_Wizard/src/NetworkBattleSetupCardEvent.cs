using System.Collections.Generic;

/// <summary>
/// The network side of a battle's cards: cards that count spell boosts are kept, and the cards a
/// received play or evolution picked are checked against this board before they are used.
/// </summary>
public class NetworkBattleSetupCardEvent
{
	protected readonly BattleMgrBase _battleMgr;
	protected readonly NetworkBattleData _networkBattleData;
	protected readonly List<BattleCardBase> _spellChargeCards;

	public NetworkBattleSetupCardEvent(BattleMgrBase manager, NetworkBattleData data, List<BattleCardBase> spellChargeCards)
	{
		_battleMgr = manager;
		_networkBattleData = data;
		_spellChargeCards = spellChargeCards;
	}

	/// <summary>A card joined the battle.</summary>
	public virtual void SetupCardSkillEvent(BattleCardBase card)
	{
		if (_spellChargeCards != null && card.HasSpellCharge && !_spellChargeCards.Contains(card))
		{
			_spellChargeCards.Add(card);
		}
	}

	/// <summary>The picked cards of a received play or evolution this board accepts.</summary>
	public List<BattleCardBase> ApproveTargets(BattleCardBase card, List<BattleCardBase> targets, bool isEvolve)
	{
		if (!IsCheckValidateCard() || !IsCheckSkillConditionCard(card))
		{
			return targets;
		}
		var executionInfo = new NetWorkExecutionInfoCreator(card, targets);
		foreach (SkillBase skill in OperateMgr.GetSelectTypeSkill(card, isEvolve))
		{
			if (IsSettingUnapprovedList(skill))
			{
				CheckApplySelectFilter(skill, executionInfo);
			}
		}
		if (IsSettingUnapprovedCard(card) && executionInfo.UnapprovedCards.Count > 0)
		{
			Wizard.LocalLog.AccumulateLastTraceLog("Unapproved targets of " + card.CardId + ": " + executionInfo.UnapprovedCards.Count);
		}
		return executionInfo.ApprovedCards;
	}

	/// <summary>A picked card must still be in the battle: on the field or a leader.</summary>
	protected virtual void CheckApplySelectFilter(SkillBase skill, NetWorkExecutionInfoCreator executionInfo)
	{
		executionInfo.Approve(target => target.IsOnField || target == target.SelfBattlePlayer.Class);
	}

	/// <summary>Whether a skill's picks are checked.</summary>
	protected virtual bool IsSettingUnapprovedList(SkillBase skill)
	{
		return true;
	}

	/// <summary>Whether received picks are checked at all.</summary>
	protected virtual bool IsCheckValidateCard()
	{
		return true;
	}

	/// <summary>Whether this card's picks are checked.</summary>
	protected virtual bool IsCheckSkillConditionCard(BattleCardBase card)
	{
		return true;
	}

	/// <summary>Whether picks this board does not accept are noted for the card.</summary>
	protected virtual bool IsSettingUnapprovedCard(BattleCardBase card)
	{
		return true;
	}
}
