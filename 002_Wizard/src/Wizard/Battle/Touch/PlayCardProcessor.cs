/*
 * Commits a card play as the last step of a touch chain. Start and Update do nothing and return an
 * empty effect, and CheckIsEnd always returns true. End registers the unfocus effects with the
 * prediction manager and sequences the effect from OperateMgr.PlayCard. It returns no next
 * processor. SetCardProcessor creates it without a card list, and SkillTargetSelectTouchProcessor
 * creates it with the targets it collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	/// <summary>
	/// カードプレイ用
	/// </summary>
	public class PlayCardProcessor : ITouchProcessor
	{
		protected BattleCardBase _selectedCard;
		protected InputMgr _inputMgr;

		private readonly VfxMgr _predictionVfxMgr;
		private readonly OperateMgr _operateMgr;

		private readonly BattleCardBase _actCard;

		private List<BattleCardBase> _selectedCards;
		private bool _isEvol;

		// イベント
		public event Func<BattleCardBase, BattleCardBase, VfxBase> OnFocusTarget;
		public event Func<VfxBase> OnUnfocusTarget;

		public PlayCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr,
			List<SkillBase> selectSkills, VfxMgr predictionVfxMgr, List<BattleCardBase> selectCards = null
		)
		{
			_operateMgr = battleMgr.OperateMgr;
			_actCard = actCard;
			_inputMgr = inputMgr;
			_predictionVfxMgr = predictionVfxMgr;
			// selectCards stays null when SetCardProcessor builds this instance, and it is
			// forwarded unchanged to PlayCard.
			_selectedCards = selectCards;
		}
		#region ITouchProcessor メソッド

		public VfxBase Start()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}

		public VfxWith<ITouchProcessor> End()
		{
			SequentialVfxPlayer endSequence = SequentialVfxPlayer.Create();

			// The unfocus effects go to the prediction manager, not into the returned sequence, so
			// they play independently of the play effect.
			_predictionVfxMgr.RegisterSequentialVfx(OnUnfocusTarget.GetAllFuncVfxResults());
			endSequence.Register(_operateMgr.PlayCard(_actCard, true, _selectedCards, isEvol: _isEvol));

			// A null next processor ends the touch chain here.
			return new VfxWith<ITouchProcessor>(endSequence, null);
		}

		#endregion

		public virtual bool CheckIsEnd()
		{
			return true;
		}
	}
}
