/*
 * Phase creators pick which phase class runs each stage of a battle, for single, network,
 * spectator, tutorial and resumed battles; each creator overrides only the factory methods that
 * differ from PhaseCreatorBase. The resume creators route the opening stage into recovery phases
 * that rebuild the battle through a shared IRecoveryManager. RecoveryBeforeMulliganPhase replays
 * the opening and then changes to the mulligan phase. RecoveryAfterMulliganPhase polls the
 * recovery until OnEndRecovery fires, then builds the MainPhase through a closure that holds the
 * log manager made in CreateOpeningPhase. The network resume creators swap in mulligan phases that
 * also subscribe ReceivePlayerMulligan for their lifetime.
 */
using System.Linq;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// 通常バトル用フェイズクリエイター
	/// </summary>
	public class SingleBattlePhaseCreator : PhaseCreatorBase
	{
		public SingleBattlePhaseCreator(BattleMgrBase battleMgr)
			: base(battleMgr)
		{
		}
	}

	/// <summary>
	/// ネットワークバトル用のフェイズクリエイター
	/// </summary>
	public class NetworkBattlePhaseCreator : PhaseCreatorBase
	{
		/// <summary>
		/// Kept as the network-typed manager so overrides can reach NetworkSender; it is protected
		/// so the resume creators below reuse it.
		/// </summary>
		protected readonly NetworkBattleManagerBase _networkBattleManager;

		public NetworkBattlePhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
		{
			_networkBattleManager = battleMgr;
		}

		public override IPhase CreateMulliganPhase()
		{
			return new NetworkMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
		}
	}

	/// <summary>
	/// 観戦バトル用のフェイズクリエイター
	/// </summary>
    public class NetworkWatchBattlePhaseCreator : PhaseCreatorBase
    {
		/// <summary>
		/// Spectator manager, kept typed so WatchMulliganPhase gets the NetworkWatchBattleMgr it
		/// requires.
		/// </summary>
		private readonly NetworkWatchBattleMgr _networkBattleManager;

		public NetworkWatchBattlePhaseCreator(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
		{
			_networkBattleManager = battleMgr;
		}

		public override IPhase CreateMulliganPhase()
		{
			return new WatchMulliganPhase(_networkBattleManager);
		}
	}

	/// <summary>
	/// チュートリアル用のフェイズクリエイター
	/// 基底型
	/// </summary>
	public class StandardTutorialPhaseCreator : PhaseCreatorBase
	{
		protected TutorialBattleMgrBase _tutorialBattleMgr;

		public StandardTutorialPhaseCreator( BattleMgrBase battleMgr )
			: base( battleMgr )
		{
			// Explicit cast, so building any tutorial creator with a manager that is not a
			// TutorialBattleMgrBase throws InvalidCastException here.
			_tutorialBattleMgr = ( TutorialBattleMgrBase )battleMgr;
		}

		public override IPhase CreateFirstPhase()
		{
			return new TutorialLoadingPhase( _tutorialBattleMgr );
		}

		public override IPhase CreateOpeningPhase()
		{
			// The log manager is created when the opening phase is built, before the main phase
			// exists; its return value is not kept here.
			CreateBattleLogManager();

			return new StandardTutorialOpeningPhase(_tutorialBattleMgr);
		}

		public override IPhase CreateMainPhase()
		{
			// The main phase reads the log manager through BattleLogManager.GetInstance() rather
			// than through a stored reference.
			return new TutorialMainPhase(_battleMgr, BattleLogManager.GetInstance());
		}
	}

	/// <summary>
	/// チュートリアル用のフェイズクリエイター
	/// ミッド盤面からチュートリアルを始めるバージョン
	/// </summary>
	public class MidBattleTutorialPhaseCreator : StandardTutorialPhaseCreator
	{
		public MidBattleTutorialPhaseCreator(BattleMgrBase battleMgr)
			: base(battleMgr)
		{
		}

		public override IPhase CreateOpeningPhase()
		{
			// Same log manager step as the standard creator; only the opening phase class differs.
			CreateBattleLogManager();

			return new MidBattleTutorialOpeningPhase(_tutorialBattleMgr);
		}
	}

	/// <summary>
	/// マリガン付きチュートリアル用のフェイズクリエイター
	/// </summary>
	public class WithMulliganTutorialPhaseCreator : StandardTutorialPhaseCreator
	{
		public WithMulliganTutorialPhaseCreator(BattleMgrBase battleMgr)
			: base(battleMgr)
		{
		}

		public override IPhase CreateOpeningPhase()
		{
			// Same log manager step as the standard creator; the opening differs, and the mulligan
			// stage is overridden below.
			CreateBattleLogManager();

			return new WithMulliganTutorialOpening(_tutorialBattleMgr);
		}

		public override IPhase CreateMulliganPhase()
		{
			// Replaces the base mulligan phase with the tutorial one for this creator only.
			return new TutorialMulliganPhase(_tutorialBattleMgr);
		}
	}

	/// <summary>
	/// 復帰時のLoadingフェイズ
	/// </summary>
	public class RecoveryLoadingPhaseBase : LoadingPhase
	{
		private readonly IRecoveryManager _recoveryManager;

		public RecoveryLoadingPhaseBase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr)
			: base(battleMgr)
		{
			_recoveryManager = recoveryManager;
		}

		public override VfxBase Setup()
		{
			// The recovery manager is set up before the base loading setup builds its effect, and
			// the base effect is what gets returned.
			_recoveryManager.Setup();
			return base.Setup();
		}

		/// <summary>
		/// Base Teardown is not called, so whatever the base loading phase does on exit is skipped.
		/// </summary>
		public override VfxBase Teardown()
		{
			// リカバリーではペイロードを削除しない. 復帰中や復帰直後に失敗すると困る.
			return NullVfx.GetInstance();
		}
	}

	/// <summary>
	/// 復帰時のLoadingフェイズ(シングルバトル)
	/// </summary>
	public class RecoverySingleLoadingPhase : RecoveryLoadingPhaseBase
	{
		public RecoverySingleLoadingPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr)
			: base(recoveryManager, battleMgr)
		{
		}
	}

	/// <summary>
	/// 中断復帰時のOpeningフェイズ(バトル開始直後、マリガン前に中断復帰する)
	/// </summary>
	public class RecoveryBeforeMulliganPhase : OpeningPhase
	{
		private readonly IRecoveryManager _recoveryManager;

		public RecoveryBeforeMulliganPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr)
			: base(battleMgr)
		{
			_recoveryManager = recoveryManager;
			// Called in the constructor, so the recovery state is applied as soon as
			// CreateOpeningPhase builds this phase, before Setup runs.
			_recoveryManager.RecoveryBeforeMulligan();
		}

		/// <summary>
		/// Every entry is built when Setup builds the array, so RecoveryMulligan and ChangePhase
		/// are called at that moment; only their returned effects wait for their turn in the
		/// sequence. Order: BGM, opening effect, mulligan recovery, loading end, then the change to
		/// the mulligan phase.
		/// </summary>
		public override VfxBase Setup()
		{
			// メインで使っていないので、Setup()を上書きしている.
			return SequentialVfxPlayer.Create(new VfxBase[]
			{
				// RecoveryOpeningBeforeMulliganVfx()で必要.
				InstantVfx.Create(() => _battleMgr.BackGround.PlayBgm()), 
				new RecoveryOpeningBeforeMulliganVfx(_battleMgr.BackGround),
				_recoveryManager.RecoveryMulligan(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy),
				new BattleLoadingEndVfx(_battleMgr),
				_battleMgr.ChangePhase(_battleMgr.PhaseCreator.CreateMulliganPhase()),
			});
		}
	}

	/// <summary>
	/// 中断復帰時のOpeningフェイズ(マリガン後に中断復帰する)
	/// </summary>
	public class RecoveryAfterMulliganPhase : IPhase
	{
		private readonly IRecoveryManager _recoveryManager;
		private readonly BattleMgrBase _battleMgr;
		/// <summary>
		/// Supplied by the creator; it is called only after recovery reports its end.
		/// </summary>
		private readonly System.Func<IPhase> _createMainPhase;
		private readonly BattlePlayer _battlePlayer;
		private readonly BattleEnemy _battleEnemy;
		private readonly OperateMgr _operateMgr;
		private readonly OldTouchControl _oldTouchControl;

		/// <summary>
		/// Set from the OnEndRecovery handler and polled in Update; it never goes back to false.
		/// </summary>
		private bool _isEndRecovery = false;

		public RecoveryAfterMulliganPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr, System.Func<IPhase> createMainPhase)
		{
			_recoveryManager = recoveryManager;
			_battleMgr = battleMgr;
			_createMainPhase = createMainPhase;
			_battlePlayer = battleMgr.BattlePlayer;
			_battleEnemy = battleMgr.BattleEnemy;
			_operateMgr = battleMgr.OperateMgr;
			_oldTouchControl = battleMgr.TouchControl;
		}

		public VfxBase Setup()
		{
			// The handler only raises the flag, so the switch to the main phase happens on the
			// next Update rather than inside the event.
			_recoveryManager.OnEndRecovery += () => { _isEndRecovery = true; };
			return _recoveryManager.Recovery(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy, BattleCoroutine.GetInstance().StartCoroutine);
		}

		public VfxWith<IPhase> Update(float dt)
		{
			// Advanced here by hand each frame while recovery is running.
			_battleMgr.VfxMgr.Update(dt);

			// UpdateRecovery also runs on the frame where the flag is seen, so that frame's effect
			// goes out together with the new main phase.
			var vfx = _recoveryManager.UpdateRecovery();

			if (_isEndRecovery)
			{
				// Each call of the delegate makes a new MainPhase, using the log manager captured
				// when the creator built this phase.
				return new VfxWith<IPhase>(vfx, _createMainPhase());
			}

			// No next phase, so recovery keeps running on the following frames.
			return new VfxWith<IPhase>(vfx, null);
		}

		public VfxBase Teardown()
		{
			// 勝敗判定
			var vfxResultEnd = _battleMgr.JudgeBattleResult();

			// 決着VFXを再生するフェイズ. 再生中も入力を受け付けないので, バトルマネージャを止める.
			var vfxFinish = SequentialVfxPlayer.Create();

			// こっち側で強制的にクリア。このままだと居残るはずの戦場を見に行くカードの表側が復活時に残っているため
			_battleMgr.BattlePlayer.PlayerBattleView.PlayQueueView.ForceClearPlayQueue();
			// Both play queues are cleared at once, before any of the effects below are built.
			_battleMgr.BattleEnemy.BattleEnemyView.PlayQueueView.ForceClearPlayQueue();

			// When both classes are dead, a single death effect is registered: the player's if it
			// is the player's turn, otherwise the enemy's. No game end sequence is registered for
			// this case. When neither class is dead, vfxFinish stays empty.
			if (_battleMgr.BattlePlayer.Class.IsDead && _battleMgr.BattleEnemy.Class.IsDead)
			{
				//引き分け
				//自分の死亡VFX
				var selfFinishDeadVfx = _battleMgr.BattlePlayer.IsSelfTurn
					? _battleMgr.DeadClass(true, BattleMgrBase.FINISH_TYPE.NORMAL)
					: _battleMgr.DeadClass(false, BattleMgrBase.FINISH_TYPE.NORMAL);

				vfxFinish.Register(selfFinishDeadVfx);
			}
			else if (_battleMgr.BattlePlayer.Class.IsDead)
			{
				//黒(自分)の負け
				// 自クラスが死亡
				var myClassDead = _battleMgr.DeadClass(true, BattleMgrBase.FINISH_TYPE.NORMAL);
				vfxFinish.Register(myClassDead);

				// The defeat flag false is passed only after the player's death effect in the same
				// sequence.
				vfxFinish.Register(InstantVfx.Create(() => _battleMgr.InitiateGameEndSequence(false)));
			}
			else if (_battleMgr.BattleEnemy.Class.IsDead)
			{
				//白(敵)の負け
				// 敵クラスが倒れる
				var enemyClassDead = _battleMgr.DeadClass(false, BattleMgrBase.FINISH_TYPE.NORMAL);
				vfxFinish.Register(enemyClassDead);
				// Win case: the enemy's death effect comes first, then the game end sequence with
				// true.
				vfxFinish.Register(InstantVfx.Create(() => _battleMgr.InitiateGameEndSequence(true)));
			}


			// リカバリー時に選択中だった場合、選択状態を解除する
			if (_battlePlayer.PlayerBattleView.isSpellSelect())
			{
				// Clears a spell selection still open at the moment of recovery, using the card
				// the touch control holds.
				_operateMgr.SelectCancel(_oldTouchControl._ownerSelectCard, false);
			}

			// リカバリー時にタッチ操作を終了する
			_oldTouchControl.Exit();

			// 自分が操作中だった場合、プレイ可に変更する
			if (_battlePlayer.IsSelfTurn)
			{
				// Only on the player's own turn are the hand cards' movable states refreshed.
				foreach (var handCard in _battlePlayer.HandCardList)
				{
					handCard.BattleCardView.UpdateMovability();
				}
			}

			// The enemy thinking effect is played only when it is the enemy's turn.
			var battleThinkingVfx = _battleEnemy.IsSelfTurn
				? _battleEnemy.CreateThinkingVfx(_battleMgr)
				: NullVfx.GetInstance();

			// 各種UI状態表示VFX
			var uiVfx = RestoreUI(_battleMgr);

			// BGM starts before uiVfx and before the loading end effect. Then the UI widgets are
			// restored, the thinking and finish effects play, and the result effect comes last.
			return SequentialVfxPlayer.Create(new VfxBase[]
			{
				// ここでもBGMを再生しないと、{new BattleLoadingEndVfx(_battleMgr)} でVoiceのみが鳴るようになる
				// {uiVfx}で必要でもある。
				InstantVfx.Create(() => _battleMgr.BackGround.PlayBgm()),
				uiVfx,
				// GlobalTopEffectUIのロード・アンロードが終わる前にinactiveになってしまう問題の対策。
				InstantVfx.Create(() =>
					{
						// Both class information panels, the turn end button and the result
						// control are restored in one instant step.
						_battleMgr.BattlePlayer._classInfomationUI.Recovery();
						_battleMgr.BattleEnemy._classInfomationUI.Recovery();
						_battleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.Recovery();
						_battleMgr.m_BattleResultControl.Recovery();
					}),

				new BattleLoadingEndVfx(_battleMgr),
				battleThinkingVfx,
				vfxFinish,
				vfxResultEnd,
			});
		}

		/// <summary>
		/// Public and static, so it needs only a battle manager. It builds one sequence: the EP
		/// icon is turned off for each side whose NowTurnEvol is false, the dummy decks are set to
		/// both deck counts, both sides' skill effects restart in parallel, then come hand card
		/// info and board icons.
		/// </summary>
		public static VfxBase RestoreUI(BattleMgrBase battleMgr)
		{
			// 各種UIウィジェットの状態復帰VFXを生成
			var vfx = SequentialVfxPlayer.Create();

			// 現ターンEVO判定
			vfx.Register(!battleMgr.BattlePlayer.NowTurnEvol
				? InstantVfx.Create(() => { battleMgr.BattlePlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off"; })
				: NullVfx.GetInstance());

			vfx.Register(!battleMgr.BattleEnemy.NowTurnEvol
				? InstantVfx.Create(() => { battleMgr.BattleEnemy.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off"; })
				: NullVfx.GetInstance());

			// The first argument marks the side: true for the player, false for the enemy, each
			// paired with that side's deck count.
			vfx.Register(new DummyDeckChangeCardVfx(true, battleMgr.BattlePlayer.DeckCardList.Count));
			vfx.Register(new DummyDeckChangeCardVfx(false, battleMgr.BattleEnemy.DeckCardList.Count));
			vfx.Register(ParallelVfxPlayer.Create(new VfxBase[]
			{
				battleMgr.BattlePlayer.Class.SkillApplyInformation.AllSkillEffectRestart(),
				battleMgr.BattleEnemy.Class.SkillApplyInformation.AllSkillEffectRestart()
			}));

			// Only the player's hand cards get their info shown; the enemy hand is not touched.
			foreach (var battleCard in battleMgr.BattlePlayer.HandCardList)
			{
				vfx.Register(battleCard.BattleCardView.ShowHandCardInfo(true));
			}

			// ToList makes a new list, so adding the enemy cards does not change the player's own
			// collection; player cards come first.
			var inPlayCards = battleMgr.BattlePlayer.InPlayCards.ToList();
			inPlayCards.AddRange(battleMgr.BattleEnemy.InPlayCards.ToList());

			// 盤面アイコンを生成VFX
			for (int i = 0; i < inPlayCards.Count; i++)
			{
				// For each card, icon initialisation is registered before the show step, so in the
				// sequence every card is set up before it is shown.
				vfx.Register(inPlayCards[i].BattleCardView.InitializeBattleCardIcon(inPlayCards[i], inPlayCards[i].Skills));
				vfx.Register(inPlayCards[i].BattleCardView.ShowBattleCardIcon());
			}

			return vfx;
		}

		public void Pause()
		{
		}
	}

	/// <summary>
	/// 復帰時にマリガン前のフェイズを再生するネットワークフェイズ
	/// </summary>
	public class RecoveryNetworkBeforeSubmitMulliganPhase : NetworkMulliganPhase
	{
		public RecoveryNetworkBeforeSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender)
			: base(networkBattleMgr, networkBattleSender)
		{
		}

		public override VfxBase Setup()
		{
			// 復帰時にマリガン後の演出を再生したくない.
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += ReceivePlayerMulligan;
			return base.Setup();
		}

		public override VfxBase Teardown()
		{
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= ReceivePlayerMulligan;
			return base.Teardown();
		}
	}

	/// <summary>
	/// 復帰時にマリガン後のフェイズを再生するネットワークフェイズ
	/// </summary>
	public class RecoveryNetworkAfterSubmitMulliganPhase : RecoveryNetworkBeforeSubmitMulliganPhase
	{
		public RecoveryNetworkAfterSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender)
			: base(networkBattleMgr, networkBattleSender)
		{
		}

		public override VfxBase Setup()
		{
			// base.Setup still runs for the subscription and the base setup work, but its effect
			// is thrown away, so nothing is played.
			base.Setup();
			return NullVfx.GetInstance();
		}

		public override VfxBase Teardown()
		{
			// Likewise, the unsubscription and base teardown still run while their effect is
			// dropped.
			base.Teardown();
			return NullVfx.GetInstance();
		}
	}
	
	/// <summary>
	/// 中断復帰用 バトルMainフェイズを実行するフェイズクリエイターの基底
	/// </summary>
	public class RecoveryBattleMainPhaseCreatorBase : PhaseCreatorBase
	{
		protected readonly IRecoveryManager _recoveryManager;

		/// <summary>
		/// Protected, so only subclasses that supply CreateFirstPhase are built.
		/// </summary>
		protected RecoveryBattleMainPhaseCreatorBase(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
			: base(battleMgr)
		{
			_recoveryManager = recoveryManager;
		}

		public override IPhase CreateOpeningPhase()
		{
			// FillBattleLogManagerを呼んでいない.
			var battleLogManager = CreateBattleLogManager();
			return new RecoveryAfterMulliganPhase(_recoveryManager, _battleMgr, () => new MainPhase(_battleMgr, battleLogManager));
		}

		public override IPhase CreateMainPhase()
		{
			// RecoveryAfterMulliganPhaseの中に含まれている.
			return null;
		}
	}
	
	/// <summary>
	/// 中断 復帰時にバトルMainフェイズを実行するフェイズクリエイター（シングルバトル）
	/// </summary>
	public class RecoverySingleBattleMainPhaseCreator : RecoveryBattleMainPhaseCreatorBase
	{
		public RecoverySingleBattleMainPhaseCreator(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
			: base(battleMgr, recoveryManager)
		{
		}

		public override IPhase CreateFirstPhase()
		{
			return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
		}
	}

	/// <summary>
	/// 中断復帰用 マリガンフェイズを実行するフェイズクリエイターの基底
	/// </summary>
	public class RecoveryBattleMulliganPhaseCreatorBase : PhaseCreatorBase
	{
		protected readonly IRecoveryManager _recoveryManager;

		public RecoveryBattleMulliganPhaseCreatorBase(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
			: base(battleMgr)
		{
			_recoveryManager = recoveryManager;
		}

		public override IPhase CreateOpeningPhase()
		{
			// The log manager is created even though the value is not kept here.
			CreateBattleLogManager();
            // マリガン前の中断復帰は、マリガン前の途中から再開する
            return new RecoveryBeforeMulliganPhase(_recoveryManager, _battleMgr);
		}
	}

	/// <summary>
	/// 中断 復帰時にマリガンフェイズを実行するフェイズクリエイター（シングルバトル）
	/// </summary>
	public class RecoverySingleBattleMulliganPhaseCreator : RecoveryBattleMulliganPhaseCreatorBase
	{
		public RecoverySingleBattleMulliganPhaseCreator(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
			: base(battleMgr, recoveryManager)
		{
		}

		public override IPhase CreateFirstPhase()
		{
			return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
		}
	}

	/// <summary>
	/// 中断 復帰時にマリガンフェイズを実行するフェイズクリエイター（ネットワークバトル）
	/// </summary>
	public class RecoveryNetworkBattleMulliganPhaseCreator : NetworkBattlePhaseCreator
	{
		public RecoveryNetworkBattleMulliganPhaseCreator(NetworkBattleManagerBase battleMgr)
			: base(battleMgr)
		{
		}

		public override IPhase CreateMulliganPhase()
		{
			// Uses the recovery mulligan phase that adds the player mulligan subscription.
			return new RecoveryNetworkBeforeSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
		}
	}

	/// <summary>
	/// 中断 復帰時にバトルMainフェイズを実行するフェイズクリエイター（ネットワークバトル）
	/// </summary>
	public class RecoveryNetworkBattleMainPhaseCreator : NetworkBattlePhaseCreator
	{
		public RecoveryNetworkBattleMainPhaseCreator(NetworkBattleManagerBase battleMgr)
			: base(battleMgr)
		{
		}

		public override IPhase CreateMulliganPhase()
		{
			// After-submit variant: same subscriptions as the before-submit phase, but it plays no
			// setup or teardown effect.
			return new RecoveryNetworkAfterSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
		}
	}
}
