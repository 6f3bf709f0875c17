/*
 * Enemy-side attack selection that does nothing on pair registration or idling. After an attack it
 * only drops a translatable card back to the ground.
 */
using Wizard.Battle.EnumType;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyAttackSelectControl : AttackSelectControl
{
	public override void RegisterAttackPair(AttackPair attackPair)
	{
	}

	public override VfxBase RemoveAttackPairVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
	{
		return NullVfx.GetInstance();
	}

	public override VfxBase ResetCardAfterAttack(BattleCardView cardToReset)
	{
		// Cards that cannot be translated get NullVfx, so the caller still receives a VfxBase to
		// register.
		if (IsCardTranslatable(cardToReset)) {
			return new FallToGroundVfx(cardToReset.CardWrapObject);
		}

		return NullVfx.GetInstance();
	}

	public override void StartCardIdling(BattleCardView battleCardView)
	{
	}

}
