/*
 * Builds the banish of a card in hand as steps registered in order with DestroyVfx: the vanish
 * effect, then hiding the card, pulling it from the hand and parenting it under the banish area,
 * then unloading its resources.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// カード消滅VFX 手札のカードが消滅する時に使用する
	/// The card vanishes from the hand and goes to the banish area.
	/// </summary>
	public class BanishHandVfx : DestroyVfx
	{
		public BanishHandVfx(BattleCardView targetToBanishView, BattleCardBase.DeathTypes deathTypes,
			BattlePlayerBase battlePlayerBase, Resource.IBattleResourceMgr resourceMgr)
			: base(targetToBanishView, resourceMgr)
		{
			if (!BattleMgrBase.GetIns().IsRecovery)
			{
				var fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToBanishView);
				RegisterToMainVfx(new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToBanishView.Transform));
			}

			// This part also runs during recovery, when the effect is skipped, so the card still
			// ends in the banish area.
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToBanishView.HideHandCardInfo();
				targetToBanishView.GameObject.SetActive(false);
				battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToBanishView, HandViewBase.REARRANGE_TIME);
				targetToBanishView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;
			}));
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}
