using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The drum roll of pictures at the top of the shop pages (card packs, sleeve and build deck
/// series): one item per picture, the chosen one in front. Choosing an item, or stepping with the
/// previous and next buttons, reports its index.
/// </summary>
public class DrumrollScrollManager : MonoBehaviour
{
	[SerializeField]
	private DrumrollScrollItem _itemPrefab;

	[SerializeField]
	private GameObject _itemRoot;

	[SerializeField]
	private UIButton _prevButton;

	[SerializeField]
	private UIButton _nextButton;

	private readonly List<DrumrollScrollItem> _items = new List<DrumrollScrollItem>();

	private Action<int> _onSelect;

	private int _currentIndex;

	/// <summary>
	/// Builds one item per texture (isNewFlags marks the new ones), chooses defaultIndex and runs
	/// onCreated once every item exists.
	/// </summary>
	public IEnumerator CreateDrumrollScroll_Coroutine(List<Texture> textures, int defaultIndex, Action<int> onSelect, Action onCreated, List<bool> isNewFlags = null)
	{
		_onSelect = onSelect;
		for (int i = 0; i < _items.Count; i++)
		{
			UnityEngine.Object.Destroy(_items[i].gameObject);
		}
		_items.Clear();
		GameObject parent = (_itemRoot != null) ? _itemRoot : base.gameObject;
		for (int j = 0; j < textures.Count; j++)
		{
			DrumrollScrollItem component = NGUITools.AddChild(parent, _itemPrefab.gameObject).GetComponent<DrumrollScrollItem>();
			component.gameObject.name = "DrumrollItem_" + j;
			component.SetMainTexture(textures[j]);
			component.SetActiveNewMark(isNewFlags != null && j < isNewFlags.Count && isNewFlags[j]);
			int index = j;
			UIEventListener.Get(component.gameObject).onClick = delegate
			{
				Select(index);
			};
			_items.Add(component);
			yield return null;
		}
		if (_prevButton != null)
		{
			EventDelegate.Set(_prevButton.onClick, delegate
			{
				Select(_currentIndex - 1);
			});
		}
		if (_nextButton != null)
		{
			EventDelegate.Set(_nextButton.onClick, delegate
			{
				Select(_currentIndex + 1);
			});
		}
		_currentIndex = Mathf.Clamp(defaultIndex, 0, Mathf.Max(0, _items.Count - 1));
		UpdatePositions();
		if (onCreated != null)
		{
			onCreated();
		}
	}

	private void Select(int index)
	{
		if (_items.Count == 0)
		{
			return;
		}
		index = (index + _items.Count) % _items.Count;
		if (index == _currentIndex)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
		_currentIndex = index;
		UpdatePositions();
		if (_onSelect != null)
		{
			_onSelect(index);
		}
	}

	/// <summary>The chosen item in the middle, the others beside it.</summary>
	private void UpdatePositions()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].transform.localPosition = new Vector3((i - _currentIndex) * 300f, 0f, 0f);
			_items[i].transform.localScale = ((i == _currentIndex) ? Vector3.one : (Vector3.one * 0.7f));
		}
	}
}
