/*
 * Tutorial target selection that accepts only cards allowed by the current tutorial action.
 * CheckIsEnd waits for a release on an allowed card while the view is touchable. End then commits
 * the target and hands off directly. Otherwise End cancels the selection and returns no next
 * processor.
 */
using System.Collections.Generic;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class TutorialSkillTargetSelectTouchProcessor : SkillTargetSelectTouchProcessor
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public TutorialSkillTargetSelectTouchProcessor(TutorialBattleMgrBase tutorialBattleMgr, BattleCardBase actCard, InputMgr inputMgr,
			List<SkillBase> selectSkills, VfxMgr predictionVfxMgr, List<BattleCardBase> selectCards, bool isEvolve) 
			: base(tutorialBattleMgr, actCard, inputMgr, selectSkills, predictionVfxMgr, selectCards, isEvolve)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		public override VfxWith<ITouchProcessor> End()
		{
			// Unlike the base End, this never chains another target-select instance; it always
			// hands off after one target.
			if (IsCardCurrentSpellSelectTarget(_selectedCard))
			{
				var selectVfx = _operateMgr.BattleCardSelect(_actCard, _selectedCard);
				var afterSelectProcessor = CreateAfterSelectTouchProcessor();
				EnableTurnEndButton(); // ボタンを押せるように
				return new VfxWith<ITouchProcessor>(selectVfx, afterSelectProcessor);
			}
			else
			{
				_operateMgr.SelectCancel(_actCard, false);
				return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
			}
		}

		public override bool CheckIsEnd()
		{
			// All three conditions must hold in the same frame for selection to end.
			return _inputMgr.IsUp() && IsCardCurrentSpellSelectTarget(_selectedCard) && _battlePlayer.PlayerBattleView.IsTouchable();
		}

		private bool IsCardCurrentSpellSelectTarget(BattleCardBase selectedCard)
		{
			// A card qualifies if the current tutorial action allows selecting it as either a self
			// or an enemy target.
			return selectedCard != null && (
					_tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_SELF)
					|| _tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_ENEMY));
		}
	}
}
