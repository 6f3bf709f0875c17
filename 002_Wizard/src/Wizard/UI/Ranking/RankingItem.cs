/*
 * Holds the widget references for one ranking row. The fields are public so ranking code can fill
 * each row directly.
 */
using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングの一つの項目部分を担当するクラス
	/// </summary>
	public class RankingItem : MonoBehaviour
	{
		[SerializeField]
		public UILabel
			_youMarkLabel;
		[SerializeField]
		public UISprite
			_sprite_base;
		[SerializeField]
		public UITexture
			_tex_emblem, _tex_country, _tex_rankIcon, _tex_degree;
		[SerializeField]
		public UILabel
			_label_order, _label_playerName, _label_winNum, _label_winNumUnit;
	}
}
