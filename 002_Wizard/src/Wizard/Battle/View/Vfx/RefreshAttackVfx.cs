/*
 * Refreshes a card's attack figure in three places. The field label is rescaled and recoloured;
 * the hand card label and the hand parameter label are only rescaled. Each label is looked up when
 * Play runs, giving null when the template or hand parameters are absent. The static color rules
 * are shared with RefreshHealthVfx.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// パラメータUIを一新するVfx
	/// </summary>
	public class RefreshAttackVfx : VfxBase
	{
		private enum RefreshTarget
		{
			InField,
			InHand,
			InHandParam,
			/// <summary>
			/// Max is a count sentinel that sizes the array and bounds the Play loop.
			/// </summary>
			Max
		}
		
		private RefreshCardParamBase[] _refresh;

		public RefreshAttackVfx(
			IBattleCardView _targetCardView,
			int _currentAtk, int _maxAtk, int _baseAtk,
			bool forceUpdate = false )
		{
			_refresh = new RefreshCardParamBase[ (int)RefreshTarget.Max ];
			_refresh[ (int)RefreshTarget.InField ] = new RefreshCardParamScaleColor(
				() => _targetCardView.CardTemplate != null ? _targetCardView.CardTemplate.AtkLabelTemp : null,
				_currentAtk,
				_maxAtk,
				_baseAtk,
				forceUpdate,
				GetParameterTextColor,
				GetParameterAttackFrameColor );
			_refresh[ (int)RefreshTarget.InHand ] = new RefreshCardParamScale(
				() => _targetCardView.CardTemplate != null ? _targetCardView.CardTemplate.NormalAtkLabelTemp : null,
				_currentAtk,
				forceUpdate );
			_refresh[ (int)RefreshTarget.InHandParam ] = new RefreshCardParamScale(
				() => _targetCardView.HandParam != null ? _targetCardView.HandParam._attackLabel : null,
				_currentAtk,
				forceUpdate );
		}

		public override void Play()
		{
			for( int i = 0; i < (int)RefreshTarget.Max; ++i ) {
				_refresh[ i ].Exec();
			}
			IsEnd = true;
		}

		/// <summary>
		/// Checks run in order, so falling short of max wins over the base comparison. With base 3,
		/// max 5 and current 4 the passive color is returned; with current 5 it is the bless color.
		/// The arguments come as base, current, max, unlike the constructor's current, max, base.
		/// </summary>
		public static Color GetParameterTextColor( int baseValue, int currentValue, int maxValue )
		{
			if( currentValue < maxValue ) {
				return Global.CARD_PASSIVE_COLOR;
			}
			
			if( currentValue > baseValue ) {
				return Global.CARD_BLESS_EFFECT_COLOR;
			}
			
			if( currentValue < baseValue ) {
				return Global.CARD_POWERDOWN_EFFECT_COLOR;
			}
			
			// 何もなし
			return Global.CARD_DEFAULT_COLOR;
		}
		
		public static Color GetParameterAttackFrameColor( int baseValue, int currentValue, int maxValue )
		{
			if( currentValue < maxValue ) {
				return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
			}
			if( currentValue < baseValue ) {
				return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
			}
			return Global.CARD_LABEL_FRAME_ATTACK_COLOR;
		}
	}
}
