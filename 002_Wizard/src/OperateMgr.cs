using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The operations a side takes in its turn (play a card, attack, evolve, end the turn), for the
/// user's touch, the enemy AI and replays alike. Each checks the rules, changes the battle at
/// once and returns the vfx that shows it.
/// </summary>
public class OperateMgr
{
	private readonly BattleMgrBase _battleMgr;
	private OldTouchControl _touchControl;

	// The play or evolution waiting for its targets (InitSetCard / BeforeEvolutionCard).
	private BattleCardBase _pendingCard;
	private bool _pendingIsEvolve;
	private bool _pendingIsPlayer;
	private readonly List<SkillBase> _pendingSelectSkills = new List<SkillBase>();
	private readonly List<BattleCardBase> _pendingSelectedCards = new List<BattleCardBase>();

	/// <summary>
	/// A card was played (set on the field or cast).
	/// </summary>
	public event Func<BattleCardBase, VfxBase> OnSetCardExecuted;

	/// <summary>
	/// A card evolved.
	/// </summary>
	public event Action<BattleCardBase> OnEvolve;

	/// <summary>
	/// An attack was made (attacker, target, whether it was carried out).
	/// </summary>
	public event Func<BattleCardBase, BattleCardBase, bool, VfxBase> OnAttackExecuted;

	/// <summary>
	/// A turn ended (the side whose turn ended).
	/// </summary>
	public event Action<bool> OnTurnEnd;

