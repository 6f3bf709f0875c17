using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The turns: the user acts in the player's turns through the touch control; in the enemy's
	/// turns this phase starts the enemy AI (a network battle's opponent plays on its own client;
	/// another enemy without AI ends its turn).
	/// </summary>
	public class MainPhase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly BattleLogManager _battleLogManager;
		private int _aiStartedTurn = -1;

		public MainPhase(BattleMgrBase battleMgr, BattleLogManager battleLogManager)
		{
			_battleMgr = battleMgr;
			_battleLogManager = battleLogManager;
		}

		public virtual VfxBase Setup()
		{
			_battleMgr.BattlePlayer.UpdateHandCardsPlayability(true);
			if (!_battleMgr.IsHeadless && _battleMgr.m_BtlUIContainer != null)
			{
				// The battle log's button shows once the turns begin.
				_battleLogManager.SetActiveShowButton(true);
			}
			return NullVfx.GetInstance();
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			if (_battleMgr.TouchControl != null && !_battleMgr.IsBattleEnd)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(_battleMgr.TouchControl.Update(dt));
			}
			if (_battleMgr.IsBattleEnd || _battleMgr.IsBattleEndDecided || !_battleMgr.VfxMgr.IsEnd)
			{
				return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
			}
			var enemy = _battleMgr.BattleEnemy;
			if (enemy.IsSelfTurn && _aiStartedTurn != _battleMgr.TurnCount)
			{
				_aiStartedTurn = _battleMgr.TurnCount;
				return new VfxWith<IPhase>(StartEnemyTurn(), null);
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
		}

		/// <summary>
		/// The enemy's turn: the AI plays it; a network battle's opponent plays it on its own
		/// client (its moves and turn end arrive as messages); else the turn just ends.
		/// </summary>
		protected virtual VfxBase StartEnemyTurn()
		{
			var enemy = _battleMgr.BattleEnemy;
			if (_battleMgr._EnemyAI != null && enemy.EnableEnemyAI)
			{
				_battleMgr._EnemyAI.ExecuteEnemyAI(!_battleMgr.IsHeadless);
				return enemy.CreateThinkingVfx(_battleMgr);
			}
			if (_battleMgr is NetworkBattleManagerBase)
			{
				return NullVfx.GetInstance();
			}
			return _battleMgr.OperateMgr.TurnEndOperation(false);
		}

		public virtual VfxBase Teardown()
		{
			if (_battleMgr._EnemyAI != null)
			{
				_battleMgr._EnemyAI.StopEnemyAI();
			}
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}
	}
}
