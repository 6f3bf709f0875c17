// Stand-in for NGUI's UICamera and UIEventListener. NGUI's camera script turns touches into
// messages (OnPress, OnClick, OnSelect ...) sent to the object under the touch. Nothing is
// rendered here, so there is no ray: Click(name) touches the active object of that name that is in
// front, as a tap on it would, Slide(name, n, value) drags its slider, Swipe(name, n, move) drags
// on it, and UIEventListener hands those messages to delegates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The camera of the last event.</summary>
	public static Camera currentCamera;

	/// <summary>Screen position of the last event.</summary>
	public static Vector2 lastEventPosition;

	/// <summary>What the last event touched.</summary>
	public static RaycastHit lastHit;

	static GameObject sSelected;

	/// <summary>The object that has the focus; changing it sends OnSelect(false) and OnSelect(true).</summary>
	public static GameObject selectedObject
	{
		get { return sSelected; }
		set
		{
			if (sSelected == value)
			{
				return;
			}
			GameObject old = sSelected;
			sSelected = value;
			if (old != null)
			{
				old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if (value != null && sSelected == value)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Taps the active object named <paramref name="name"/> that is in front, as a finger would
	/// (the one under the panel drawn last: highest sorting order, then depth; of equal panels, or
	/// of none, the newer; of one panel the first), or with <paramref name="nth"/> from 1 on the n-th of that name in the scene tree's
	/// order (the items of a list). A name with '/' is a path from a root (nothing made for a missing
	/// name, as GameObject.Find makes under a placeholder). False when there is none, or when
	/// its collider, or its button, is disabled (NGUI's ray would not hit it).
	/// </summary>
	public static bool Click(string name, int nth = 0)
	{
		GameObject go = Pick(name, nth);
		return go != null && Click(go);
	}

	static GameObject Pick(string name, int nth)
	{
		List<Transform> found = new List<Transform>();
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (name.Contains("/") ? PathOf(t) == name.TrimStart('/') : t.name == name)
			{
				found.Add(t);
			}
		}
		if (nth > 0)
		{
			// Stable: objects at the same place (roots) keep the order they were made in.
			found = found.OrderBy(TreeKey, System.StringComparer.Ordinal).ToList();
			return nth <= found.Count ? found[nth - 1].gameObject : null;
		}
		Transform front = null;
		UIPanel frontPanel = null;
		long frontOrder = long.MinValue;
		foreach (Transform t in found)
		{
			// Of one panel (a list's items) the first; of equal panels, or of none, the newer one
			// (a dialog opened later).
			UIPanel panel = t.GetComponentInParent<UIPanel>();
			long order = panel == null ? 0 : ((long)panel.sortingOrder << 32) + panel.depth;
			if (order > frontOrder || (order == frontOrder && (panel == null || panel != frontPanel)))
			{
				front = t;
				frontPanel = panel;
				frontOrder = order;
			}
		}
		return front != null ? front.gameObject : null;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>Sorts objects in the scene tree's order: the sibling indexes from the root down.</summary>
	static string TreeKey(Transform t)
	{
		string key = string.Empty;
		for (; t != null; t = t.parent)
		{
			key = t.GetSiblingIndex().ToString("D6") + "/" + key;
		}
		return key;
	}

	/// <summary>
	/// Whether a dialog's back view (its _backView, shown over the whole screen until the game
	/// hides it) takes the touch: the object is neither in that dialog nor shown after it (a dialog
	/// or a list opened over it).
	/// </summary>
	static bool Behind(GameObject go)
	{
		foreach (Transform back in Object.FindObjectsOfType<Transform>())
		{
			if (back.name != "_backView" || back.parent == null || Engine.ShownAt(back.parent.gameObject) < Engine.ShownAt(go))
			{
				continue;
			}
			Transform t = go.transform;
			while (t != null && t != back.parent)
			{
				t = t.parent;
			}
			if (t == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Taps the object: it takes the focus, then gets OnPress(true), a frame later (as a finger
	/// holds it for a moment) OnPress(false) and OnClick, which buttons, toggles, event listeners
	/// and the game's own scripts answer.
	/// </summary>
	public static bool Click(GameObject go)
	{
		if (!Press(go))
		{
			return false;
		}
		if (go != null)
		{
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}

	/// <summary>
	/// Presses the object where a touch reaches it (not when it is inactive, its collider, or its
	/// button, is disabled, or an open dialog's back view covers it): the event's camera, position
	/// and hit are the object's, it takes the focus and gets OnPress(true), and a frame runs.
	/// </summary>
	static bool Press(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		// A disabled button's collider is off; a button without one stands for its collider itself.
		Collider col = NGUITools.Existing<Collider>(go);
		UIButton button = NGUITools.Existing<UIButton>(go);
		if ((col != null ? !col.enabled : button != null && !button.isEnabled) || Behind(go))
		{
			return false;
		}
		Vector3 pos = go.transform.position;
		currentCamera = go.GetComponentInParent<Camera>();
		if (currentCamera == null)
		{
			currentCamera = Camera.main;
		}
		lastEventPosition = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(pos) : Vector2.zero;
		RaycastHit hit = new RaycastHit();
		hit.point = pos;
		lastHit = hit;
		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Engine.Step();
		return true;
	}

	/// <summary>Frames over which a swipe moves the pointer.</summary>
	const int SWIPE_FRAMES = 3;

	/// <summary>
	/// Swipes on the active object named <paramref name="name"/> that is in front (or the n-th, as
	/// Click picks them), as a finger would: pressed, the pointer moved by <paramref name="move"/>
	/// screen pixels over a few frames, then let go. As NGUI, the pressed object gets OnPress(true),
	/// OnDragStart, OnDrag with each frame's move, then OnDragEnd and OnPress(false), and no click.
	/// False when a tap would find nothing.
	/// </summary>
	public static bool Swipe(string name, int nth, Vector2 move)
	{
		GameObject go = Pick(name, nth);
		if (!Press(go))
		{
			return false;
		}
		if (go != null)
		{
			go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < SWIPE_FRAMES && go != null; i++)
		{
			Vector2 delta = move * (1f / SWIPE_FRAMES);
			lastEventPosition += delta;
			go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
			Engine.Step();
		}
		if (go != null)
		{
			go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}

	/// <summary>
	/// Drags along the slider of the active object named <paramref name="name"/> that is in front
	/// (or the n-th, as Click picks them; the slider is the object's own or one below it), as a
	/// finger would: pressed, moved to <paramref name="value"/> (from 0 to 1, its value as the drag
	/// sets it) over a frame, then let go (OnPress(false) and OnDragEnd). False when there is none,
	/// or when the slider is disabled (greyed) or what an open dialog's back view covers.
	/// </summary>
	public static bool Slide(string name, int nth, float value)
	{
		GameObject go = Pick(name, nth);
		UISlider slider = go != null && go.activeInHierarchy ? go.GetComponentInChildren<UISlider>() : null;
		if (slider == null || !slider.enabled || Behind(slider.gameObject))
		{
			return false;
		}
		go = slider.gameObject;
		selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		slider.value = value;
		Engine.Step();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

/// <summary>Hands NGUI's event messages on to delegates: UIEventListener.Get(go).onClick = ...</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;
	public FloatDelegate onScroll;

	void OnClick()
	{
		onClick?.Invoke(gameObject);
	}

	void OnPress(bool isPressed)
	{
		onPress?.Invoke(gameObject, isPressed);
	}

	void OnDragStart()
	{
		onDragStart?.Invoke(gameObject);
	}

	void OnDrag(Vector2 delta)
	{
		onDrag?.Invoke(gameObject, delta);
	}

	void OnDragEnd()
	{
		onDragEnd?.Invoke(gameObject);
	}

	/// <summary>The listener on the object, added if missing.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}
