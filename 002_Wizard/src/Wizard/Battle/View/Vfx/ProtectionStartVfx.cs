/*
 * Starts or recolours the looping protection effect on a card's wrap object, tinted by protection
 * type, and ends at once. A running loop is reused, so repeated calls change only its color and
 * never start a second loop.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ProtectionStartVfx : VfxBase
	{
		private BattleCardView _cardView = null;
		private readonly ProtectionColorType _colorType;
		private static readonly Color[] PROTECTION_EFFECT_COLOR =
		{
			Global.PROTECTION_COLOR_DAMAGE_CUT,
			Global.PROTECTION_COLOR_INDESTRUCTIBLE,
			Global.PROTECTION_COLOR_MULTI_INVALID,
			Global.PROTECTION_COLOR_DAMAGE_REFLECTION,
		};

		public ProtectionStartVfx( BattleCardView cardView, ProtectionColorType colorType )
		{
			_cardView = cardView;
			_colorType = colorType;
		}

		public override void Play()
		{
			Effect buffer = GameMgr.GetIns().GetEffectMgrIns().CheckPlayBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_1 , _cardView.CardWrapObject );
			if( null == buffer ) {
				buffer = GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.STT_LOOP_PROTECTION_1, _cardView.CardWrapObject );
			}
			// Indexed by the enum value, so the array order must follow ProtectionColorType.
			Color color = PROTECTION_EFFECT_COLOR[ (int)_colorType ];
			MotionUtils.ChangeParticleSystemColor( buffer.GetGameObjIns(), color );
			IsEnd = true;
		}
	}
}
