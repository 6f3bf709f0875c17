using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// A card on the AI's virtual field: a copy of a battle card's attack, life, attacks left and
	/// keywords that the simulation changes freely (clashes, damage, buffs, destruction) without
	/// touching the battle. Its value is what the AI's evaluation gives it on the field it is on.
	/// </summary>
	public class AIVirtualCard : IAICard
	{
		public BattleCardBase originCard;

		public int attack;
		public int life;
		public int maxLife;
		/// <summary>Life when the simulation began.</summary>
		public int defLife;
		public int attackableCount;
		public int maxAttackableCount;
		public int chantCount;
		public int damageCutAmount;
		public int damageMaxClipping = int.MaxValue;
		public int engagePreBuff;
		public int engagePreDebuff;
		public int tempAtkBuff;
		public int tempLifeBuff;

		public float value;
		public float clashBonus;

		/// <summary>The card this one attacked last in the simulation.</summary>
		public BattleCardBase attackTarget;

		public bool isAmulet;
		public bool isChant;
		public bool isGuard;
		public bool isKiller;
		public bool isAttackByLife;
		public bool isBreakFirst;
		public bool isBreakLast;
		public bool isCantAttackClass;
		public bool isDelayAttack;
		public bool isDestroyAttackerAtTurnEnd;
		public bool isDestroyAtTurnEnd;
		public bool isDestroyWhenAttack;
		public bool isEngagePostRecover;
		public bool isFirstTimeAttack = true;
		public bool isSkillCantAtkUnitNotHasGuard;
		public bool isSneakCancel;
		public bool isUseEvo;

		private bool _isDestroyed;
		private bool _isAllShield;
		private bool _isSkillShield;
		private bool _isSneak;
		private bool _isDrain;
		private bool _isAlly;
		private AIParamQuery _query;
		private readonly List<AIPlayTag> _attachedTags = new List<AIPlayTag>();

		/// <summary>The card is destroyed; true when the leader attacks of the simulation are over.</summary>
		public event Action<bool> OnDestroy;
		public event Action OnAfterBattleSimulation;
		public event Func<float> OnAfterInplayCardEvaluation;
		public event Action OnBeforeEvaluateThreaten;
		/// <summary>Battle bonuses other cards give this one.</summary>
		public event Func<BattleCardBase, IList<int>, float> OnCalcBattleBonus;
		/// <summary>Battle bonus rates other cards give this one.</summary>
		public event Func<BattleCardBase, IList<int>, float> OnCalcBattleBonusRate;

		/// <summary>
		/// A virtual card of a battle card (evolved in the simulation with isEvolve).
		/// </summary>
		public AIVirtualCard(BattleCardBase card, bool isEvolve, AIVirtualField field, AIParamQuery query)
		{
			originCard = card;
			SelfField = field;
			_query = query ?? (field != null ? field.paramQuery : null);
			_isAlly = _query != null && _query.enemyAI != null && _query.enemyAI.ALLY != null
				? card.IsPlayer == _query.enemyAI.ALLY.IsPlayer : !card.IsPlayer;

			attack = card.Atk;
			life = card.Life;
			maxLife = card.MaxLife;
			defLife = card.Life;
			chantCount = card.ChantCount;
			isAmulet = !card.IsUnit && !card.IsClass;
			isChant = card.IsChantField;
			isGuard = card.IsGuard;
			isKiller = card.IsKiller;
			isAttackByLife = card.IsAttackByLife;
			isCantAttackClass = card.IsCantAttackClass;
			_isAllShield = card.IsAllShield;
			_isSkillShield = card.IsSkillShield;
			_isSneak = card.IsSneak;
			_isDrain = card.IsDrain;
			IsIndestructible = card.IsIndestructible;
			IsIndependent = card.IsIndependent;
			IsForceAttackUnit = card.IsForceAttackUnit;
			isSkillCantAtkUnitNotHasGuard = card.IsSkillCantAtkUnitNotHasGuard;
			damageCutAmount = card.SkillApplyInformation.DamageCutAmount;

			maxAttackableCount = card.MaxAttackableCount;
			bool canAttackNow = card.IsUnit && card.IsOnField && !card.IsCantAttack;
			bool isAsleep = card.IsSummonDrunkenness;
			if (isEvolve && card.IsUnit && !card.IsEvolution)
			{
				// An evolution raises attack and life by the evolved form's gain and lets a
				// follower that entered this turn attack followers.
				int atkGain = card.BaseParameter.EvoAtk - card.BaseParameter.Atk;
				int lifeGain = card.BaseParameter.EvoLife - card.BaseParameter.Life;
				attack += atkGain;
				life += lifeGain;
				maxLife += lifeGain;
				defLife = life;
				isUseEvo = true;
				isAsleep = false;
			}
			attackableCount = (canAttackNow && !isAsleep) ? card.AttackableCount : 0;

			if (_query != null)
			{
				_query.InitVirtualCardFromTags(this);
			}
		}

		/// <summary>
		/// A copy of a virtual card onto another field; the skill events of its tags are made anew
		/// for that field and the battle bonus events carried over.
		/// </summary>
		public AIVirtualCard(AIVirtualCard src, AIVirtualField field)
		{
			originCard = src.originCard;
			SelfField = field;
			_query = src._query ?? (field != null ? field.paramQuery : null);
			_isAlly = src._isAlly;
			attack = src.attack;
			life = src.life;
			maxLife = src.maxLife;
			defLife = src.defLife;
			attackableCount = src.attackableCount;
			maxAttackableCount = src.maxAttackableCount;
			chantCount = src.chantCount;
			damageCutAmount = src.damageCutAmount;
			damageMaxClipping = src.damageMaxClipping;
			engagePreBuff = src.engagePreBuff;
			engagePreDebuff = src.engagePreDebuff;
			tempAtkBuff = src.tempAtkBuff;
			tempLifeBuff = src.tempLifeBuff;
			value = src.value;
			clashBonus = src.clashBonus;
			attackTarget = src.attackTarget;
			isAmulet = src.isAmulet;
			isChant = src.isChant;
			isGuard = src.isGuard;
			isKiller = src.isKiller;
			isAttackByLife = src.isAttackByLife;
			isBreakFirst = src.isBreakFirst;
			isBreakLast = src.isBreakLast;
			isCantAttackClass = src.isCantAttackClass;
			isDelayAttack = src.isDelayAttack;
			isDestroyAttackerAtTurnEnd = src.isDestroyAttackerAtTurnEnd;
			isDestroyAtTurnEnd = src.isDestroyAtTurnEnd;
			isDestroyWhenAttack = src.isDestroyWhenAttack;
			isEngagePostRecover = src.isEngagePostRecover;
			isFirstTimeAttack = src.isFirstTimeAttack;
			isSkillCantAtkUnitNotHasGuard = src.isSkillCantAtkUnitNotHasGuard;
			isSneakCancel = src.isSneakCancel;
			isUseEvo = src.isUseEvo;
			_isDestroyed = src._isDestroyed;
			_isAllShield = src._isAllShield;
			_isSkillShield = src._isSkillShield;
			_isSneak = src._isSneak;
			_isDrain = src._isDrain;
			IsIndestructible = src.IsIndestructible;
			IsIndependent = src.IsIndependent;
			IsForceAttackUnit = src.IsForceAttackUnit;
			_attachedTags.AddRange(src._attachedTags);
			OnCalcBattleBonus = src.OnCalcBattleBonus;
			OnCalcBattleBonusRate = src.OnCalcBattleBonusRate;
			if (_query != null && field != null)
			{
				_query.RegisterVirtualSkills(this);
			}
		}

		public AIVirtualField SelfField { get; private set; }

		public IAIField Field
		{
			get
			{
				if (SelfField != null)
				{
					return SelfField;
				}
				return _query != null && _query.enemyAI != null ? _query.enemyAI.EnvironmentQuery : null;
			}
		}

		public BattleCardBase BaseCard { get { return originCard; } }
		public int BaseId { get { return originCard.BaseParameter.BaseCardId; } }
		public int CardIndex { get { return originCard.Index; } }
		public bool IsAlly { get { return _isAlly; } }
		public bool IsUnit { get { return originCard.IsUnit; } }
		public bool IsSpell { get { return originCard.IsSpell; } }
		public bool IsClass { get { return originCard.IsClass; } }
		public bool IsAmulet { get { return isAmulet && !isChant; } }
		public bool IsCountdownAmulet { get { return isAmulet && isChant; } }
		public int Attack { get { return attack; } }
		public int Life { get { return life; } }
		public int EvolutionAttack { get { return originCard.BaseParameter.EvoAtk; } }
		public int EvolutionLife { get { return originCard.BaseParameter.EvoLife; } }
		public int ChantCount { get { return chantCount; } }
		public int SpellChargeCount { get { return originCard.SpellChargeCount; } }
		public CardBasePrm.TribeType Tribe { get { return originCard.Tribe; } }
		public CardBasePrm.ClanType Clan { get { return originCard.Clan; } }
		public bool IsSneak { get { return _isSneak && !isSneakCancel; } }
		public bool IsKiller { get { return isKiller; } }
		public bool IsDestroyWhenAttack { get { return isDestroyWhenAttack; } }
		public bool IsGuard { get { return isGuard && !IsDead; } }
		public bool IsCantAttackClass { get { return isCantAttackClass; } }
		public bool IsToEvolving { get { return isUseEvo && !originCard.IsEvolution; } }
		public bool IsEvolution { get { return isUseEvo || originCard.IsEvolution; } }
		public bool IsFirstTurn { get { return originCard.IsFirstTurn; } }
		public bool IsSkillLosed { get { return originCard.IsSkillLosed; } }
		public bool IsOnField { get { return !IsDead && (originCard.IsOnField || SelfField != null); } }
		public bool IsAllShield { get { return _isAllShield; } }
		public bool IsIndestructible { get; set; }
		public bool IsIndependent { get; set; }
		public bool IsForceAttackUnit { get; set; }
		public List<AIPlayTag> AttachedTags { get { return _attachedTags; } }

		public bool IsDead
		{
			get { return _isDestroyed || ((IsUnit || IsClass) && life <= 0); }
		}

		public bool Attackable
		{
			get { return IsUnit && !IsDead && attackableCount > 0; }
		}

		public bool IsEqual(BattleCardBase card)
		{
			return card != null && originCard.Index == card.Index && originCard.IsPlayer == card.IsPlayer;
		}

		/// <summary>
		/// The card's value on the field: attack and life with the style's bonus and rate, plus the
		/// battle bonuses of its tags and of other cards, times their rates; 0 once it is gone.
		/// </summary>
		public float UpdateValue(AIParamQuery query, AIStyleQuery styleQuery, IList<int> playPtn, bool useStyle)
		{
			if (IsDead || IsClass)
			{
				value = 0f;
				return value;
			}
			float baseValue = 0f;
			if (IsUnit)
			{
				baseValue = attack + life;
				if (useStyle && styleQuery != null)
				{
					baseValue += styleQuery.GetUnitBonus(originCard);
					baseValue *= styleQuery.GetUnitRate(originCard);
				}
			}
			float bonus = query.CalcNormalBattleBonus(originCard, playPtn);
			float rate = query.GetBattleBonusRate(originCard, playPtn);
			if (OnCalcBattleBonus != null)
			{
				bonus += OnCalcBattleBonus.GetInvocationList().Cast<Func<BattleCardBase, IList<int>, float>>().Sum(f => f(originCard, playPtn));
			}
			if (OnCalcBattleBonusRate != null)
			{
				foreach (Func<BattleCardBase, IList<int>, float> f in OnCalcBattleBonusRate.GetInvocationList())
				{
					rate *= f(originCard, playPtn);
				}
			}
			value = (baseValue + bonus) * rate;
			return value;
		}

		/// <summary>
		/// The damage this card takes from an amount: none through a shield, less its damage cut,
		/// at most its clipping.
		/// </summary>
		public int SimulateDamageAmount(int amount, bool isSkillDamage)
		{
			if (amount <= 0 || _isAllShield || (isSkillDamage && _isSkillShield))
			{
				return 0;
			}
			int damage = Math.Max(0, amount - damageCutAmount);
			return Math.Min(damage, damageMaxClipping);
		}

		/// <summary>
		/// The damage this card deals with an attack, with its side's added damage.
		/// </summary>
		public int SimulateAttackAmount(int atk, int addDamage)
		{
			if (atk <= 0)
			{
				return 0;
			}
			return atk + addDamage;
		}

		public int AddDamage(int damage, bool isSkillDamage)
		{
			if (IsDead)
			{
				return 0;
			}
			int dealt = SimulateDamageAmount(damage, isSkillDamage);
			life -= dealt;
			if (life <= 0 && IsUnit && !IsIndestructible)
			{
				Destroy();
			}
			return dealt;
		}

		public void Heal(int amount)
		{
			if (IsDead || amount <= 0)
			{
				return;
			}
			life = Math.Min(maxLife, life + amount);
		}

		public void RemoveAllShield()
		{
			_isAllShield = false;
		}

		/// <summary>
		/// Destroyed: the break bonus of its tags counts for its side, and its destroy events run.
		/// </summary>
		public void Destroy()
		{
			if (_isDestroyed)
			{
				return;
			}
			_isDestroyed = true;
			if (SelfField != null && _query != null)
			{
				float breakBonus = _query.GetBreakBonus(this);
				SelfField.breakBonus += IsAlly ? breakBonus : -breakBonus;
				if (IsAlly)
				{
					SelfField.allyCemetery++;
				}
				else
				{
					SelfField.opponentCemetery++;
				}
			}
			if (OnDestroy != null)
			{
				OnDestroy(SelfField != null && SelfField.IsLeaderAttackExecuted);
			}
		}

		/// <summary>
		/// Banished: gone with no destroy events.
		/// </summary>
		public void Banish()
		{
			_isDestroyed = true;
		}

		/// <summary>
		/// Returned to its owner's hand: gone from the field.
		/// </summary>
		public void ReturnToHand()
		{
			_isDestroyed = true;
		}

		/// <summary>
		/// The card attacks a follower: its first attack is used up.
		/// </summary>
		public void ActivateSkillsWhenAttackFollower(AIVirtualCard target)
		{
			BeforeAttackProcess(target, true);
		}

		/// <summary>
		/// Before the card's attack: attacking gives its sneak away.
		/// </summary>
		public void BeforeAttackProcess(AIVirtualCard target, bool isClash)
		{
			if (_isSneak)
			{
				isSneakCancel = true;
			}
			isFirstTimeAttack = false;
			if (!isClash && _isDrain && SelfField != null && target != null)
			{
				var ownClass = IsAlly ? SelfField.allyClass : SelfField.enemyClass;
				ownClass.Heal(attack);
			}
		}

		/// <summary>
		/// The card engages another: its clash bonus comes from its tags for that target.
		/// </summary>
		public void Clash(AIVirtualCard target, bool isSimple)
		{
			if (_query == null)
			{
				return;
			}
			clashBonus = _query.EvaluateTag(null, AIPlayTagType.ClashBonus, this, target, target);
		}

		/// <summary>
		/// After the exchange of damage: bane kills what it damaged, drain heals the attacker's
		/// leader, and what has no life left is destroyed.
		/// </summary>
		public void AfterClash(AIVirtualCard target, int damageDealt, bool isAttacker)
		{
			if (isKiller && damageDealt > 0 && target.IsUnit && !target.IsIndestructible && !target.IsIndependent)
			{
				target.Destroy();
			}
			if (isAttacker && _isDrain && damageDealt > 0 && SelfField != null)
			{
				var ownClass = IsAlly ? SelfField.allyClass : SelfField.enemyClass;
				ownClass.Heal(damageDealt);
			}
			if (life <= 0 && IsUnit && !IsIndestructible)
			{
				Destroy();
			}
		}

		public float CalculateVirtualEvoBonus()
		{
			if (_query == null)
			{
				return 0f;
			}
			return _query.GetEvoBonus(originCard, SelfField != null ? SelfField.bestPlayPtn : null);
		}

		/// <summary>
		/// Gives the event buffs of this card's tags for a timing to the cards they name.
		/// </summary>
		public void GiveEventBuffTo(IEnumerable<AIVirtualCard> cards, AIScriptTokenArgType timing)
		{
			if (_query == null)
			{
				return;
			}
			foreach (var buff in _query.GetEventBuffParams(this))
			{
				if (buff.Timming != timing)
				{
					continue;
				}
				foreach (var card in cards.ToList())
				{
					if (card.IsDead || !card.IsUnit || !IsBuffTarget(buff.Target, card))
					{
						continue;
					}
					card.attack += buff.AtkBuff;
					card.life += buff.LifeBuff;
					card.maxLife += buff.LifeBuff;
				}
			}
		}

		private bool IsBuffTarget(AIScriptTokenArgType target, AIVirtualCard card)
		{
			switch (target)
			{
			case AIScriptTokenArgType.SELF: return card == this;
			case AIScriptTokenArgType.ALLY:
			case AIScriptTokenArgType.ALLY_FOLLOWER: return card.IsAlly == IsAlly;
			case AIScriptTokenArgType.OTHER_UNIT: return card.IsAlly == IsAlly && card != this;
			case AIScriptTokenArgType.OPPONENT:
			case AIScriptTokenArgType.ENEMY_FOLLOWER: return card.IsAlly != IsAlly;
			default: return true;
			}
		}

		/// <summary>
		/// Applies a skill named by a script argument (DESTROY, or a TEMP or PERM +1/+1 buff) to
		/// this card and gives the change of its side's advantage: positive when it helps the AI.
		/// </summary>
		public float ApplySkillFromTokenArg(AIScriptTokenArgType skill, AIParamQuery query)
		{
			float before = UpdateValue(query, null, null, false);
			switch (skill)
			{
			case AIScriptTokenArgType.DESTROY:
				if (!IsIndestructible && !IsIndependent)
				{
					Destroy();
				}
				break;
			case AIScriptTokenArgType.TEMP:
			case AIScriptTokenArgType.PERM:
				attack += 1;
				life += 1;
				maxLife += 1;
				break;
			}
			float after = UpdateValue(query, null, null, false);
			float change = after - before;
			return IsAlly ? change : -change;
		}

		public void CallAfterBattleSimulation()
		{
			if (OnAfterBattleSimulation != null)
			{
				OnAfterBattleSimulation();
			}
		}

		public void CallBeforeEvaluateThreaten()
		{
			if (OnBeforeEvaluateThreaten != null)
			{
				OnBeforeEvaluateThreaten();
			}
		}

		public float GetAfterInplayCardEvaluation()
		{
			if (OnAfterInplayCardEvaluation == null)
			{
				return 0f;
			}
			return OnAfterInplayCardEvaluation.GetInvocationList().Cast<Func<float>>().Sum(f => f());
		}

		/// <summary>
		/// Whether the attacker may not pick this card: sneak, the tags that forbid it, or the
		/// battle's own rule against being attacked.
		/// </summary>
		public bool IsCantUnderAttack(AIParamQuery query, AIVirtualCard attacker)
		{
			return IsCantUnderAttack(query, (IAICard)attacker, SelfField != null ? SelfField.bestPlayPtn as List<int> : null);
		}

		public bool IsCantUnderAttack(AIParamQuery query, IAICard attacker, List<int> playPtn)
		{
			if (IsDead || isAmulet)
			{
				return true;
			}
			if (IsSneak || (!IsClass && !originCard.AreCanBeAttackedConditionsFulfilled))
			{
				return true;
			}
			return query != null && query.Tag_CantBeAttacked(this, attacker, playPtn);
		}

		public float EvaluateClashBonus(AIParamQuery query)
		{
			return clashBonus;
		}

		public override string ToString()
		{
			return originCard + " " + attack + "/" + life + (IsDead ? " dead" : string.Empty);
		}
	}
}
