using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Turns the card detail panel over to close it; once turned, the player view hears that the
	/// turn is over.
	/// </summary>
	public class ReverseCardVfx : SequentialVfxPlayer
	{
		private const float REVERSE_TIME = 0.2f;

		public ReverseCardVfx(GameObject detailObject)
		{
			Register(InstantVfx.Create(() =>
			{
				if (detailObject != null)
				{
					iTween.RotateBy(detailObject, iTween.Hash("y", 0.5f, "time", REVERSE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				}
			}));
			Register(WaitVfx.Create(REVERSE_TIME));
			Register(InstantVfx.Create(() =>
			{
				if (detailObject != null)
				{
					iTween.Stop(detailObject);
					detailObject.transform.localRotation = Quaternion.identity;
					detailObject.SetActive(false);
				}
				BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.DetailReverseOver();
			}));
		}
	}
}
