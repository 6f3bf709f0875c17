using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A card summoned onto a full field shows for a moment beside the last slot (the
	/// overflowIndex-th place past it) with its summon effect; it does not join the field.
	/// </summary>
	public class SummonOverflowCardInPlayVfx : SequentialVfxPlayer
	{
		private const float SHOW_TIME = 0.3f;

		public SummonOverflowCardInPlayVfx(BattleCardBase pickCard, int overflowIndex, Resource.IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
		{
			var view = pickCard.BattleCardView;
			Register(InstantVfx.Create(() =>
			{
				if (view.GameObject == null)
				{
					return;
				}
				var inPlayView = pickCard.SelfBattlePlayer.BattleView.InPlayView;
				view.Transform.localPosition = inPlayView.GetPositionInView(inPlayView.CardViewList.Count + overflowIndex, false);
				view.Transform.localRotation = Quaternion.identity;
				view.Transform.localScale = Vector3.one;
				view.GameObject.SetActive(true);
				view.UpdateParameterView(pickCard.Atk, pickCard.Life, pickCard.Cost, pickCard.GetName(), true, BattleMgrBase.GetIns().IsRecovery && view.HandParam != null);
			}));
			if (summonEffect != null)
			{
				Register(summonEffect);
			}
			if (!BattleMgrBase.GetIns().IsRecovery)
			{
				Register(WaitVfx.Create(SHOW_TIME));
			}
			// Then it leaves the board, as the rules put it out of play.
			Register(new DestroyOverflowCard(view, pickCard.SelfBattlePlayer, resourceMgr));
		}
	}
}
