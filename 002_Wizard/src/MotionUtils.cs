using System;
using UnityEngine;

/// <summary>
/// Motion helpers shared by the battle views: easing curves, bezier paths, layers and particle
/// colours.
/// </summary>
public static class MotionUtils
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
	}

	/// <summary>Render layers the battle moves objects between.</summary>
	public enum LayerEnum
	{
		DEFAULT = 0,
		HAND = 10,
		FOREGROUND = 31,
	}

	/// <summary>
	/// Eases t (0 to 1) along the given curve; t is clamped first.
	/// </summary>
	public static float GetEase(float t, EaseType type)
	{
		t = Mathf.Clamp01(t);
		switch (type)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return -t * (t - 2f);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			case EaseType.easeInExpo:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t;
				}
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			default:
				return t;
		}
	}

	/// <summary>
	/// Points along the quadratic bezier from p0 to p2 bent towards p1; the first is p0 and the
	/// last is p2.
	/// </summary>
	public static Vector3[] GetBezierQuad(Vector3 p0, Vector3 p1, Vector3 p2, int divideCount = 10)
	{
		var count = Mathf.Max(2, divideCount);
		var points = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			float t = i / (float)(count - 1);
			float u = 1f - t;
			points[i] = p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
		}
		return points;
	}

	/// <summary>
	/// Points along the cubic bezier from p0 to p3 with the control points p1 and p2.
	/// </summary>
	public static Vector3[] GetBezierCubic(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int divideCount = 10)
	{
		var count = Mathf.Max(2, divideCount);
		var points = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			float t = i / (float)(count - 1);
			float u = 1f - t;
			points[i] = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
		}
		return points;
	}

	/// <summary>
	/// Number of decimal digits of a non-negative value; 0 has one digit.
	/// </summary>
	public static int GetDigit(int value)
	{
		value = Mathf.Abs(value);
		int digit = 1;
		while (value >= 10)
		{
			value /= 10;
			digit++;
		}
		return digit;
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayerAll(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = layer;
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			SetLayerAll(obj.transform.GetChild(i).gameObject, layer);
		}
	}

	/// <summary>
	/// Sets the start colour of every particle system under root (inactive ones too); each one is
	/// then handed to onChange.
	/// </summary>
	public static void ChangeParticleSystemColor(GameObject root, Color color, Action<ParticleSystem> onChange = null)
	{
		if (root == null)
		{
			return;
		}
		foreach (var particleSystem in root.GetComponentsInChildren<ParticleSystem>(true))
		{
			particleSystem.startColor = color;
			if (onChange != null)
			{
				onChange(particleSystem);
			}
		}
	}
}
