using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The player's attack choice as shown on the board: the attacker and the focused target lift
/// off the field while the arrow is drawn, and a decided attack keeps them lifted until its
/// sequence puts them down.
/// </summary>
public class AttackSelectControl
{
	/// <summary>Local z of a lifted card's wrap object.</summary>
	public const float LIFT_POS_Z = -100f;
	/// <summary>Seconds a card takes to lift or to come down.</summary>
	public const float LIFT_TIME = 0.1f;

	/// <summary>An attacker and the target it was sent against.</summary>
	public class AttackPair
	{
		public readonly BattleCardView attackInitiator;
		public readonly BattleCardView attackTarget;
		/// <summary>Set once the target has been lifted (or needs no lift).</summary>
		public bool isAttackTargetReady;

		public AttackPair(BattleCardView attackInitiator, BattleCardView attackTarget)
		{
			this.attackInitiator = attackInitiator;
			this.attackTarget = attackTarget;
			isAttackTargetReady = false;
		}
	}

	private readonly List<AttackPair> _attackPairList = new List<AttackPair>();
	private BattleCardView _attackInitiator;
	private BattleCardView _attackTarget;

	/// <summary>
	/// Whether the attacker may attack the target under the rules of the board: the target can be
	/// attacked, a guard in the way must be attacked first, and the leader only by a card that may
	/// reach it this turn.
	/// </summary>
	public static bool CanCardAttackTarget(BattleCardBase attacker, BattleCardBase target, BattlePlayerBase targetPlayer)
	{
		if (attacker == null || target == null || targetPlayer == null)
		{
			return false;
		}
		if (!attacker.IsOnField || !attacker.Attackable || !attacker.AreCanAttackConditionsFulfilled)
		{
			return false;
		}
		if (!target.IsOnField || !target.AreCanBeAttackedConditionsFulfilled || target.IsField)
		{
			return false;
		}
		if (target.CantBeFocusedAttack(attacker) || AttackTargetSelectTouchProcessor.CheckAttackToUnitNotHasGuardError(attacker, target))
		{
			return false;
		}

		var hasGuard = !attacker.IsIgnoreGuard && targetPlayer.InPlayCards.Any(c => c.IsGuard && !c.CantBeFocusedAttack(attacker));
		if (hasGuard)
		{
			return !target.IsClass && target.IsGuard;
		}

		if (target.IsClass)
		{
			if (attacker.IsCantAttackClass)
			{
				return false;
			}
			if (attacker.IsFirstTurn && !attacker.IsQuick)
			{
				return false;
			}
			var hasAttackableUnit = targetPlayer.InPlayCards.Any(c => c.IsUnit && !c.CantBeFocusedAttack(attacker) && !AttackTargetSelectTouchProcessor.CheckAttackToUnitNotHasGuardError(attacker, c));
			if (hasAttackableUnit && attacker.IsForceAttackUnit)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>A leader or a hidden card stays where it is; the other cards lift.</summary>
	public bool IsCardTranslatable(BattleCardView cardView)
	{
		return cardView != null && !cardView.IsNullView && cardView.CardWrapObject != null && !cardView.CardInfo.IsClass;
	}

	/// <summary>The player picked up the attacker.</summary>
	public void RegisterAttackInitiator(BattleCardBase attackCard, BattleEnemy battleEnemy)
	{
		var view = attackCard.BattleCardView;
		if (_attackInitiator != null && _attackInitiator != view)
		{
			DropIfIdle(_attackInitiator);
		}
		_attackInitiator = view;
		view.isBeingSelectedInAttack = true;
		Lift(view);
	}

	/// <summary>The arrow points at this target now; null when it points at none.</summary>
	public void RegisterAttackTarget(BattleCardView targetView)
	{
		if (_attackTarget == targetView)
		{
			return;
		}
		if (_attackTarget != null)
		{
			_attackTarget.isBeingSelectedInAttack = false;
			DropIfIdle(_attackTarget);
		}
		_attackTarget = targetView;
		if (targetView != null)
		{
			targetView.isBeingSelectedInAttack = true;
			Lift(targetView);
		}
	}

	/// <summary>
	/// Ends the choice. When the attack was decided the two cards stay lifted as a pair until
	/// its sequence runs; otherwise they come down.
	/// </summary>
	public void CancelAttackSelect(bool isAttackDecided, BattleEnemy battleEnemy)
	{
		var initiator = _attackInitiator;
		var target = _attackTarget;
		_attackInitiator = null;
		_attackTarget = null;

		if (initiator != null)
		{
			initiator.isBeingSelectedInAttack = false;
		}
		if (target != null)
		{
			target.isBeingSelectedInAttack = false;
		}

		if (isAttackDecided && initiator != null && target != null)
		{
			var pair = new AttackPair(initiator, target);
			pair.isAttackTargetReady = true;
			RegisterAttackPair(pair);
			return;
		}

		if (initiator != null)
		{
			DropIfIdle(initiator);
		}
		if (target != null)
		{
			DropIfIdle(target);
		}
	}

	/// <summary>Keeps a decided attack until its sequence starts.</summary>
	public virtual void RegisterAttackPair(AttackPair attackPair)
	{
		_attackPairList.Add(attackPair);
		attackPair.attackInitiator.attackPairsCardIsInvolvedIn.Enqueue(attackPair);
		attackPair.attackTarget.attackPairsCardIsInvolvedIn.Enqueue(attackPair);
	}

	/// <summary>When played, forgets the oldest decided attack between the two cards.</summary>
	public virtual VfxBase RemoveAttackPairVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
	{
		return InstantVfx.Create(() =>
		{
			var pair = _attackPairList.FirstOrDefault(p => p.attackInitiator == attackInitiator && p.attackTarget == attackTarget);
			if (pair == null)
			{
				return;
			}
			_attackPairList.Remove(pair);
			RemoveFromQueue(attackInitiator, pair);
			RemoveFromQueue(attackTarget, pair);
		});
	}

	/// <summary>
	/// After an attack the card comes back down, unless it is in another decided attack or still
	/// being chosen.
	/// </summary>
	public virtual VfxBase ResetCardAfterAttack(BattleCardView cardToReset)
	{
		if (!IsCardTranslatable(cardToReset) || cardToReset.IsCardInvolvedInAttack || cardToReset.isBeingSelectedInAttack)
		{
			return NullVfx.GetInstance();
		}
		return new FallToGroundVfx(cardToReset.CardWrapObject);
	}

	/// <summary>A card waiting for its decided attack stays lifted.</summary>
	public virtual void StartCardIdling(BattleCardView battleCardView)
	{
		if (IsCardTranslatable(battleCardView))
		{
			Lift(battleCardView);
		}
	}

	/// <summary>
	/// Called every frame of the choice: a card that has left the board drops out of it.
	/// </summary>
	public void Update()
	{
		if (_attackTarget != null && (_attackTarget.GameObject == null || !_attackTarget.GameObject.activeInHierarchy))
		{
			_attackTarget.isBeingSelectedInAttack = false;
			_attackTarget = null;
		}
		if (_attackInitiator != null && (_attackInitiator.GameObject == null || !_attackInitiator.GameObject.activeInHierarchy))
		{
			_attackInitiator.isBeingSelectedInAttack = false;
			_attackInitiator = null;
		}
	}

	private void Lift(BattleCardView cardView)
	{
		if (!IsCardTranslatable(cardView) || BattleMgrBase.GetIns().IsRecovery)
		{
			return;
		}
		iTween.MoveTo(cardView.CardWrapObject, iTween.Hash("z", LIFT_POS_Z, "time", LIFT_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	private void DropIfIdle(BattleCardView cardView)
	{
		if (!IsCardTranslatable(cardView) || cardView.IsCardInvolvedInAttack || BattleMgrBase.GetIns().IsRecovery)
		{
			return;
		}
		iTween.MoveTo(cardView.CardWrapObject, iTween.Hash("z", 0f, "time", LIFT_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
	}

	private static void RemoveFromQueue(BattleCardView cardView, AttackPair pair)
	{
		var queue = cardView.attackPairsCardIsInvolvedIn;
		var kept = queue.Where(p => p != pair).ToList();
		queue.Clear();
		foreach (var p in kept)
		{
			queue.Enqueue(p);
		}
	}
}
