/*
 * Enemy view built with no battle player, whose hand, field and play-queue views are null
 * implementations and whose target selection and attack preparation return NullVfx without acting.
 */
using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View {
	public class NullEnemyBattleView : BattleEnemyView {
		/// <summary>
		/// The base is given null, so this constructor assigns the sub-views itself. The overridden
		/// factories avoid the base versions, which read _battlePlayer.BattleCamera.
		/// </summary>
		public NullEnemyBattleView() : base(null) {
			HandView = CreateHandView(null);
			InPlayView = new NullInPlayView();
			PlayQueueView = CreatePlayQueueView();
		}

		/// <summary>
		/// Unlike the base, no enemy AI is called.
		/// </summary>
		public override VfxBase StartShowSelect(bool isOnField, BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol) {
			return NullVfx.GetInstance();
		}

		public override VfxBase PrepareCardsForAttackSequenceVfx(
				BattleCardView attackInitiator,
				BattleCardView attackTarget) {
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The gameObject argument is ignored; a NullHandView is always returned.
		/// </summary>
		protected override HandViewBase CreateHandView(UnityEngine.GameObject gameObject) {
			return new NullHandView();
		}
		
		protected override InPlayViewBase CreateInPlayView(UnityEngine.GameObject gameObject) {
			return new NullInPlayView();
		} 

		protected override PlayQueueViewBase CreatePlayQueueView() {
			return new NullPlayQueueView(null);
		}
	}
}
