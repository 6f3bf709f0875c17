using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Contents of a drum roll dialog (UIManager.CreateDrumrollDialogClose): one row per text, the
	/// chosen row marked. Choosing a row reports its index; the dialog's button confirms.
	/// </summary>
	public class DrumrollDialog : MonoBehaviour
	{
		[SerializeField]
		private GameObject _itemRoot;

		[SerializeField]
		private UILabel _selectedLabel;

		private readonly List<UILabel> _labels = new List<UILabel>();

		private List<string> _textList;

		private Action<int> _selectCallback;

		private int _selectIndex;

		/// <summary>
		/// Builds a row per text with defaultIndex chosen. selectCallback runs with each new choice;
		/// createCallback once the rows exist.
		/// </summary>
		public void CreateDrumroll(List<string> textList, int defaultIndex, Action<int> selectCallback, Action createCallback)
		{
			_textList = textList;
			_selectCallback = selectCallback;
			GameObject parent = (_itemRoot != null) ? _itemRoot : base.gameObject;
			for (int i = 0; i < textList.Count; i++)
			{
				GameObject gameObject = new GameObject("DrumrollItem_" + i);
				gameObject.transform.parent = parent.transform;
				gameObject.transform.localPosition = new Vector3(0f, -40f * i, 0f);
				gameObject.transform.localScale = Vector3.one;
				UILabel uILabel = gameObject.AddComponent<UILabel>();
				uILabel.text = textList[i];
				_labels.Add(uILabel);
				int index = i;
				UIEventListener.Get(gameObject).onClick = delegate
				{
					Select(index);
				};
			}
			SetIndex(Mathf.Clamp(defaultIndex, 0, Mathf.Max(0, textList.Count - 1)));
			if (createCallback != null)
			{
				createCallback();
			}
		}

		private void Select(int index)
		{
			if (index == _selectIndex)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_DRAG_SLIDE);
			SetIndex(index);
			if (_selectCallback != null)
			{
				_selectCallback(index);
			}
		}

		private void SetIndex(int index)
		{
			_selectIndex = index;
			for (int i = 0; i < _labels.Count; i++)
			{
				_labels[i].color = ((i == index) ? Color.white : Color.gray);
			}
			if (_selectedLabel != null && _textList.Count > 0)
			{
				_selectedLabel.text = _textList[index];
			}
		}
	}
}
