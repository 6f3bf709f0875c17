/*
 * Fires a one-shot reflection effect just in front of a card mesh and starts the looping
 * protection effect on it, ending at once. The loop is started without checking for a running one.
 */
using Wizard.Battle.Model;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 反撃を行う際のエフェクトVFX
	/// </summary>
	public class StartReflectionVfx : VfxBase
	{
		private readonly GameObject m_cardMesh;
		private readonly static Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0f, 0f, -0.01f);

		public StartReflectionVfx( GameObject cardMesh )
		{
			m_cardMesh = cardMesh;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.STT_ACT_REFLECTION_1, m_cardMesh.transform.position + EFFECT_OFFSET_FROM_MESH );
			GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh );
			IsEnd = true;
		}
	}
}
