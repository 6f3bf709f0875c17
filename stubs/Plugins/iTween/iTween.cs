// Stands in for the iTween plug-in. Each call adds an iTween component to the target that moves,
// scales, rotates, colours or counts a value over frames (after its "delay", for "time" seconds,
// shaped by "easetype") and calls its "onstart", "onupdate" and "oncomplete" methods by name with
// SendMessage on "on...target" (default: the target), then removes itself. A newer tween of the
// same kind on an object replaces a running one; value tweens run side by side.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuint,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeOutCirc,
		easeInOutCirc,
		easeOutBounce,
		easeOutBack,
		easeOutElastic,
		linear
	}

	private const float DefaultTime = 1f;
	private const EaseType DefaultEase = EaseType.easeOutExpo;
	/// <summary>
	/// A fixed seed makes each run shake through the same offsets in the same order, whereas iTween
	/// draws its shake offsets from UnityEngine.Random.
	/// </summary>
	private static readonly System.Random s_shakeRandom = new System.Random(12345);

	private string _type;
	private string _method;
	private Hashtable _args;
	private float _time;
	private float _delayLeft;
	private float _elapsed;
	private EaseType _easeType;
	private bool _isLocal;
	private bool _started;
	private bool _done;

	// Start and end values, fixed when the tween starts.
	private Vector3 _from;
	private Vector3 _to;
	private Vector3[] _path;
	private object _valueFrom;
	private object _valueTo;
	private List<Material> _materials;
	private List<Color> _colorsFrom;
	private Color _colorTo;
	private bool _alphaOnly;

	/// <summary>Turns name/value pairs into the argument table the tween calls take.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs an even number of arguments (name, value pairs).");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Prepares a GameObject for tweens; nothing needs preparing here.</summary>
	public static void Init(GameObject target)
	{
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "from");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	public static void RotateFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "from");
	}

	/// <summary>Rotates by whole turns: "x", "y", "z" or "amount" 1 is 360 degrees.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "by");
	}

	/// <summary>Rotates by the given degrees.</summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "to");
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "fade");
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	/// <summary>Counts from "from" to "to" (int, float, Vector2, Vector3 or Color) and hands each step to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value", "to");
	}

	/// <summary>Shakes the position randomly by up to "amount", dying down over "time", then puts it back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "position");
	}

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (var tween in target.GetComponents<iTween>())
		{
			tween.Kill();
		}
	}

	/// <summary>Called every frame: moves the position a step towards "x"/"y"/"z" or "position", the step shaped by "time".</summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
		{
			return;
		}
		args = Clean(args);
		bool isLocal = GetBool(args, "islocal", false);
		Transform t = target.transform;
		Vector3 current = isLocal ? t.localPosition : t.position;
		Vector3 goal = GetVector(args, "position", current, isLocal);
		goal = GetAxes(args, goal, 1f);
		float step = UpdateStep(GetFloat(args, "time", DefaultTime));
		Vector3 next = current + (goal - current) * step;
		if (isLocal)
		{
			t.localPosition = next;
		}
		else
		{
			t.position = next;
		}
	}

	/// <summary>Called every frame: turns the rotation a step towards the given Euler angles, the step shaped by time.</summary>
	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		if (target == null)
		{
			return;
		}
		Transform t = target.transform;
		Vector3 current = t.eulerAngles;
		float step = UpdateStep(time);
		t.eulerAngles = new Vector3(
			AngleLerp(current.x, rotation.x, step),
			AngleLerp(current.y, rotation.y, step),
			AngleLerp(current.z, rotation.z, step));
	}

	private static float UpdateStep(float time)
	{
		if (time <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01(Time.deltaTime / time);
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null)
		{
			return;
		}
		args = Clean(args ?? new Hashtable());
		var tween = target.AddComponent<iTween>();
		tween._type = type;
		tween._method = method;
		tween._args = args;
		// Only "time" sets the length here. iTween's "speed", "looptype" and "ignoretimescale"
		// arguments are read nowhere, so a tween asked to loop or ping-pong runs once and then
		// removes itself. Time.deltaTime drives every tween, so a time scale of 0 holds them,
		// unlike iTween with "ignoretimescale" true.
		tween._time = Math.Max(0f, GetFloat(args, "time", DefaultTime));
		tween._delayLeft = GetFloat(args, "delay", 0f);
		tween._easeType = args.ContainsKey("easetype") ? ToEaseType(args["easetype"]) : DefaultEase;
		tween._isLocal = GetBool(args, "islocal", false);
	}

	private static Hashtable Clean(Hashtable args)
	{
		var clean = new Hashtable(args.Count);
		foreach (DictionaryEntry entry in args)
		{
			clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}
		return clean;
	}

	private void Update()
	{
		// A component nothing started (asked of a placeholder) runs no tween.
		if (_done || _args == null)
		{
			return;
		}
		if (!_started)
		{
			if (_delayLeft > 0f)
			{
				_delayLeft -= Time.deltaTime;
				if (_delayLeft > 0f)
				{
					return;
				}
			}
			Begin();
			if (_done)
			{
				return;
			}
		}
		_elapsed += Time.deltaTime;
		float percent = _time <= 0f ? 1f : Mathf.Clamp01(_elapsed / _time);
		Apply(percent);
		Call("onupdate", "onupdatetarget", _type == "value" ? CurrentValue(percent) : null, _type == "value");
		if (percent >= 1f)
		{
			Finish();
		}
	}

	/// <summary>Fixes start and end values, ends tweens of the same kind, and calls "onstart".</summary>
	private void Begin()
	{
		_started = true;
		if (_type != "value")
		{
			foreach (var other in GetComponents<iTween>())
			{
				// Any started tween of the same kind is ended here, even one with the same
				// arguments. In that case iTween keeps the running tween and drops the new one
				// instead.
				if (other != this && other._started && !other._done && other._type == _type)
				{
					other.Kill();
				}
			}
		}
		Transform t = transform;
		switch (_type)
		{
			case "move":
				BeginMove(t);
				break;
			case "scale":
				_from = t.localScale;
				_to = GetAxes(_args, GetVector(_args, "scale", _from, true, true), 1f);
				break;
			case "rotate":
				BeginRotate(t);
				break;
			case "color":
				BeginColor();
				break;
			case "value":
				_valueFrom = _args["from"];
				_valueTo = _args["to"];
				break;
			case "shake":
				_from = _isLocal ? t.localPosition : t.position;
				_to = GetVector(_args, "amount", Vector3.zero, true);
				_to = GetAxes(_args, _to, 1f);
				break;
		}
		Call("onstart", "onstarttarget", _args["onstartparams"], false);
	}

	private void BeginMove(Transform t)
	{
		Vector3 current = _isLocal ? t.localPosition : t.position;
		if (_args.ContainsKey("path"))
		{
			var points = new List<Vector3>();
			var path = _args["path"];
			if (path is Vector3[])
			{
				points.AddRange((Vector3[])path);
			}
			else if (path is Transform[])
			{
				foreach (var node in (Transform[])path)
				{
					points.Add(_isLocal ? node.localPosition : node.position);
				}
			}
			if (GetBool(_args, "movetopath", true) && (points.Count == 0 || points[0] != current))
			{
				points.Insert(0, current);
			}
			if (points.Count == 1)
			{
				points.Add(points[0]);
			}
			_path = BuildSpline(points);
			return;
		}
		Vector3 given = GetAxes(_args, GetVector(_args, "position", current, _isLocal), 1f);
		if (_method == "from")
		{
			_from = given;
			_to = current;
			SetPosition(t, _from);
		}
		else
		{
			_from = current;
			_to = given;
		}
	}

	private void BeginRotate(Transform t)
	{
		Vector3 current = _isLocal ? t.localEulerAngles : t.eulerAngles;
		switch (_method)
		{
			case "by":
			case "add":
			{
				float unit = _method == "by" ? 360f : 1f;
				Vector3 amount = GetVector(_args, "amount", Vector3.zero, true);
				amount = GetAxes(_args, amount * unit, unit);
				_from = current;
				_to = current + amount;
				break;
			}
			default:
			{
				Vector3 given = GetAxes(_args, GetVector(_args, "rotation", current, _isLocal, false, true), 1f);
				Vector3 start = _method == "from" ? given : current;
				Vector3 end = _method == "from" ? current : given;
				// The end angles are moved by whole turns so the rotation takes the short way round.
				_from = start;
				_to = new Vector3(ShortestTarget(start.x, end.x), ShortestTarget(start.y, end.y), ShortestTarget(start.z, end.z));
				if (_method == "from")
				{
					SetRotation(t, _from);
				}
				break;
			}
		}
	}

	private void BeginColor()
	{
		_materials = new List<Material>();
		_colorsFrom = new List<Color>();
		bool children = GetBool(_args, "includechildren", true);
		Renderer[] renderers = children ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>();
		foreach (var renderer in renderers)
		{
			var material = renderer.material;
			if (material != null)
			{
				_materials.Add(material);
				_colorsFrom.Add(material.color);
			}
		}
		_alphaOnly = _method == "fade";
		if (_alphaOnly)
		{
			float alpha = GetFloat(_args, "alpha", GetFloat(_args, "amount", 0f));
			_colorTo = new Color(0f, 0f, 0f, alpha);
			return;
		}
		Color color = _args.ContainsKey("color") ? (Color)_args["color"] : (_colorsFrom.Count > 0 ? _colorsFrom[0] : Color.white);
		_colorTo = new Color(
			GetFloat(_args, "r", color.r),
			GetFloat(_args, "g", color.g),
			GetFloat(_args, "b", color.b),
			GetFloat(_args, "a", color.a));
	}

	private void Apply(float percent)
	{
		float eased = Ease(_easeType, percent);
		Transform t = transform;
		switch (_type)
		{
			case "move":
				SetPosition(t, _path != null ? PointOnSpline(_path, eased) : _from + (_to - _from) * eased);
				break;
			case "scale":
				t.localScale = _from + (_to - _from) * eased;
				break;
			case "rotate":
				SetRotation(t, _from + (_to - _from) * eased);
				break;
			case "color":
				for (int i = 0; i < _materials.Count; i++)
				{
					Color start = _colorsFrom[i];
					Color end = _alphaOnly ? new Color(start.r, start.g, start.b, _colorTo.a) : _colorTo;
					_materials[i].color = new Color(
						start.r + (end.r - start.r) * eased,
						start.g + (end.g - start.g) * eased,
						start.b + (end.b - start.b) * eased,
						start.a + (end.a - start.a) * eased);
				}
				break;
			case "shake":
				if (percent >= 1f)
				{
					SetPosition(t, _from);
				}
				else
				{
					float fade = 1f - percent;
					SetPosition(t, _from + new Vector3(
						RandomSpread(_to.x) * fade,
						RandomSpread(_to.y) * fade,
						RandomSpread(_to.z) * fade));
				}
				break;
		}
	}

	private object CurrentValue(float percent)
	{
		float eased = Ease(_easeType, percent);
		object from = _valueFrom;
		object to = _valueTo;
		if (from is Vector3)
		{
			Vector3 a = (Vector3)from;
			return a + ((Vector3)to - a) * eased;
		}
		if (from is Vector2)
		{
			Vector2 a = (Vector2)from;
			return a + ((Vector2)to - a) * eased;
		}
		if (from is Color)
		{
			Color a = (Color)from;
			Color b = (Color)to;
			return new Color(a.r + (b.r - a.r) * eased, a.g + (b.g - a.g) * eased, a.b + (b.b - a.b) * eased, a.a + (b.a - a.a) * eased);
		}
		// Values other than Vector3, Vector2 and Color are read as numbers here. A Rect, which
		// iTween's ValueTo also counts, is not IConvertible, so Convert.ToSingle throws
		// InvalidCastException.
		float start = Convert.ToSingle(from);
		float value = start + (Convert.ToSingle(to) - start) * eased;
		// Two int ends give a rounded int to "onupdate" here: from 0 to 10 at eased 0.46 gives 5.
		// iTween turns int arguments into float first, so it would hand 4.6 as a float.
		if (from is int && to is int)
		{
			return (int)Math.Round(value);
		}
		return value;
	}

	private void Finish()
	{
		_done = true;
		Call("oncomplete", "oncompletetarget", _args["oncompleteparams"], false);
		Destroy(this);
	}

	/// <summary>Ends the tween where it is, without its complete call; a shake puts the object back first.</summary>
	private void Kill()
	{
		if (_done)
		{
			return;
		}
		if (_started && _type == "shake")
		{
			SetPosition(transform, _from);
		}
		_done = true;
		Destroy(this);
	}

	private void Call(string key, string targetKey, object value, bool passValue)
	{
		object callback;
		if (_args == null || (callback = _args[key]) == null)
		{
			return;
		}
		GameObject target = _args[targetKey] as GameObject ?? gameObject;
		if (target == null)
		{
			return;
		}
		string methodName = callback.ToString();
		if (!passValue)
		{
			value = _args[key + "params"];
		}
		if (value == null)
		{
			target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void SetPosition(Transform t, Vector3 position)
	{
		if (_isLocal)
		{
			t.localPosition = position;
		}
		else
		{
			t.position = position;
		}
	}

	private void SetRotation(Transform t, Vector3 euler)
	{
		if (_isLocal)
		{
			t.localEulerAngles = euler;
		}
		else
		{
			t.eulerAngles = euler;
		}
	}

	private static float RandomSpread(float amount)
	{
		double r;
		lock (s_shakeRandom)
		{
			r = s_shakeRandom.NextDouble();
		}
		return (float)(r * 2.0 - 1.0) * amount;
	}

	private static float ShortestTarget(float from, float to)
	{
		float delta = Mathf.Repeat(to - from + 180f, 360f) - 180f;
		return from + delta;
	}

	private static float AngleLerp(float from, float to, float t)
	{
		return from + (ShortestTarget(from, to) - from) * t;
	}

	/// <summary>A Catmull-Rom spline through the points, with an extra control point at each end.</summary>
	private static Vector3[] BuildSpline(List<Vector3> points)
	{
		var spline = new Vector3[points.Count + 2];
		for (int i = 0; i < points.Count; i++)
		{
			spline[i + 1] = points[i];
		}
		spline[0] = points[0] + (points[0] - points[1]);
		int last = points.Count - 1;
		spline[spline.Length - 1] = points[last] + (points[last] - points[last - 1]);
		return spline;
	}

	private static Vector3 PointOnSpline(Vector3[] spline, float t)
	{
		int sections = spline.Length - 3;
		int section = Math.Min((int)Math.Floor(t * sections), sections - 1);
		section = Math.Max(section, 0);
		float u = t * sections - section;
		Vector3 a = spline[section];
		Vector3 b = spline[section + 1];
		Vector3 c = spline[section + 2];
		Vector3 d = spline[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	/// <summary>Reads a Vector3 (or a Transform's position, scale or angles) under a key.</summary>
	private static Vector3 GetVector(Hashtable args, string key, Vector3 fallback, bool isLocal, bool isScale = false, bool isRotation = false)
	{
		object value = args[key];
		if (value is Vector3)
		{
			return (Vector3)value;
		}
		if (value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return new Vector3(v.x, v.y, fallback.z);
		}
		var t = value as Transform;
		if (t != null)
		{
			if (isScale)
			{
				return t.localScale;
			}
			if (isRotation)
			{
				return isLocal ? t.localEulerAngles : t.eulerAngles;
			}
			return isLocal ? t.localPosition : t.position;
		}
		return fallback;
	}

	/// <summary>Overrides single axes with "x", "y" and "z" (times unit).</summary>
	private static Vector3 GetAxes(Hashtable args, Vector3 value, float unit)
	{
		if (args.ContainsKey("x"))
		{
			value.x = Convert.ToSingle(args["x"]) * unit;
		}
		if (args.ContainsKey("y"))
		{
			value.y = Convert.ToSingle(args["y"]) * unit;
		}
		if (args.ContainsKey("z"))
		{
			value.z = Convert.ToSingle(args["z"]) * unit;
		}
		return value;
	}

	private static float GetFloat(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle(value);
	}

	private static bool GetBool(Hashtable args, string key, bool fallback)
	{
		object value = args[key];
		return value == null ? fallback : Convert.ToBoolean(value);
	}

	private static EaseType ToEaseType(object value)
	{
		if (value is EaseType)
		{
			return (EaseType)value;
		}
		EaseType parsed;
		// A name that matches none of this enum's values, such as iTween's "spring" or
		// "easeInSine", falls back to easeOutExpo here, where iTween would use that curve.
		return Enum.TryParse(value.ToString(), true, out parsed) ? parsed : DefaultEase;
	}

	/// <summary>The eased share (0 at the start, 1 at the end, may overshoot) for a time share t.</summary>
	private static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float u = 1f - t; return 1f - u * u * u; }
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			case EaseType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(1f - u * u); }
			case EaseType.easeInOutCirc:
				return t < 0.5f
					? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t))
					: 0.5f * (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case EaseType.easeOutElastic:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			default: return t;
		}
	}

	private static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
