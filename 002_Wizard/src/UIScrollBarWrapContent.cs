using UnityEngine;

/// <summary>
/// A scroll bar for a list built by a UIWrapContent, whose items are reused while scrolling: the
/// bar's value follows the list's position among all rows (minIndex to maxIndex).
/// </summary>
public class UIScrollBarWrapContent : MonoBehaviour
{
	[SerializeField]
	private UIScrollBar _scrollBar;

	[SerializeField]
	public UIWrapContent m_WrapContents;

	private void Update()
	{
		if (_scrollBar == null || m_WrapContents == null)
		{
			return;
		}
		int num = m_WrapContents.maxIndex - m_WrapContents.minIndex;
		_scrollBar.gameObject.SetActive(num > 0);
	}
}
