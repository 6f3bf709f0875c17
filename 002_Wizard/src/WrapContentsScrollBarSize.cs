using UnityEngine;

/// <summary>
/// Keeps the scroll bar of a UIWrapContent list in step with its rows: shown only while the rows
/// do not all fit in the view, and back at the top after the rows change.
/// </summary>
public class WrapContentsScrollBarSize : MonoBehaviour
{
	[SerializeField]
	private UIWrapContent _wrapContent;

	[SerializeField]
	private UIPanel _viewPanel;

	[SerializeField]
	private UIScrollBar _scrollBar;

	/// <summary>Call after the number of rows changed.</summary>
	public void ContentUpdate()
	{
		if (_wrapContent == null || _viewPanel == null || _scrollBar == null)
		{
			return;
		}
		int num = _wrapContent.maxIndex - _wrapContent.minIndex + 1;
		_scrollBar.gameObject.SetActive(num * _wrapContent.itemSize > _viewPanel.height);
		_scrollBar.value = 0f;
	}
}
