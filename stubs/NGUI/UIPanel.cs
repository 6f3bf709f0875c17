// Stand-in for NGUI's UIPanel, UIRoot, UIDrawCall and UIAnchor: the containers that NGUI draws
// and clips widgets with. Nothing is drawn; alpha, depth, sorting order and the clip region are
// kept, and moving the clip region tells the scroll views and wrap contents that follow it. The
// root scales its tree to the screen as NGUI's does.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}

	[SerializeField]
	float mAlpha = 1f;
	[SerializeField]
	int mDepth;
	[SerializeField]
	int mSortingOrder;
	[SerializeField]
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField]
	Vector2 mClipOffset = Vector2.zero;

	public Clipping clipping = Clipping.None;

	/// <summary>Called when the clip offset moves (scroll views, wrap contents).</summary>
	internal System.Action<UIPanel> onClipMove;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	/// <summary>Clip centre (x, y) and size (z, w) before the offset.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value)
			{
				return;
			}
			mClipOffset = value;
			onClipMove?.Invoke(this);
		}
	}

	/// <summary>Clip centre with the offset (x, y) and half size (z, w).</summary>
	public Vector4 drawCallClipRange
	{
		get
		{
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z * 0.5f, mClipRange.w * 0.5f);
		}
	}

	public float width
	{
		get { return clipping != Clipping.None ? mClipRange.z : Screen.width; }
	}

	public float height
	{
		get { return clipping != Clipping.None ? mClipRange.w : Screen.height; }
	}

	public Vector2 GetViewSize()
	{
		return new Vector2(width, height);
	}

	/// <summary>Whether the widget shows in this panel: active, and inside the clip region when clipping.</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.gameObject.activeInHierarchy)
		{
			return false;
		}
		if (clipping == Clipping.None)
		{
			return true;
		}
		Vector3 p = transform.InverseTransformPoint(w.transform.position);
		Vector4 range = drawCallClipRange;
		return Mathf.Abs(p.x - range.x) <= range.z + w.width * 0.5f && Mathf.Abs(p.y - range.y) <= range.w + w.height * 0.5f;
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>As NGUI's: scales its tree so that the screen's height spans 2 world units (a UI pixel is a unit below it).</summary>
	void Start()
	{
		float size = 2f / Screen.height;
		transform.localScale = new Vector3(size, size, size);
	}
}

public class UIDrawCall : MonoBehaviour
{
	/// <summary>Frees draw calls of inactive panels; nothing is drawn, so there are none.</summary>
	public static void ReleaseInactive() { }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
}
