/*
 * Tutorial opening phases. The standard one plays the default opening followed by both sides'
 * ready effect, and its Update returns StartBattle's effect with no next phase instead of moving
 * to the mulligan phase. The mid-battle variant replaces the opening effect and then sets both EP
 * gauges. The with-mulligan variant keeps the base path to the mulligan phase and registers the
 * first turn actions on teardown.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// チュートリアル用のオープニングフェイズ
	/// </summary>
	public class StandardTutorialOpeningPhase : OpeningPhase
	{
		protected readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public StandardTutorialOpeningPhase(TutorialBattleMgrBase tutorialBattleMgr)
			: base(tutorialBattleMgr)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		/// <summary>
		/// base.Setup supplies the default opening effect, so the ready effect always follows it.
		/// </summary>
		public override VfxBase Setup()
		{
			// バトル開始時は、エントリー表示VFX → プレイヤー&エネミーレディVfxを再生する
			return SequentialVfxPlayer.Create(new[]
			{
				base.Setup(),
				new PlayerAndEnemyReadyVfx(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy),
			});
		}

		public override VfxWith<IPhase> Update(float dt)
		{
			// StartBattle is called on every Update call, and no next phase is returned.
			return new VfxWith<IPhase>(_battleMgr.StartBattle(), null);
		}
	}

	/// <summary>
	/// チュートリアル用のオープニングフェイズ
	/// ミッドバトルから始めるバージョン
	/// </summary>
    public class MidBattleTutorialOpeningPhase : StandardTutorialOpeningPhase
    {
		public MidBattleTutorialOpeningPhase(TutorialBattleMgrBase tutorialBattleMgr)
			: base(tutorialBattleMgr)
		{
		}

		public override VfxBase Setup()
		{
			var player = _battleMgr.BattlePlayer;
			var enemy = _battleMgr.BattleEnemy;

			// Both EP gauges are set in one parallel step, after the opening and ready effects.
			var stateSetupVfx = ParallelVfxPlayer.Create(new[]
			{
				InstantVfx.Create(() =>
				{
					// EPゲージの状態をセットする
					player.StatusPanelControl.SetEp(player.EvolveWaitTurnCount, player.EvolCount);
				}),
				InstantVfx.Create(() =>
				{
					enemy.StatusPanelControl.SetEp(enemy.EvolveWaitTurnCount, enemy.EvolCount);
				}),
			});

			// バトル開始時は、エントリー表示VFX → プレイヤー&エネミーレディVfxを再生する
			return SequentialVfxPlayer.Create(new VfxBase[]
			{
				new MidBattleOpeningVfx(_battleMgr.BackGround),
				new PlayerAndEnemyReadyVfx(player, enemy),
				stateSetupVfx,
			});
		}
	}

	/// <summary>
	/// マリガン付きチュートリアル用オープニングフェイズ
	/// </summary>
	public class WithMulliganTutorialOpening : OpeningPhase
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public WithMulliganTutorialOpening(TutorialBattleMgrBase tutorialBattleMgr)
			: base(tutorialBattleMgr)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		public override VfxBase Teardown()
		{
			// マリガンが終わったので、最初のターン開始時に設定するイベントを登録
			_tutorialBattleMgr.SetupNextTurnActions();
			return base.Teardown();
		}
	}
}
