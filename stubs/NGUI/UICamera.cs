// Stand-in for NGUI's UICamera and UIEventListener. NGUI's camera script turns touches into
// messages (OnPress, OnClick, OnSelect ...) sent to the object under the touch. Nothing is
// rendered here, so there is no ray: Click(name) touches the first active object of that name, as
// a tap on it would, and UIEventListener hands those messages to delegates.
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
	/// Taps the first active object named <paramref name="name"/>. False when there is none, or
	/// when its collider is disabled (NGUI's ray would not hit it).
	/// </summary>
	public static bool Click(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && Click(go);
	}

	/// <summary>
	/// Taps the object: it takes the focus, then gets OnPress(true), OnPress(false) and OnClick,
	/// which buttons, toggles, event listeners and the game's own scripts answer.
	/// </summary>
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		Collider col = NGUITools.Existing<Collider>(go);
		if (col != null && !col.enabled)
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

	void OnScroll(float delta)
	{
		onScroll?.Invoke(gameObject, delta);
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
