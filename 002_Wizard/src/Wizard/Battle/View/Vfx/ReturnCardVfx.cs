using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Cards going back from the field to their owners' hands: each leaves its slot with the
	/// return effect, takes its hand face again and joins the hand; the opponent's come back face
	/// down and its hand is mixed.
	/// </summary>
	public class ReturnCardVfx : SequentialVfxPlayer
	{
		private const float RETURN_TIME = 0.3f;

		public ReturnCardVfx(IList<BattleCardBase> selfCards, IList<BattleCardBase> opponentCards, Resource.IBattleResourceMgr resourceMgr)
		{
			var cards = selfCards.Concat(opponentCards).Where(c => c.IsInHand).ToList();
			if (cards.Count == 0)
			{
				return;
			}

			var returnVfx = ParallelVfxPlayer.Create();
			foreach (var card in cards)
			{
				var returned = card;
				var view = returned.BattleCardView;
				returnVfx.Register(InstantVfx.Create(() =>
				{
					var player = returned.SelfBattlePlayer;
					if (!BattleMgrBase.GetIns().IsRecovery && view.Transform != null)
					{
						GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_RETURN_1, view.Transform.position, null);
					}
					player.BattleView.InPlayView.RemoveCardFromView(view, RETURN_TIME);
					view.isHiddenFromInPlayView = false;
					if (view.CardTemplate != null)
					{
						if (view.CardTemplate.CardNormalTemp != null)
						{
							view.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
						}
						if (view.CardTemplate.FieldNormalMeshTemp != null)
						{
							view.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
						}
					}
					player.HandControl.AttachCardView(view);
					player.BattleView.HandView.AddCardToView(view, RETURN_TIME);
				}));
				returnVfx.Register(view.ResetCardView(returned.BaseParameter));
				returnVfx.Register(view.ShowHandCardInfo(false));
			}
			Register(returnVfx);
			Register(WaitVfx.Create(RETURN_TIME));

			var opponentReturned = cards.Where(c => !c.IsPlayer).ToList();
			if (opponentReturned.Count > 0)
			{
				Register(HandViewBase.CreateHideCardMeshesVfx(opponentReturned));
				Register(opponentReturned[0].SelfBattlePlayer.BattleView.HandView.ShuffleHand());
			}
		}
	}
}
