/*
 * Enemy-side battle view that supplies the enemy's scene object names and enemy-specific hand,
 * field and play-queue views to the shared player view base. Target selection is handed to the
 * enemy AI instead of shown on screen. During recovery it rebuilds the hand in three stages:
 * resource loads, card reattachment, then a shuffle. After the base turn-start recovery it hides
 * the player's turn-end button and starts the AI. Attacks lift the cards involved toward the
 * camera unless recovery is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View {
	public class BattleEnemyView : BattlePlayerViewBase {
		public BattleEnemyView(BattleEnemy battlePlayer) : base(battlePlayer) {}

		/// <summary>
		/// Names of the scene objects the base class looks up for the enemy's hand, field, cemetery
		/// and banish areas.
		/// </summary>
		protected override string HandDeckObjectName { get { return "EHandDeck"; } }
		protected override string InPlayCardObjectName { get { return "EFieldCard"; } }
		protected override string CemeteryObjectName { get { return "EnemySemetary"; } }
		protected override string BanishObjectName { get { return "EnemyBanish"; } }

		public override GameObject PpIcon {
			// Looked up again on every access under PPPanel in the 3D container.
			get { return m_battle3DContainer.transform.FindChild("PPPanel").FindChild("PPIcon").gameObject; }
		}

		public override GameObject PpMaxIcon {
			get { return m_battle3DContainer.transform.FindChild("PPPanel").FindChild("PPMaxLabel").gameObject; }
		}

		public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer) {
			base.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);

			// Runs after the base setup so this fixed enemy position overrides whatever the base
			// placed.
			CommonPanel.transform.localPosition = new Vector3(-140.0f, 160.0f, 0.0f);
		}

		public override VfxBase StartShowSelect(bool isOnField, BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol) {
			// With no enemy AI, nothing selects a target; either way there is no selection effect
			// to play.
			if(BattleMgr._EnemyAI != null) {
				BattleMgr._EnemyAI.SelectSkillTarget(actCard, skill, selectableCards, isEvol);
			}

			return NullVfx.GetInstance();
		}

		public override VfxBase RecoveryInHandCards() {
			// All resource loads run in parallel first. After them, each card's instant attach
			// step runs, and the hand shuffle runs last.
			var parallelVfxPlayer = ParallelVfxPlayer.Create();
			var mainSequential = ParallelVfxPlayer.Create();
			foreach(BattleCardBase card in _battlePlayer.HandCardList) {
				var cardView = card.BattleCardView;
				cardView.GameObject.SetActive(true);

				parallelVfxPlayer.Register(card.LoadResource());

				var sequentialVfxPlayer = SequentialVfxPlayer.Create();
				sequentialVfxPlayer.Register(
					InstantVfx.Create(() => {
						// スキル演出の関係で一時的に表示順位をHandタグのレイヤーにしておく。
						// 演出終了後の_refHandView.AttachCardView(cardView)で戻る。
						MotionUtils.SetLayerAll(cardView.GameObject, 10);
						// Layer 10 is set before the card is added back to the hand view and
						// reattached to hand control.
						HandView.AddCardToView(cardView, 0.01f);	// NOTE カードを再構成して初期位置へ
						_battlePlayer.HandControl.AttachCardView(cardView);
					})
				);
				mainSequential.Register(sequentialVfxPlayer);
			}
			var shuffleVfx = HandView.ShuffleHand();
			return SequentialVfxPlayer.Create(parallelVfxPlayer, mainSequential, shuffleVfx);
		}

		public override VfxBase RecoveryTurnStart() {
			// The base recovery effect runs first; the AI starts only after it, with isRecovery
			// set to false.
			var baseVfx = base.RecoveryTurnStart();
			var enemyAIVfx = InstantVfx.Create(() => {
				BattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
				BattleMgr._EnemyAI.ExecuteEnemyAI(isRecovery: false);
			});
			return SequentialVfxPlayer.Create(baseVfx, enemyAIVfx);
		}

		public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget) {
			var cardFloatUpwardsVfx = InstantVfx.Create(() => {
				// Lifts the attacker, and also the target when it can be moved, to local z -100
				// over 0.1 seconds. The 0.1-second wait that follows gives the tween time to
				// finish before the next step.
				FloatCardUpwardsDuringAttack(attackInitiator, timeToReachTopPosition:0.1f);
				if(AttackSelectControl.IsCardTranslatable(attackTarget)) {
					FloatCardUpwardsDuringAttack(attackTarget, timeToReachTopPosition:0.1f);
				}
			});
			return SequentialVfxPlayer.Create(cardFloatUpwardsVfx, WaitVfx.Create(seconds:0.1f));
		}

		private void FloatCardUpwardsDuringAttack(
				BattleCardView cardInvolvedInAttack,
				float timeToReachTopPosition) {
			// Recovery skips the tween, so card positions are left untouched.
			if(BattleMgrBase.GetIns().IsRecovery) { return; }
			iTween.MoveTo(cardInvolvedInAttack.CardWrapObject, iTween.Hash(
				"z", -100f,
				"time", timeToReachTopPosition,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));
		}

		/// <summary>
		/// The enemy's queue is always force-cleared.
		/// </summary>
		public override void ClearPlayQueue() {
			PlayQueueView.ForceClearPlayQueue();
		}

		public override void ShowCommonPanel() {
			CommonPanel.SetActive(true);
		}

		/// <summary>
		/// Factory overrides the base calls to build the enemy-specific sub-views.
		/// </summary>
		protected override AttackSelectControl CreateAttackSelectControl() {
			return new EnemyAttackSelectControl();
		}

		protected override HandViewBase CreateHandView(GameObject gameObject) {
			return new EnemyHandView(gameObject, _battlePlayer.BattleCamera);
		}
		
		protected override PlayQueueViewBase CreatePlayQueueView() {
			return new EnemyPlayQueueView(_battlePlayer.BattleCamera);
		}
		
		protected override InPlayViewBase CreateInPlayView(GameObject gameObject) {
			return new EnemyInplayView(gameObject);
		}
	}
}
