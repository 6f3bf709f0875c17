/*
 * Stops the looping protection effect on a card mesh, the same loop that StartReflectionVfx and
 * ProtectionClassStartVfx start, ending at once.
 */
using Wizard.Battle.Model;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 反撃を停止する処理
	/// </summary>
	public class StopReflectionVfx : VfxBase
	{			
		private readonly GameObject m_cardMesh;

		public StopReflectionVfx( GameObject cardMesh )
		{
			m_cardMesh = cardMesh;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgrIns().StopBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh );
			IsEnd = true;
		}
	}
}
