/*
 * Stops the looping protection effect on a class card mesh, the loop that ProtectionClassStartVfx
 * starts, ending at once.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ProtectionClassStopVfx : VfxBase
	{
		private GameObject _cardMesh = null;

		public ProtectionClassStopVfx(GameObject cardView)
		{
			_cardMesh = cardView;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_2, _cardMesh );
			IsEnd = true;
		}
	}
}
