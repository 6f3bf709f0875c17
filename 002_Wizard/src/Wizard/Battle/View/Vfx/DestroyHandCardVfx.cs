/*
 * Builds the destruction of a card in hand as registered steps: the break effect and destroy sound
 * together, then hiding the card, removing it from the hand and parenting it under the cemetery,
 * then unloading its resources.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// カード破壊VFX 手札のカード破壊時に使用する
	/// The card breaks where it stands in the hand, leaves the hand and goes to the cemetery.
	/// </summary>
	public class DestroyHandCardVfx : DestroyVfx
	{
		public DestroyHandCardVfx(BattleCardView targetToDestroyView, BattleCardBase.DeathTypes deathTypes,
			BattlePlayerBase battlePlayerBase, Resource.IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// Recovery skips only the effect and sound; the card is still moved out of the hand.
			if (!BattleMgrBase.GetIns().IsRecovery)
			{
				var fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
				RegisterToMainVfx(ParallelVfxPlayer.Create(
					new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToDestroyView.Transform),
					InstantVfx.Create(() => PlayDestroySE(deathTypes))));
			}

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.HideHandCardInfo();
				targetToDestroyView.GameObject.SetActive(false);
				battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView, HandViewBase.REARRANGE_TIME);
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
			}));
			// Unloading is registered last, after the card has left the hand view.
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}
