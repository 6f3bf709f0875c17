// Stand-in for NGUI's UIGrid, UITable and UIWrapContent: scripts that place their children. A
// grid puts its active children in cells of cellWidth by cellHeight, maxPerLine to a line; a
// table puts them in columns sized to each child's widgets; a wrap content lines up a few items
// along its scroll view and moves the ones that leave the window to the other end, asking the
// game to fill them (onInitializeItem) with the index of the row they now show.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;

	/// <summary>When set, the children are sorted with it before they are placed.</summary>
	public System.Comparison<Transform> onCustomSort;

	/// <summary>Set to place the children at the next Update.</summary>
	public bool repositionNow;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children to place, in order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		if (onCustomSort != null)
		{
			list.Sort(onCustomSort);
		}
		return list;
	}

	/// <summary>Places the children in cells, line by line, then shifts them all by the pivot.</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f)
				{
					pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				}
				if (cellHeight > 0f)
				{
					pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
				}
				t.localPosition = pos;
				continue;
			}
			pos.x = arrangement == Arrangement.Horizontal ? cellWidth * x : cellWidth * y;
			pos.y = arrangement == Arrangement.Horizontal ? -cellHeight * y : -cellHeight * x;
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, arrangement == Arrangement.Horizontal ? x : y);
			maxY = Mathf.Max(maxY, arrangement == Arrangement.Horizontal ? y : x);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
		if (arrangement != Arrangement.CellSnap && pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = UIWidget.PivotOffset(pivot);
			float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
			foreach (Transform t in list)
			{
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}
		onReposition?.Invoke();
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	/// <summary>Children per row; 0 puts them all in one row.</summary>
	public int columns;

	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>Where a child sits in its cell when it is smaller than the cell.</summary>
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;

	public bool hideInactive = true;
	public bool keepWithinPanel;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;

	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>Places the children in rows and columns sized to their widgets.</summary>
	public void Reposition()
	{
		Transform root = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Rect[] bounds = new Rect[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			bounds[i] = UIScrollView.WidgetBounds(list[i], list[i], false);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].height);
		}
		Vector2 ca = UIWidget.PivotOffset(cellAlignment);
		float y = 0f;
		float totalWidth = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Rect b = bounds[i];
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - b.xMin + (colWidth[c] - b.width) * ca.x;
				pos.y = y - padding.y - b.yMax - (rowHeight[r] - b.height) * (1f - ca.y);
				list[i].localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			totalWidth = Mathf.Max(totalWidth, x);
			y -= rowHeight[r] + padding.y * 2f;
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = UIWidget.PivotOffset(pivot);
			float fx = Mathf.Lerp(0f, totalWidth, po.x);
			float fy = Mathf.Lerp(y, 0f, po.y);
			foreach (Transform t in list)
			{
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}
		if (keepWithinPanel)
		{
			UIScrollView sv = GetComponentInParent<UIScrollView>();
			if (sv != null)
			{
				sv.RestrictWithinBounds(true);
			}
		}
		onReposition?.Invoke();
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	/// <summary>Distance between items along the scroll axis.</summary>
	public int itemSize = 100;

	/// <summary>Range of row indices items may show; equal values mean no limit.</summary>
	public int minIndex;
	public int maxIndex;

	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null)
		{
			mPanel.onClipMove -= OnMove;
			mPanel.onClipMove += OnMove;
		}
	}

	protected virtual void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	/// <summary>Finds the scroll view above; false when there is none to follow.</summary>
	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = GetComponentInParent<UIPanel>();
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null)
		{
			return false;
		}
		mHorizontal = mScroll.movement != UIScrollView.Movement.Vertical;
		return true;
	}

	/// <summary>
	/// Orders the children along the scroll axis and lines them up from the start; hidden ones too
	/// (NGUI skips them only with hideInactive, off unless set), so an item hidden past a list's end is filled again.
	/// </summary>
	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
		{
			return;
		}
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; i++)
		{
			mChildren.Add(mTrans.GetChild(i));
		}
		if (mHorizontal)
		{
			mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		}
		else
		{
			mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		}
		ResetChildPositions();
	}

	/// <summary>Item i goes i item sizes from the start (right, or down), and is filled.</summary>
	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Moves items that left the window by the length of all items to the other end, and refills them; an item past minIndex or maxIndex stays.</summary>
	public virtual void WrapContent()
	{
		if (mScroll == null && !CacheScrollView())
		{
			return;
		}
		if (mChildren.Count == 0)
		{
			return;
		}
		float extents = itemSize * mChildren.Count * 0.5f;
		bool allWithinRange = true;
		Vector4 clip = mPanel.drawCallClipRange;
		Vector3 center = mTrans.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (distance >= -extents && distance <= extents)
			{
				continue;
			}
			float shift = distance < -extents ? extents * 2f : -extents * 2f;
			if (mHorizontal)
			{
				pos.x += shift;
			}
			else
			{
				pos.y += shift;
			}
			int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
			if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
			{
				t.localPosition = pos;
				UpdateItem(t, i);
			}
			else
			{
				allWithinRange = false;
			}
		}
		// Past the list's first or last item the rows stop: letting go brings them back inside the window.
		mScroll.restrictWithinPanel = !allWithinRange;
	}

	/// <summary>Asks the game to fill the item for the row at its position.</summary>
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
			onInitializeItem(item.gameObject, index, realIndex);
		}
	}
}
