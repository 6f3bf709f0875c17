// Stand-in for NGUI's UIScrollView, UIDragScrollView, UICenterOnChild and SpringPanel. A scroll
// view moves its transform and shifts its panel's clip offset the other way, so the content moves
// under a fixed window; the content's bounds are estimated from the widgets' sizes and pivots.
// A spring panel eases a panel to a target position over frames.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public Vector3 currentMomentum = Vector3.zero;
	public UIProgressBar verticalScrollBar;
	/// <summary>Whether letting go of a drag moves the content back inside the window (a wrapped list clears it between its ends).</summary>
	public bool restrictWithinPanel = true;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>A scroll view's panel always clips (NGUI makes a non-clipping one ConstrainButDontClip): its window is the clip region.</summary>
	void Awake()
	{
		if (panel != null && panel.clipping == UIPanel.Clipping.None)
		{
			panel.clipping = UIPanel.Clipping.ConstrainButDontClip;
		}
	}

	bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	/// <summary>Whether the content is taller than the window and may scroll up and down.</summary>
	public bool shouldMoveVertically
	{
		get { return canMoveVertically && Bounds.height > View.height; }
	}

	/// <summary>The window in this transform's space.</summary>
	Rect View
	{
		get
		{
			UIPanel p = panel;
			if (p == null)
			{
				return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
			}
			Vector4 clip = p.drawCallClipRange;
			Vector2 size = p.GetViewSize();
			return new Rect(clip.x - size.x * 0.5f, clip.y - size.y * 0.5f, size.x, size.y);
		}
	}

	/// <summary>The content's widgets in this transform's space.</summary>
	Rect Bounds
	{
		get { return UIScrollView.WidgetBounds(transform, transform, false); }
	}

	/// <summary>Bounds of the active widgets under root (without root's own when skipRoot), in space's coordinates.</summary>
	internal static Rect WidgetBounds(Transform root, Transform space, bool skipRoot)
	{
		bool any = false;
		float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			if (skipRoot && w.transform == root)
			{
				continue;
			}
			Vector3 p = space.InverseTransformPoint(w.transform.position);
			Vector2 po = UIWidget.PivotOffset(w.pivot);
			float left = p.x - po.x * w.width;
			float bottom = p.y - po.y * w.height;
			if (!any)
			{
				any = true;
				xMin = left;
				yMin = bottom;
				xMax = left + w.width;
				yMax = bottom + w.height;
				continue;
			}
			xMin = Mathf.Min(xMin, left);
			yMin = Mathf.Min(yMin, bottom);
			xMax = Mathf.Max(xMax, left + w.width);
			yMax = Mathf.Max(yMax, bottom + w.height);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	/// <summary>Moves the content by relative, keeping the window where it is.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 offset = p.clipOffset;
			offset.x -= relative.x;
			offset.y -= relative.y;
			p.clipOffset = offset;
		}
	}

	/// <summary>Moves the content by a world-space amount.</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>Shifts the window to the place where x and y (0 to 1) of the content show.</summary>
	void SetDragAmount(float x, float y)
	{
		Rect b = Bounds;
		Rect v = View;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
		{
			float left = b.width > v.width ? Mathf.Lerp(b.xMin, b.xMax - v.width, x) : b.xMin - (v.width - b.width) * x;
			move.x = v.xMin - left;
		}
		if (canMoveVertically)
		{
			float top = b.height > v.height ? Mathf.Lerp(b.yMax, b.yMin + v.height, y) : b.yMax + (v.height - b.height) * y;
			move.y = v.yMax - top;
		}
		MoveRelative(move);
	}

	/// <summary>Shows the content's corner or side named by contentPivot.</summary>
	public void ResetPosition()
	{
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y);
		currentMomentum = Vector3.zero;
	}

	/// <summary>Applies the scroll bar's value to the position.</summary>
	public void UpdatePosition()
	{
		if (verticalScrollBar != null)
		{
			SetDragAmount(0f, verticalScrollBar.value);
		}
	}

	/// <summary>Bounds are measured on each use, so there is nothing to forget.</summary>
	public void InvalidateBounds() { }

	/// <summary>Moves the content back inside the window; true when it had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Rect b = Bounds;
		Rect v = View;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
		{
			move.x = ConstrainOffset(b.xMin, b.xMax, v.xMin, v.xMax);
		}
		if (canMoveVertically)
		{
			move.y = ConstrainOffset(b.yMin, b.yMax, v.yMin, v.yMax);
		}
		if (move.sqrMagnitude < 0.0001f)
		{
			return false;
		}
		MoveRelative(move);
		return true;
	}

	/// <summary>How far to move content [cMin, cMax] so it covers the window, or sits at its start when shorter.</summary>
	static float ConstrainOffset(float cMin, float cMax, float vMin, float vMax)
	{
		if (cMax - cMin <= vMax - vMin)
		{
			return 0f;
		}
		if (cMin > vMin)
		{
			return vMin - cMin;
		}
		if (cMax < vMax)
		{
			return vMax - cMax;
		}
		return 0f;
	}

	/// <summary>Let go of a drag: the content goes back inside the window.</summary>
	public void Press(bool pressed)
	{
		if (!pressed && restrictWithinPanel)
		{
			RestrictWithinBounds(false);
		}
	}

	/// <summary>
	/// Moves the content along its movement by a drag of delta screen pixels (a UI unit under the
	/// UIRoot is a pixel); content that fits the window along an axis does not move along it.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		UIRoot root = GetComponentInParent<UIRoot>();
		Vector3 world = root != null ? root.transform.TransformPoint(delta) - root.transform.TransformPoint(Vector3.zero) : (Vector3)delta;
		Vector3 move = transform.InverseTransformPoint(world) - transform.InverseTransformPoint(Vector3.zero);
		Rect b = Bounds;
		Rect v = View;
		move.x = canMoveHorizontally && b.width > v.width ? move.x : 0f;
		move.y = canMoveVertically && b.height > v.height ? move.y : 0f;
		move.z = 0f;
		MoveRelative(move);
	}

	/// <summary>Scrolls by a wheel amount along the movement axis.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		MoveRelative(canMoveHorizontally ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f));
	}
}

/// <summary>Lets drags on this object move a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	/// <summary>As NGUI's, one with no scroll view set drags the scroll view above it (a placeholder's blank one, its child, is none).</summary>
	void Start()
	{
		if (scrollView == null || scrollView.transform.parent == transform)
		{
			scrollView = GetComponentInParent<UIScrollView>();
		}
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled)
		{
			scrollView.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled)
		{
			scrollView.Drag(delta);
		}
	}
}

/// <summary>Eases a panel to a local position over frames.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 offset = panel.clipOffset;
			offset.x -= after.x - before.x;
			offset.y -= after.y - before.y;
			panel.clipOffset = offset;
		}
		if (done)
		{
			enabled = false;
			onFinished?.Invoke();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs the scroll view so the chosen child sits in the middle of the window.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null || target == null)
		{
			return;
		}
		Transform pt = panel.transform;
		Vector4 clip = panel.drawCallClipRange;
		Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal)
		{
			offset.y = 0f;
		}
		else if (sv != null && sv.movement == UIScrollView.Movement.Vertical)
		{
			offset.x = 0f;
		}
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
