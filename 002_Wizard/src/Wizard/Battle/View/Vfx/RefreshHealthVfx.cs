/*
 * Refreshes a card's health figure on the field label, with scale and color, and on the hand card
 * and hand parameter labels, with scale only. One constructor takes explicit values. The other
 * reads the class card's life, max life and base max life when constructed, not at playback.
 * forceUpdate is always false here.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// パラメータUIを一新する
	/// </summary>
	public class RefreshHealthVfx : VfxBase
	{
		private enum RefreshTarget
		{
			InField,
			InHand,
			InHandParam,
			Max
		}

		private RefreshCardParamBase[] _refresh;

		public RefreshHealthVfx(
			IBattleCardView _targetCardView,
			int _currentHealth, int _maxHealth, int _baseHealth )
		{
			CreateRefresh( _targetCardView, _currentHealth, _maxHealth, _baseHealth );
		}

		public RefreshHealthVfx(
			BattlePlayerBase battlePlayer )
		{
			BattleCardBase classCard = battlePlayer.Class;
			CreateRefresh( classCard.BattleCardView, classCard.Life, classCard.MaxLife, classCard.BaseMaxLife );
		}

		private void CreateRefresh(IBattleCardView view,int newLife, int maxLife, int baseLife )
		{
			_refresh = new RefreshCardParamBase[ (int)RefreshTarget.Max ];
			_refresh[ (int)RefreshTarget.InField ] = new RefreshCardParamScaleColor( () => view.CardTemplate != null ? view.CardTemplate.LifeLabelTemp : null,
				newLife,
				maxLife,
				baseLife,
				false,
				RefreshAttackVfx.GetParameterTextColor, GetParameterHealthFrameColor );

			_refresh[ (int)RefreshTarget.InHand ] = new RefreshCardParamScale( () => view.CardTemplate != null ? view.CardTemplate.NormalLifeLabelTemp : null,
				newLife,
				false );
			_refresh[ (int)RefreshTarget.InHandParam ] = new RefreshCardParamScale( () => view.HandParam != null ? view.HandParam._lifeLabel : null,
				newLife,
				false );
		}

		public override void Play()
		{
			for( int i = 0; i < (int)RefreshTarget.Max; ++i ) {
				_refresh[ i ].Exec();
			}
			IsEnd = true;
		}
		
		/// <summary>
		/// Same order as the attack frame rule: being below max wins. A class card at life 15 of
		/// max 20 gets the less-than-max frame, and only at full max does the base comparison
		/// apply.
		/// </summary>
		public static Color GetParameterHealthFrameColor( int baseValue, int currentValue, int maxValue )
		{
			if( currentValue < maxValue ) {
				return Global.CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR;
			}
			if( currentValue < baseValue ) {
				return Global.CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR;
			}
			return Global.CARD_LABEL_FRAME_HEALTH_COLOR;
		}
	}
}
