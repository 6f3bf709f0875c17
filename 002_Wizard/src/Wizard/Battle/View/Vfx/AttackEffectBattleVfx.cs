/*
 * A timed step that shows an attack effect between attacker and target. Play resets the clock and
 * starts at once when there is no delay. Otherwise Update adds dt until the delay passes, then
 * StartEffect places, activates and tweens the effect. Once delay plus attack time has passed,
 * Finish stops the tween, destroys the effect object and ends the step. The target position is
 * read through a callback at start, so it follows a target that moved during the delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// An attack's effect flying from the attacker to its target: after the delay it appears at
	/// the start, moves by its move type over the attack time (straight or in an arc; effects that
	/// stay put play at the target), then goes away.
	/// </summary>
	public class AttackEffectBattleVfx : VfxBase
	{
		private readonly EffectBattle _effectBattle;
		private readonly BattleCardView _attackCardView;
		private readonly Vector3 _startPosition;
		private readonly Resource.IBattleResourceMgr _resourceMgr;
		private readonly Func<Vector3> _getTargetPosition;
		private readonly EffectMgr.MoveType _moveType;
		private readonly float _delay;
		private readonly float _attackTime;
		private readonly bool _isPlayer;
		private float _elapsed;
		/// <summary>
		/// Keeps StartEffect to a single run.
		/// </summary>
		private bool _isStarted;

		public AttackEffectBattleVfx(EffectBattle effectBattle, BattleCardView attackCardView, Vector3 startPosition,
			Resource.IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPosition, EffectMgr.MoveType moveType,
			float delay, float attackTime, bool isPlayer)
		{
			_effectBattle = effectBattle;
			_attackCardView = attackCardView;
			_startPosition = startPosition;
			_resourceMgr = resourceMgr;
			_getTargetPosition = getTargetPosition;
			_moveType = moveType;
			_delay = delay;
			_attackTime = attackTime;
			_isPlayer = isPlayer;
		}

		public override void Play()
		{
			base.Play();
			_elapsed = 0f;
			if (_delay <= 0f)
			{
				StartEffect();
			}
		}

		public override void Update(float dt, List<IEffectVfx> effectVfxList)
		{
			base.Update(dt, effectVfxList);
			// Nothing advances before Play; updates after the end are ignored.
			if (IsEnd || !IsPlayed)
			{
				return;
			}
			_elapsed += dt;
			if (!_isStarted)
			{
				if (_elapsed < _delay)
				{
					return;
				}
				StartEffect();
			}
			// Example: with delay 0.2 and attack time 0.5, the effect starts once elapsed reaches
			// 0.2 and ends at the first update where elapsed is 0.7 or more. Both can happen in
			// the same update after a long frame.
			if (_elapsed >= _delay + _attackTime)
			{
				Finish();
			}
		}

		private void StartEffect()
		{
			_isStarted = true;
			// Without an effect object the step only waits out its timing; a zero attack time ends
			// it right away.
			if (_effectBattle == null)
			{
				if (_attackTime <= 0f)
				{
					Finish();
				}
				return;
			}
			var effectObject = _effectBattle.gameObject;
			var target = _getTargetPosition();
			effectObject.SetActive(true);
			// Stay-at-target types appear at the target; the others appear at the attacker's start
			// position.
			effectObject.transform.position = IsStayAtTarget() ? target : _startPosition;
			if (_effectBattle.ECriAtomSource != null)
			{
				_effectBattle.ECriAtomSource.Play();
			}
			if (IsStayAtTarget() || _attackTime <= 0f)
			{
				// A zero attack time also snaps a moving effect to the target instead of leaving
				// it at the start.
				effectObject.transform.position = target;
			}
			else if (_moveType == EffectMgr.MoveType.PARABOLA)
			{
				// The curve's control point is the midpoint raised one unit for the player and
				// lowered one unit for the enemy. Example: a start of (0,0,0) and a target of
				// (4,0,0) give a control point of (2,1,0) for the player.
				var control = (_startPosition + target) * 0.5f + (_isPlayer ? Vector3.up : Vector3.down);
				iTween.MoveTo(effectObject, iTween.Hash("path", MotionUtils.GetBezierQuad(_startPosition, control, target), "time", _attackTime, "easetype", iTween.EaseType.linear));
			}
			else
			{
				iTween.MoveTo(effectObject, iTween.Hash("position", target, "time", _attackTime, "easetype", iTween.EaseType.linear));
			}
			// A zero attack time ends here, inside StartEffect, without waiting for the next
			// Update.
			if (_attackTime <= 0f)
			{
				Finish();
			}
		}

		/// <summary>Effects of these move types play where the target is.</summary>
		private bool IsStayAtTarget()
		{
			return _moveType == EffectMgr.MoveType.NONE || _moveType == EffectMgr.MoveType.NONE_REF || _moveType == EffectMgr.MoveType.DIRECT || _moveType == EffectMgr.MoveType.DIRECT_LOOK;
		}

		private void Finish()
		{
			if (_effectBattle != null)
			{
				iTween.Stop(_effectBattle.gameObject);
				UnityEngine.Object.Destroy(_effectBattle.gameObject);
			}
			IsEnd = true;
		}
	}
}
