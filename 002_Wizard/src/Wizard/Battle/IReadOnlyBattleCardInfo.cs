using Wizard;

namespace Wizard.Battle
{
	/// <summary>
	/// What skill filters, conditions and card views may read of a battle card.
	/// </summary>
	public interface IReadOnlyBattleCardInfo : IBattleCardUniqueID
	{
		int CardId { get; }
		CardMaster.CardParameter BaseParameter { get; }
		CardBasePrm.TribeType Tribe { get; }
		int Cost { get; }
		int Atk { get; }
		int Life { get; }
		int MaxLife { get; }
		int ChantCount { get; }
		int AttackableCount { get; }
		int MaxAttackableCount { get; }
		int SpellChargeCount { get; }
		bool HasSpellCharge { get; }
		bool HasSkillDestroyWhiteRitual { get; }
		bool HasSkillFixedUseCost { get; }
		int FixedUseCost { get; }
		bool CantBeFocusedSkill { get; }
		bool IsUnit { get; }
		bool IsClass { get; }
		bool IsField { get; }
		bool IsChantField { get; }
		bool IsSpell { get; }
		bool IsEvolution { get; }
		bool IsDead { get; }
		bool IsGuard { get; }
		bool IsSneak { get; }
		bool IsForceBerserk { get; }
		bool IsExecutedEarthRite { get; }
		bool IsExecutedFixedUseCost { get; }

		/// <summary>
		/// Same card of the same side: same index and owner.
		/// </summary>
		bool EquelsID(IReadOnlyBattleCardInfo card);
	}
}
