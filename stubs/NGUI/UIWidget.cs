// Stand-in for NGUI's UIRect and UIWidget: the base of everything NGUI draws. Nothing is drawn;
// colour, alpha, depth, size, pivot and anchor targets are kept so code that reads them back works.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: the transform it follows and the offsets from it.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	// Nothing is laid out, so anchors are only kept.
	public void ResetAnchors() { }

	public void UpdateAnchors() { }

	public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField]
	protected Color mColor = Color.white;
	[SerializeField]
	protected Pivot mPivot = Pivot.Center;
	[SerializeField]
	protected int mWidth = 100;
	[SerializeField]
	protected int mHeight = 100;
	[SerializeField]
	protected int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	/// <summary>The panel that holds the widget: the nearest one on it or above it.</summary>
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = NGUITools.Existing<UIPanel>(t.gameObject);
				if (p != null)
				{
					return p;
				}
			}
			return null;
		}
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	// Sprites and textures have no pixel size here, so the size stays as set.
	public virtual void MakePixelPerfect() { }

	/// <summary>The pivot as fractions of the size: x from the left, y from the bottom.</summary>
	internal static Vector2 PivotOffset(Pivot pivot)
	{
		float x = 0.5f;
		float y = 0.5f;
		if (pivot == Pivot.TopLeft || pivot == Pivot.Left || pivot == Pivot.BottomLeft)
		{
			x = 0f;
		}
		else if (pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight)
		{
			x = 1f;
		}
		if (pivot == Pivot.TopLeft || pivot == Pivot.Top || pivot == Pivot.TopRight)
		{
			y = 1f;
		}
		else if (pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight)
		{
			y = 0f;
		}
		return new Vector2(x, y);
	}
}
