using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// A tutorial battle: the player's moves are led step by step (each turn's steps come from the
	/// battle's script; a step allows one action on the cards it names), and the enemy plays its
	/// scripted turns.
	/// </summary>
	public abstract class TutorialBattleMgrBase : SingleBattleMgr
	{
		private readonly Queue<TutorialSingleTurnActions> _playerTurns = new Queue<TutorialSingleTurnActions>();
		private TutorialSingleTurnActions _currentTurn;

		protected TutorialBattleMgrBase(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
			isTutorial = true;
			foreach (var turn in CreatePlayerTurnActions())
			{
				_playerTurns.Enqueue(turn);
			}
		}

		/// <summary>
		/// The step the player is to take now (null: free play).
		/// </summary>
		public TutorialAction CurrentAction { get; private set; }

		/// <summary>
		/// A mulligan card is held over the place cards are given back.
		/// </summary>
		public bool IsCardOverAbandonZone { get; private set; }

		/// <summary>
		/// The player's steps, one entry per player turn.
		/// </summary>
		protected abstract IEnumerable<TutorialSingleTurnActions> CreatePlayerTurnActions();

		/// <summary>
		/// The enemy's scripted turns.
		/// </summary>
		protected abstract IEnumerable<TutorialSingleTurnActions> CreateEnemyTurnActions();

		/// <summary>
		/// The enemy plays its script through the tutorial AI.
		/// </summary>
		public override void SetupEnemyAI()
		{
			_EnemyAI = new EnemyAITutorial(new Queue<TutorialSingleTurnActions>(CreateEnemyTurnActions()));
		}

		/// <summary>
		/// The player's steps follow the player's turns and the operations done.
		/// </summary>
		public override void SetupBattlePlayersEvent()
		{
			base.SetupBattlePlayersEvent();
			OperateMgr.OnSetCardExecuted += card => CompleteIf(TutorialAction.ActionType.PLAY, card, null);
			OperateMgr.OnEvolve += card => CompleteIf(TutorialAction.ActionType.EVOLVE, card, null);
			OperateMgr.OnAttackExecuted += (attacker, target, isDone) => isDone ? CompleteIf(TutorialAction.ActionType.ATTACK, attacker, target) : NullVfx.GetInstance();
		}

		private VfxBase CompleteIf(TutorialAction.ActionType actionType, BattleCardBase card, BattleCardBase target)
		{
			if (CurrentAction != null && card != null && card.IsPlayer && CurrentAction.actionType == actionType
				&& card.BaseParameter.BaseCardId == CurrentAction.targetCardID1
				&& (target == null || CurrentAction.targetCardID2 == 0 || target.BaseParameter.BaseCardId == CurrentAction.targetCardID2))
			{
				CompleteCurrentAction();
			}
			return NullVfx.GetInstance();
		}

		protected override OldTouchControl CreateTouchControl()
		{
			return new TutorialTouchControl(this, m_BattleCamera, m_BackGround);
		}

		private bool _isTurnStartHooked;

		/// <summary>
		/// The steps of the next entry of the script become current, and from then on each
		/// player turn starts with its own steps.
		/// </summary>
		public void SetupNextTurnActions()
		{
			HookPlayerTurnStarts();
			_currentTurn = _playerTurns.Count > 0 ? _playerTurns.Dequeue() : null;
			MoveToNextAction();
		}

		/// <summary>
		/// Each player turn starts with its own steps.
		/// </summary>
		public void HookPlayerTurnStarts()
		{
			if (_isTurnStartHooked)
			{
				return;
			}
			_isTurnStartHooked = true;
			BattlePlayer.OnTurnStartAfterDraw += () =>
			{
				_currentTurn = _playerTurns.Count > 0 ? _playerTurns.Dequeue() : null;
				MoveToNextAction();
				return NullVfx.GetInstance();
			};
		}

		/// <summary>
		/// The current step was done: its success runs and the next step follows.
		/// </summary>
		public void CompleteCurrentAction()
		{
			var action = CurrentAction;
			if (action == null)
			{
				return;
			}
			if (action.OnActionSuccess != null)
			{
				action.OnActionSuccess();
			}
			MoveToNextAction();
		}

		private void MoveToNextAction()
		{
			CurrentAction = _currentTurn == null ? null : _currentTurn.GetNextAction();
			if (CurrentAction == null)
			{
				return;
			}
			if (CurrentAction.OnBecomeCurrentAction != null)
			{
				CurrentAction.OnBecomeCurrentAction();
			}
			if (CurrentAction.OnBecomeCurrentActionFunc != null)
			{
				VfxMgr.RegisterSequentialVfx(CurrentAction.OnBecomeCurrentActionFunc());
			}
		}

		/// <summary>
		/// The current step allows this kind of action (free play allows everything).
		/// </summary>
		public bool IsActionTypeExecutable(TutorialAction.ActionType actionType)
		{
			return CurrentAction == null || CurrentAction.actionType == actionType;
		}

		/// <summary>
		/// The card may be picked for the current step's action.
		/// </summary>
		public bool IsCardSelectableDuringCurrentAction(BattleCardBase card, TutorialAction.ActionType actionType)
		{
			if (CurrentAction == null)
			{
				return true;
			}
			if (CurrentAction.actionType != actionType || card == null)
			{
				return false;
			}
			int baseCardId = card.BaseParameter.BaseCardId;
			return baseCardId == CurrentAction.targetCardID1 || baseCardId == CurrentAction.targetCardID2;
		}

		public void OnEnterMulliganAbandonZone()
		{
			IsCardOverAbandonZone = true;
		}

		public void OnExitMulliganAbandonZone()
		{
			IsCardOverAbandonZone = false;
		}

		/// <summary>
		/// A card was given back in the mulligan as the step asked.
		/// </summary>
		public void OnMulliganDragSuccess()
		{
			IsCardOverAbandonZone = false;
			if (CurrentAction != null && CurrentAction.actionType == TutorialAction.ActionType.MULLIGAN_DRAG)
			{
				CompleteCurrentAction();
			}
		}

		/// <summary>
		/// Tells the server which step of the tutorial the user has done.
		/// </summary>
		public static void ReportSuccessfulActionToServer(int tutorialStep, int actionNumber)
		{
			var task = new TutorialUpdateActionTask();
			task.SetParameter(tutorialStep, actionNumber);
			UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, null, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
		}
	}
}
