using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Puts a lifted card's wrap object back down on the field.
	/// </summary>
	public class FallToGroundVfx : SequentialVfxPlayer
	{
		private const float FALL_TIME = 0.1f;

		public FallToGroundVfx(GameObject cardWrapObject)
		{
			if (BattleMgrBase.GetIns().IsRecovery || cardWrapObject == null)
			{
				return;
			}
			Register(InstantVfx.Create(() =>
			{
				iTween.MoveTo(cardWrapObject, iTween.Hash("z", 0f, "time", FALL_TIME, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			}));
			Register(WaitVfx.Create(FALL_TIME));
		}
	}
}
