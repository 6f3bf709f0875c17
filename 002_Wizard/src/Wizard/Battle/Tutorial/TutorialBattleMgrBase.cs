using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// A tutorial battle: the player's moves are led step by step (each turn's steps come from the
	/// battle's script; a step allows one action on the cards it names), and the enemy plays its
	/// scripted turns.
	/// The script is a csv under Resources/Tutorial with the columns
	/// kind,side,turn,action,card_id,target_card_id,count (side: player or enemy). Kinds:
	/// leader (card_id: the class, target_card_id: its life), first (this side goes first),
	/// deck (count copies of the card, in the order they are drawn), inplay (in play at the start),
	/// pp (card_id: the play points at the start), ep (card_id: evolution points, target_card_id:
	/// own turns before evolving), step (in the side's turn: the TutorialAction.ActionType, the
	/// acting and the acted-on base card ids; player turn 0 is the mulligan).
	/// </summary>
	public abstract class TutorialBattleMgrBase : SingleBattleMgr
	{
		private readonly Queue<TutorialSingleTurnActions> _playerTurns = new Queue<TutorialSingleTurnActions>();
		private TutorialSingleTurnActions _currentTurn;

		private List<string[]> _script;

		protected TutorialBattleMgrBase(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
			// A story chapter's tutorial battle (the tutorial finished) reports as a story battle.
			isTutorial = Data.Load.data.user_tutorial.tutorial_step != UserTutorial.TUTORIAL_END;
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
		/// The name of the battle's script under Resources/Tutorial.
		/// </summary>
		protected abstract string ScriptName { get; }

		private IEnumerable<string[]> ScriptRows(string kind, bool isPlayer)
		{
			if (_script == null)
			{
				var text = Resources.Load<TextAsset>("Tutorial/" + ScriptName);
				_script = Utility.ConvertCSV(text == null ? string.Empty : text.text).Cast<System.Collections.ArrayList>()
					.Select(row => (string[])row.ToArray(typeof(string))).Where(row => row.Length >= 2).ToList();
			}
			string side = isPlayer ? "player" : "enemy";
			return _script.Where(row => row[0] == kind && row[1] == side);
		}

		private static int Column(string[] row, int index, int defaultValue)
		{
			int value;
			return index < row.Length && int.TryParse(row[index], out value) ? value : defaultValue;
		}

		/// <summary>
		/// The player's steps, one entry per player turn.
		/// </summary>
		protected virtual IEnumerable<TutorialSingleTurnActions> CreatePlayerTurnActions()
		{
			return CreateTurnActions(true);
		}

		/// <summary>
		/// The enemy's scripted turns.
		/// </summary>
		protected virtual IEnumerable<TutorialSingleTurnActions> CreateEnemyTurnActions()
		{
			return CreateTurnActions(false);
		}

		private IEnumerable<TutorialSingleTurnActions> CreateTurnActions(bool isPlayer)
		{
			var steps = ScriptRows("step", isPlayer).ToList();
			if (steps.Count == 0)
			{
				yield break;
			}
			int first = steps.Min(row => Column(row, 2, 1));
			int last = steps.Max(row => Column(row, 2, 1));
			for (int turn = first; turn <= last; turn++)
			{
				yield return new TutorialSingleTurnActions(steps.Where(row => Column(row, 2, 1) == turn).Select(row =>
					new TutorialAction(SkillFilterCreator.ParseEnum(row.Length > 3 ? row[3] : string.Empty, TutorialAction.ActionType.NONE), Column(row, 4, 0), Column(row, 5, 0))).ToList());
			}
		}

		/// <summary>
		/// The leaders, the decks and who goes first, as the script says.
		/// </summary>
		protected override BattleSetupInfo CreateSetupInfo()
		{
			var info = new BattleSetupInfo();
			foreach (bool isPlayer in new[] { true, false })
			{
				var leader = ScriptRows("leader", isPlayer).FirstOrDefault();
				int classId = leader == null ? 1 : Column(leader, 4, 1);
				int life = leader == null ? ClassBattleCardBase.DEFAULT_MAX_LIFE : Column(leader, 5, ClassBattleCardBase.DEFAULT_MAX_LIFE);
				var deck = ScriptRows("deck", isPlayer).SelectMany(row => Enumerable.Repeat(Column(row, 4, 0), Column(row, 6, 1))).ToList();
				if (leader != null)
				{
					// The leaders the battle shows (and whose voices it plays) are the script's.
					var dataMgr = GameMgr.GetIns().GetDataMgrIns();
					if (isPlayer)
					{
						dataMgr.SetPlayerCharaId(classId);
					}
					else
					{
						dataMgr.SetEnemyCharaId(classId);
					}
				}
				if (isPlayer)
				{
					info.PlayerClassId = classId;
					info.PlayerCharaId = classId;
					info.PlayerMaxLife = life;
					info.PlayerDeck = deck;
				}
				else
				{
					info.EnemyClassId = classId;
					info.EnemyCharaId = classId;
					info.EnemyMaxLife = life;
					info.EnemyDeck = deck;
				}
			}
			info.IsPlayerFirst = !ScriptRows("first", false).Any();
			return info;
		}

		/// <summary>
		/// The decks keep the script's order, and the board is set as the script says (its cards laid
		/// on the board as a resumed battle's are).
		/// </summary>
		public override void SetupBattle(BattleSetupInfo info)
		{
			base.SetupBattle(info);
			var processor = new SkillProcessor();
			foreach (var side in new BattlePlayerBase[] { BattlePlayer, BattleEnemy })
			{
				side.DeckCardList.Sort((a, b) => a.Index.CompareTo(b.Index));
				foreach (var row in ScriptRows("inplay", side.IsPlayer))
				{
					for (int i = 0; i < Column(row, 6, 1); i++)
					{
						var card = side.CreateNextIndexCard(Column(row, 4, 0));
						RegisterCardObject(card);
						VfxMgr.RegisterSequentialVfx(side.PutIntoPlay(card, processor, false, null));
					}
				}
				VfxMgr.RegisterSequentialVfx(side.BattleView.RecoveryInPlayCards());
				foreach (var row in ScriptRows("pp", side.IsPlayer))
				{
					VfxMgr.RegisterSequentialVfx(side.SetPpTotal(Column(row, 4, 0)));
				}
				foreach (var row in ScriptRows("ep", side.IsPlayer))
				{
					side.EvolCount = Column(row, 4, side.EvolCount);
					side.EvolveWaitTurnCount = Column(row, 5, side.EvolveWaitTurnCount);
				}
			}
		}

		/// <summary>
		/// Without a mulligan the opening hands are drawn as the turns begin, and the turns' phase
		/// follows the opening.
		/// </summary>
		public override VfxBase StartBattle()
		{
			var vfx = SequentialVfxPlayer.Create();
			if (CurrentPhase is OpeningPhase)
			{
				var processor = new SkillProcessor();
				vfx.Register(BattlePlayer.Draw(BattlePlayerBase.FIRST_DRAW_COUNT, processor).Vfx);
				vfx.Register(BattleEnemy.Draw(BattlePlayerBase.FIRST_DRAW_COUNT, processor).Vfx);
				vfx.Register(ChangePhase(PhaseCreator.CreateMainPhase()));
			}
			vfx.Register(base.StartBattle());
			return vfx;
		}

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
