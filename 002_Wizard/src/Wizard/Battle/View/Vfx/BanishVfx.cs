/*
 * Runs a banish as steps in order: outside recovery, the destroy effect and its sound play on the
 * card; the card then hides and leaves the in-play view, and after 0.1 s it moves under the banish
 * area before its resources are freed.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// カード消滅VFX 場のカードが消滅する時に使用する
	/// The card vanishes from its slot; the others close up and it goes to the banish area.
	/// </summary>
	public class BanishVfx : DestroyVfx
	{
		public BanishVfx(BattleCardView targetToBanishView, BattleCardBase.DeathTypes deathTypes,
			BattlePlayerBase battlePlayerBase, Resource.IBattleResourceMgr resourceMgr)
			: base(targetToBanishView, resourceMgr)
		{
			// While recovering, only the effect is skipped; the card still leaves the field.
			if (!BattleMgrBase.GetIns().IsRecovery)
			{
				var fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToBanishView);
				RegisterToMainVfx(new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToBanishView.Transform));
			}

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToBanishView.GameObject.SetActive(false);
				battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToBanishView, 0.1f);
			}));
			// Same 0.1 s as the close-up above, so the move follows it.
			RegisterToMainVfx(WaitVfx.Create(0.1f));
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToBanishView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;
			}));
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}
