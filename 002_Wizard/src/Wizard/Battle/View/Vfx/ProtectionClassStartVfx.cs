/*
 * Shows the looping protection effect on a class card mesh, tinted by protection type, and ends
 * within one Play call. A loop already on the mesh is only recoloured. Otherwise the loop is
 * started, and for damage reflection a one-shot reflection effect is first fired just in front of
 * the mesh.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ProtectionClassStartVfx : VfxBase
	{
		private GameObject _cardMesh = null;
		private readonly ProtectionColorType _colorType;
		private readonly static Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0f, 0f, -0.01f);
		private static readonly Color[] PROTECTION_EFFECT_COLOR =
		{
			Global.PROTECTION_COLOR_DAMAGE_CUT,
			Global.PROTECTION_COLOR_INDESTRUCTIBLE,
			Global.PROTECTION_COLOR_MULTI_INVALID,
			Global.PROTECTION_COLOR_DAMAGE_REFLECTION,
		};

		public ProtectionClassStartVfx(GameObject cardMesh, ProtectionColorType colorType)
		{
			_cardMesh = cardMesh;
			_colorType = colorType;
		}

		public override void Play()
		{
			EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgrIns();
			// The color array is indexed by the enum value, so its order must follow
			// ProtectionColorType, and values beyond its four entries would throw.
			Color color = PROTECTION_EFFECT_COLOR[ (int)_colorType ];

			Effect buffer = effectMgr.CheckPlayBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_2 , _cardMesh );
			if( null == buffer )
			{
				if( ProtectionColorType.DamageReflection == _colorType )
				{
					Effect reflection = effectMgr.Start( EffectMgr.EffectType.STT_ACT_REFLECTION_1, _cardMesh.transform.position + EFFECT_OFFSET_FROM_MESH );
					MotionUtils.ChangeParticleSystemColor( reflection.GetGameObjIns(), color );
				}
				buffer = effectMgr.StartBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_2, _cardMesh );
			}
			MotionUtils.ChangeParticleSystemColor( buffer.GetGameObjIns(), color );
			IsEnd = true;
		}
	}
}