	public OperateMgr(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	public void SetTouchControl(OldTouchControl touchControl)
	{
		_touchControl = touchControl;
	}

	/// <summary>
	/// The skills of a card that want targets picked (evolution skills for an evolution).
	/// </summary>
	public static IEnumerable<SkillBase> GetSelectTypeSkill(BattleCardBase card, bool isEvolution)
	{
		if (card == null)
		{
			return Enumerable.Empty<SkillBase>();
		}
		var skills = isEvolution ? card.EvolutionSkills : card.Skills;
		return skills.Where(s => s.IsUserSelectType && (isEvolution ? s.OnWhenEvolveStart != null : s.OnWhenPlayStart != null)).ToList();
	}

	private bool CanOperate(BattlePlayerBase side)
	{
		return side.IsSelfTurn && !_battleMgr.IsBattleEnd && !_battleMgr.IsBattleEndDecided;
	}

	#region Play
	/// <summary>
	/// A hand card is taken to be played: it goes to its side's play queue view; with target
	/// skills, the side's view starts the target choice (the enemy's view hands it to the AI).
	/// </summary>
	public VfxBase InitSetCard(BattleCardBase card, bool isPlayer, bool isTargetSelect)
	{
		var side = card.SelfBattlePlayer;
		ClearPending();
		var setVfx = CreateSetPresentation(card);
		if (!isTargetSelect)
		{
			return setVfx;
		}
		_pendingCard = card;
		_pendingIsEvolve = false;
		_pendingIsPlayer = side.IsPlayer;
		var pair = new BattlePlayerReadOnlyInfoPair(side, side.Opponent);
		var option = new SkillConditionCheckerOption { PlayedCard = card };
		_pendingSelectSkills.AddRange(GetSelectTypeSkill(card, false).Where(s => s.CheckCondition(pair, null, option, true)));
		return SequentialVfxPlayer.Create(setVfx, StartNextSelect(false));
	}

	/// <summary>
	/// The side's play queue view shows the card focused, or lines it up while other vfx still run.
	/// </summary>
	private VfxBase CreateSetPresentation(BattleCardBase card)
	{
		var side = card.SelfBattlePlayer;
		if (_battleMgr.IsVirtualBattle || side.IsNullView || side.BattleView == null)
		{
			return NullVfx.GetInstance();
		}
		return side.BattleView.PlayQueueView.AddCardToViewVfx(card.BattleCardView, !_battleMgr.VfxMgr.IsEnd);
	}

	/// <summary>
	/// A card in play is about to evolve; with target skills, the target choice starts.
	/// </summary>
	public VfxBase BeforeEvolutionCard(BattleCardBase card)
	{
		ClearPending();
		_pendingCard = card;
		_pendingIsEvolve = true;
		_pendingIsPlayer = card.IsPlayer;
		_pendingSelectSkills.AddRange(GetSelectTypeSkill(card, true));
		return StartNextSelect(true);
	}

	private VfxBase StartNextSelect(bool isEvolve)
	{
		var side = _pendingCard.SelfBattlePlayer;
		while (_pendingSelectSkills.Count > 0)
		{
			var skill = _pendingSelectSkills[0];
			var pair = new BattlePlayerReadOnlyInfoPair(side, side.Opponent);
			var selectable = skill.GetSelectableCards(pair, new SkillConditionCheckerOption()).ToList();
			if (selectable.Count == 0)
			{
				_pendingSelectSkills.RemoveAt(0);
				continue;
			}
			if (side.BattleView == null)
			{
				return NullVfx.GetInstance();
			}
			return side.BattleView.StartShowSelect(_pendingCard.IsOnField, _pendingCard, skill, selectable, isEvolve);
		}
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// A target was picked for the card waiting to be played or evolved. When it is the last one
	/// the enemy (or a replay) waits for, the operation is carried out.
	/// </summary>
	public VfxBase BattleCardSelect(BattleCardBase actCard, BattleCardBase selectCard, bool isPlayer = true)
	{
		if (_pendingCard != actCard)
		{
			_pendingCard = actCard;
			_pendingIsPlayer = actCard.IsPlayer;
		}
		if (selectCard != null)
		{
			_pendingSelectedCards.Add(selectCard);
			actCard.SelfBattlePlayer.LastTarget.Add(selectCard);
		}
		if (_pendingSelectSkills.Count > 0)
		{
			_pendingSelectSkills.RemoveAt(0);
		}
		var side = actCard.SelfBattlePlayer;
		if (isPlayer && side.IsPlayer)
		{
			// The user's touch goes on to the next choice or to the play itself.
			return NullVfx.GetInstance();
		}
		if (_pendingSelectSkills.Count > 0)
		{
			return StartNextSelect(_pendingIsEvolve);
		}
		var selected = _pendingSelectedCards.ToList();
		bool isEvolve = _pendingIsEvolve;
		ClearPending();
		return isEvolve ? EvolutionCard(actCard, side.IsPlayer, selected) : PlayCard(actCard, side.IsPlayer, selected, false);
	}

	/// <summary>
	/// The target choice is given up: the card goes back.
	/// </summary>
	public void SelectCancel(BattleCardBase card, bool isTurnEnd)
	{
		ClearPending();
		if (card == null || card.SelfBattlePlayer == null)
		{
			return;
		}
		var view = card.SelfBattlePlayer.BattleView as BattlePlayerView;
		if (view != null && !card.SelfBattlePlayer.IsNullView)
		{
			view.CancelSkillTargetSelect();
		}
	}

	private void ClearPending()
	{
		_pendingCard = null;
		_pendingIsEvolve = false;
		_pendingSelectSkills.Clear();
		_pendingSelectedCards.Clear();
	}

	/// <summary>
	/// Plays a hand card with the targets picked. Nothing happens when the rules forbid it (not
	/// the side's turn, too few play points, no room).
	/// </summary>
	public VfxBase PlayCard(BattleCardBase card, bool isPlayer, IList<BattleCardBase> selectedCards, bool isEvol = false)
	{
		var side = card.SelfBattlePlayer;
		if (!CanOperate(side) || !card.IsInHand || !card.Movable(true))
		{
			return NullVfx.GetInstance();
		}
		var processor = new SkillProcessor();
		var vfx = SequentialVfxPlayer.Create();
		if (selectedCards != null && selectedCards.Count > 0 && !_battleMgr.IsVirtualBattle)
		{
			_battleMgr.RecoveryRecordSkillTarget(selectedCards);
		}
		var battleLog = _battleMgr.IsVirtualBattle || side.IsNullView ? null : Wizard.Battle.UI.BattleLogManager.GetInstance();
		if (battleLog != null)
		{
			battleLog.BeginLogBlockPlay(card);
		}
		var playVfx = side.PlayCard(card, selectedCards, processor);
		vfx.Register(CreatePlayPresentation(card));
		vfx.Register(playVfx);
		if (battleLog != null)
		{
			vfx.Register(battleLog.EndLogBlockPlay());
			vfx.Register(InstantVfx.Create(() => side.UpdateHandCardsPlayability(false)));
		}
		if (OnSetCardExecuted != null)
		{
			foreach (Func<BattleCardBase, VfxBase> handler in OnSetCardExecuted.GetInvocationList())
			{
				vfx.Register(handler(card));
			}
		}
		vfx.Register(EndIfDecided());
		return vfx;
	}

	/// <summary>
	/// How a played card leaves the hand: it goes out of the hand view, and once it is in the
	/// play queue its pick vfx makes it disappear and lands a follower or amulet in play.
	/// </summary>
	private VfxBase CreatePlayPresentation(BattleCardBase card)
	{
		var side = card.SelfBattlePlayer;
		if (_battleMgr.IsVirtualBattle || side.IsNullView || side.BattleView == null)
		{
			return NullVfx.GetInstance();
		}
		var cardView = card.BattleCardView;
		var view = side.BattleView;
		return SequentialVfxPlayer.Create(
			InstantVfx.Create(() => view.HandView.RemoveCardFromView(cardView, HandViewBase.REARRANGE_TIME)),
			card.CardVfxCreator.CreatePick());
	}
	#endregion

	#region Attack
	/// <summary>
	/// Whether the attacker may attack the target now: its side's turn, an attack left, not new
	/// in play without storm (rush or evolution allow followers only), ward and ambush respected.
	/// </summary>
	public static bool CanAttack(BattleCardBase attacker, BattleCardBase target)
	{
		if (attacker == null || target == null || !attacker.Attackable || !attacker.AreCanAttackConditionsFulfilled)
		{
			return false;
		}
		if (target.SelfBattlePlayer != attacker.OpponentBattlePlayer)
		{
			return false;
		}
		if (!(target.IsOnField && target.IsUnit) && !target.IsClass)
		{
			return false;
		}
		if (target.IsClass && attacker.IsCantAttackClass)
		{
			return false;
		}
		if (target.CantBeFocusedAttack(attacker))
		{
			return false;
		}
		return attacker.IsIgnoreGuard || target.IsGuard || !target.SelfBattlePlayer.InPlayCards.Any(c => c.IsGuard && !c.CantBeFocusedAttack(attacker));
	}

	/// <summary>
	/// A follower attacks an enemy follower or leader: each deals its attack to the other (a
	/// leader does not strike back), bane destroys a damaged follower, drain heals the attacker's
	/// leader, an ambusher that attacks is revealed.
	/// </summary>
	public VfxBase Attack(BattleCardBase attacker, BattleCardBase target, bool isPlayer)
	{
		if (!CanOperate(attacker.SelfBattlePlayer) || !CanAttack(attacker, target))
		{
			if (OnAttackExecuted != null)
			{
				OnAttackExecuted(attacker, target, false);
			}
			return NullVfx.GetInstance();
		}
		var self = attacker.SelfBattlePlayer;
		var opponent = target.SelfBattlePlayer;
		var processor = new SkillProcessor();
		var vfx = SequentialVfxPlayer.Create();
		attacker.ConsumeAttack();
		self.LogBattle(": " + attacker + " (" + attacker.Atk + "/" + attacker.Life + ") attacks " + target + " (" + target.Atk + "/" + target.Life + ")");

		if (attacker.IsSneak)
		{
			vfx.Register(attacker.SkillApplyInformation.FourceDepriveSneak());
		}
		var battleLog = self.IsNullView || _battleMgr.IsVirtualBattle ? null : Wizard.Battle.UI.BattleLogManager.GetInstance();
		if (battleLog != null)
		{
			vfx.Register(attacker.CardVfxCreator.CreateAttack(attacker.BattleCardView, target.BattleCardView));
			vfx.Register(battleLog.SetupWarActionLog());
			vfx.Register(battleLog.BeginLogBlockWar(attacker, target));
		}

		var option = new SkillConditionCheckerOption { AttackerCard = attacker, AttackTargetCard = target };
		processor.Register(attacker.Skills.CreateInfo(s => s.OnBeforeAttackStart, option), false);
		processor.Register(attacker.Skills.CreateInfo(s => s.OnWhenFightStart, option), false);
		processor.Register(target.Skills.CreateInfo(s => s.OnWhenFightStart, option), false);
		vfx.Register(processor.Process());

		// The fight, if both are still there.
		if (attacker.IsOnField && (target.IsOnField || target.IsClass) && !_battleMgr.IsBattleEndDecided)
		{
			int attackerAtk = attacker.IsAttackByLife ? attacker.Life : attacker.Atk;
			var damageCards = new List<BattleCardBase>();
			int targetLifeBefore = target.Life;
			vfx.Register(opponent.DealDamage(target, attackerAtk, attacker, false));
			int dealtToTarget = targetLifeBefore - target.Life;
			damageCards.Add(target);
			if (attacker.IsKiller && target.IsUnit && dealtToTarget > 0)
			{
				target.FlagCardAsDestroyedByKiller();
			}
			if (target.IsUnit)
			{
				int targetAtk = target.IsAttackByLife ? target.Life : target.Atk;
				int attackerLifeBefore = attacker.Life;
				vfx.Register(self.DealDamage(attacker, targetAtk, target, false));
				damageCards.Add(attacker);
				if (target.IsKiller && attackerLifeBefore - attacker.Life > 0)
				{
					attacker.FlagCardAsDestroyedByKiller();
				}
			}
			if (attacker.IsDrain && dealtToTarget > 0)
			{
				vfx.Register(self.HealCard(self.Class, dealtToTarget));
			}
			if (battleLog != null)
			{
				vfx.Register(battleLog.AddLogWar(attacker, target));
			}
			vfx.Register(DestroyByKiller(attacker, target, processor));
			var afterOption = new SkillConditionCheckerOption { AttackerCard = attacker, AttackTargetCard = target, DamageCards = damageCards };
			processor.Register(attacker.Skills.CreateInfo(s => s.OnAfterAttackStart, afterOption), false);
		}
		vfx.Register(processor.Process());
		vfx.Register(_battleMgr.CheckBoard(processor));
		if (battleLog != null)
		{
			vfx.Register(battleLog.EndLogBlockWar(attacker, target, true));
			vfx.Register(attacker.CardVfxCreator.CreateAttackFloatDown(true, attacker.IsDead, attacker.AttackableCount));
		}
		if (OnAttackExecuted != null)
		{
			foreach (Func<BattleCardBase, BattleCardBase, bool, VfxBase> handler in OnAttackExecuted.GetInvocationList())
			{
				vfx.Register(handler(attacker, target, true));
			}
		}
		vfx.Register(EndIfDecided());
		return vfx;
	}

	/// <summary>
	/// Bane: a follower damaged by a bane card is destroyed whatever its life.
	/// </summary>
	private VfxBase DestroyByKiller(BattleCardBase attacker, BattleCardBase target, SkillProcessor processor)
	{
		var vfx = ParallelVfxPlayer.Create();
		foreach (var card in new[] { attacker, target })
		{
			if (card.IsUnit && card.IsOnField && card.deathTypes.destroyedByKiller)
			{
				vfx.Register(card.SelfBattlePlayer.Destroy(card, processor));
			}
		}
		return vfx;
	}
	#endregion

	#region Evolution
	/// <summary>
	/// Evolves a card in play with the targets picked (isPlayer: the side that evolves).
	/// </summary>
	public VfxBase EvolutionCard(BattleCardBase card, bool isPlayer, IList<BattleCardBase> selectedCards)
	{
		var side = card.SelfBattlePlayer;
		if (!CanOperate(side) || !side.CanEvolution(card, false))
		{
			return NullVfx.GetInstance();
		}
		var processor = new SkillProcessor();
		var vfx = SequentialVfxPlayer.Create();
		if (selectedCards != null && selectedCards.Count > 0 && !_battleMgr.IsVirtualBattle)
		{
			_battleMgr.RecoveryRecordSkillTarget(selectedCards);
		}
		var battleLog = _battleMgr.IsVirtualBattle || side.IsNullView ? null : Wizard.Battle.UI.BattleLogManager.GetInstance();
		if (battleLog != null)
		{
			battleLog.BeginLogBlockEvolution(card);
		}
		vfx.Register(side.Evolve(card, selectedCards, processor, false));
		if (battleLog != null)
		{
			vfx.Register(battleLog.EndLogBlockEvolution());
		}
		if (OnEvolve != null)
		{
			OnEvolve(card);
		}
		vfx.Register(EndIfDecided());
		return vfx;
	}

	/// <summary>
	/// Evolves without target choice (isSkill: a skill evolves it, no point is spent).
	/// </summary>
	public VfxBase Evolution(BattleCardBase card, bool isPlayer, bool isSkill)
	{
		if (isSkill)
		{
			var processor = new SkillProcessor();
			return card.SelfBattlePlayer.Evolve(card, null, processor, true);
		}
		return EvolutionCard(card, isPlayer, null);
	}
	#endregion

	#region Turn end
	/// <summary>
	/// Ends the turn of a side and starts the other side's.
	/// </summary>
	public VfxBase TurnEndOperation(bool isPlayer)
	{
		var side = _battleMgr.GetBattlePlayer(isPlayer);
		if (!side.IsSelfTurn || _battleMgr.IsBattleEnd)
		{
			return NullVfx.GetInstance();
		}
		ClearPending();
		var processor = new SkillProcessor();
		var vfx = SequentialVfxPlayer.Create();
		vfx.Register(side.TurnEnd(processor));
		if (OnTurnEnd != null)
		{
			OnTurnEnd(isPlayer);
		}
		if (!_battleMgr.IsBattleEndDecided)
		{
			vfx.Register(_battleMgr.StartTurn(side.Opponent, new SkillProcessor()));
		}
		vfx.Register(EndIfDecided());
		return vfx;
	}

	/// <summary>
	/// The user ends the turn (isAuto: the turn timer ended it).
	/// </summary>
	public VfxBase PlayerTurnEnd(bool isAuto)
	{
		var vfx = SequentialVfxPlayer.Create();
		var view = _battleMgr.BattlePlayer.PlayerBattleView;
		if (view != null && !_battleMgr.BattlePlayer.IsNullView)
		{
			vfx.Register(InstantVfx.Create(() => view.ShowPlayerTurnEnd(isAuto)));
		}
		vfx.Register(TurnEndOperation(true));
		return vfx;
	}
	#endregion

	/// <summary>
	/// Once a winner is known, the leader falls and the result follows.
	/// </summary>
	private VfxBase EndIfDecided()
	{
		if (_battleMgr.IsVirtualBattle || !_battleMgr.IsBattleEndDecided || _battleMgr.IsBattleEnd)
		{
			return NullVfx.GetInstance();
		}
		var vfx = SequentialVfxPlayer.Create();
		bool playerLost = !_battleMgr.IsPlayerWin;
		vfx.Register(_battleMgr.DeadClass(playerLost, _battleMgr.FinishType));
		vfx.Register(_battleMgr.JudgeBattleResult());
		return vfx;
	}
}
