/*
 * One menu entry: its title label, click listener and selection mark, with the label colored by
 * selection state.
 */
using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// メニューの一つの要素のレイアウト部分を担当するクラス
	/// </summary>
	public class MenuItem : MonoBehaviour
	{
		[SerializeField]
		UISprite
			_sprite_selectMark;
		[SerializeField]
		UILabel
			_label_title;

		bool
			_isSelected;

		public void Init(string title, UIEventListener.VoidDelegate onClick)
		{
			// Assigning replaces any listener already on this object.
			UIEventListener.Get(this.gameObject).onClick = onClick;
			_label_title.text = title;
		}

		public void SetSelected(bool isSelected, bool isForceSet)
		{
			// Unchanged states are skipped unless forced. Since _isSelected starts false, applying
			// "unselected" visuals to a new item needs isForceSet.
			if (!isForceSet && _isSelected == isSelected) return;

			_isSelected = isSelected;
			_sprite_selectMark.gameObject.SetActive(_isSelected);
			_label_title.color = _isSelected ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_B0B0B0;
		}
	}
}
