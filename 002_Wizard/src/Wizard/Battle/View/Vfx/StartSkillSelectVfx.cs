using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Opens a target choice: the background dims, the other cards' attack glows go out, and the
	/// cards that may be chosen lift with a frame (cards in play) or rise out of the hand. OnStart
	/// is raised once everything is in place. StopSkillSelectVfx undoes it.
	/// </summary>
	public class StartSkillSelectVfx : SequentialVfxPlayer
	{
		/// <summary>Local z a card in play lifts to while it may be chosen.</summary>
		private const float SELECT_LIFT_Z = -40f;
		private const float SELECT_MOVE_TIME = 0.2f;

		private readonly IList<BattleCardBase> _targetCards;
		private readonly bool _isHandHidden;

		public event Action OnStart;

		public StartSkillSelectVfx(IList<BattleCardBase> targetCards, bool isHandHidden)
		{
			_targetCards = targetCards;
			_isHandHidden = isHandHidden;

			Register(InstantVfx.Create(() =>
			{
				if (_targetCards.Count > 0 && _targetCards[0].BattleCardView.m_BackGround != null
					&& _targetCards[0].BattleCardView.m_BackGround.SetShaderGlobalColorBG != null)
				{
					_targetCards[0].BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();
				}
				foreach (var card in BattleMgrBase.GetIns().BattlePlayer.ClassAndInPlayCardList)
				{
					if (card.BattleCardView.BattleCardIconAnimations != null)
					{
						card.BattleCardView.BattleCardIconAnimations.StopAttackEffect();
					}
				}
			}));
			Register(ShowSelectFrames());
			Register(WaitVfx.Create(SELECT_MOVE_TIME));
			Register(InstantVfx.Create(() =>
			{
				if (OnStart != null)
				{
					OnStart();
				}
			}));
		}

		private VfxBase ShowSelectFrames()
		{
			return InstantVfx.Create(() =>
			{
				foreach (var card in _targetCards)
				{
					var view = card.BattleCardView;
					if (view.IsNullView)
					{
						continue;
					}
					if (card.IsInHand)
					{
						view.ShowInHandFrameEffect(true);
						if (_isHandHidden && view.GameObject != null)
						{
							iTween.MoveTo(view.GameObject, iTween.Hash("y", view.Transform.localPosition.y + 40f, "time", SELECT_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
						}
						continue;
					}
					view.ShowInPlayFrameEffect(true);
					if (!card.IsClass && view.CardWrapObject != null)
					{
						iTween.MoveTo(view.CardWrapObject, iTween.Hash("z", SELECT_LIFT_Z, "time", SELECT_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
					}
				}
			});
		}
	}
}
