using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	/// <summary>
	/// The evolve drag: from the evolve icon the player drags onto one of their cards in play. A
	/// release over a card that may evolve picks it; with the evolve confirmation on, the confirm
	/// panel decides next, otherwise the evolve goes on to its target choice.
	/// </summary>
	public class EvolutionTouchProcessor : ITouchProcessor
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly BattlePlayer _battlePlayer;
		protected readonly InputMgr _inputMgr;
		protected readonly IBattleResourceMgr _resourceMgr;
		protected readonly bool _isDetailPanelEvolution;

		private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
		private BattleCardBase _focusedCard;
		private bool _isStopSelect;

		public event Func<BattleCardBase, VfxBase> OnFocusTarget;
		public event Func<BattleCardBase, VfxBase> OnUnfocusTarget;
		public event Func<BattleCardBase, VfxBase> OnSelectTarget;
		public event Action OnNotSelectTarget;
		public event Func<VfxBase> OnAfterEvolveDragSelect;

		public EvolutionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, IBattleResourceMgr resourceMgr, bool isDetailPanelEvolution,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc)
		{
			_battleMgr = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_inputMgr = inputMgr;
			_resourceMgr = resourceMgr;
			_isDetailPanelEvolution = isDetailPanelEvolution;
			_getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
		}

		/// <summary>The drag no longer picks a card (the turn has moved on).</summary>
		public void SetStopSelectFlag()
		{
			_isStopSelect = true;
		}

		/// <summary>Marks the cards that may be chosen and tells the player to choose.</summary>
		public virtual VfxBase ShowEvolutionMessage()
		{
			return new EvolutionShowMessageVfx(_battleMgr);
		}

		public VfxBase Start()
		{
			_battlePlayer.PlayerBattleView.IsEvolutionStart = true;
			return ShowEvolutionMessage();
		}

		public VfxBase Update(float dt, Camera camera)
		{
			if (_isStopSelect)
			{
				return NullVfx.GetInstance();
			}
			var targets = _battlePlayer.InPlayCards.Where(c => c.BattleCardView.Collider != null).ToList();
			var focusedObject = OldTouchControl.FindTouchPositionObject(targets.Select(c => c.BattleCardView.Collider.gameObject), camera);
			var focusedCard = focusedObject == null ? null : targets.FirstOrDefault(c => c.BattleCardView.Collider.gameObject == focusedObject);
			if (focusedCard == _focusedCard)
			{
				return NullVfx.GetInstance();
			}
			var vfx = SequentialVfxPlayer.Create();
			if (_focusedCard != null)
			{
				vfx.Register(OnUnfocusTarget.GetAllFuncVfxResults(_focusedCard));
			}
			_focusedCard = focusedCard;
			if (_focusedCard != null)
			{
				vfx.Register(OnFocusTarget.GetAllFuncVfxResults(_focusedCard));
			}
			return vfx;
		}

		/// <summary>The drag ends once the button is let go, or when the turn has moved on.</summary>
		public bool CheckIsEnd()
		{
			return _isStopSelect || !_inputMgr.IsPress();
		}

		public VfxWith<ITouchProcessor> End()
		{
			_battlePlayer.PlayerBattleView.IsEvolutionStart = false;
			var card = _focusedCard;
			_focusedCard = null;
			if (_isStopSelect || card == null || !card.IsOnField || !card.SelfBattlePlayer.CanEvolution(card, false))
			{
				if (OnNotSelectTarget != null)
				{
					OnNotSelectTarget();
				}
				_battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
				return new VfxWith<ITouchProcessor>(new EvolutionHideMessageVfx(_battleMgr, _resourceMgr));
			}

			var vfx = SequentialVfxPlayer.Create(OnSelectTarget.GetAllFuncVfxResults(card));
			ITouchProcessor next;
			if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE))
			{
				next = new EvolutionDecideTouchProcessor(_battleMgr, _battlePlayer, _battleMgr.OperateMgr, card,
					_battleMgr.BackGround.SetShaderGlobalColorBG, _inputMgr, _resourceMgr,
					_getSkillTargetSelectTouchProcessorFunc, () => OnAfterEvolveDragSelect.GetAllFuncVfxResults());
			}
			else
			{
				var skills = OperateMgr.GetSelectTypeSkill(card, true).ToList();
				next = new CheckEvolutionCardProcessor(_battleMgr, card, _inputMgr, skills,
					_getSkillTargetSelectTouchProcessorFunc, null, () => OnAfterEvolveDragSelect.GetAllFuncVfxResults());
				vfx.Register(new EvolutionHideMessageVfx(_battleMgr, _resourceMgr));
			}
			return new VfxWith<ITouchProcessor>(vfx, next);
		}
	}
}
