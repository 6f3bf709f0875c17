// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale,
// TweenRotation) and the AnimationOrTween direction. An enabled tween moves its value from `from`
// to `to` over `duration` seconds of frames (after `delay`), then disables itself and runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mFactor;
	int mDirection = 1;

	/// <summary>Forward while it plays from `from` to `to`.</summary>
	public AnimationOrTween.Direction direction
	{
		get { return mDirection < 0 ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	/// <summary>Advances by the frame's (unscaled) time once the delay is over.</summary>
	protected virtual void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f)
			{
				return;
			}
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += duration > 0f ? mDirection * dt / duration : mDirection;
		bool done = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, done);
		if (done)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	/// <summary>Sets the value at factor (0 is `from`, 1 is `to`).</summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction, with the delay to wait again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>The tween of type T on the object (added if missing), restarted forward over duration.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	/// <summary>Ends a tween begun with no duration at once, at its end value.</summary>
	protected void FinishIfInstant()
	{
		if (duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached;
	float mAlpha = 1f;

	/// <summary>The alpha of the object's UIRect (or the first one below it).</summary>
	public float value
	{
		get
		{
			Cache();
			return mRect != null ? mRect.alpha : mAlpha;
		}
		set
		{
			Cache();
			mAlpha = value;
			if (mRect != null)
			{
				mRect.alpha = value;
			}
		}
	}

	void Cache()
	{
		if (mCached)
		{
			return;
		}
		mCached = true;
		mRect = NGUITools.Existing<UIRect>(gameObject);
		if (mRect == null)
		{
			mRect = GetComponentInChildren<UIRect>();
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached;
	Color mColor = Color.white;

	/// <summary>The colour of the object's widget (or the first one below it).</summary>
	public Color value
	{
		get
		{
			Cache();
			return mWidget != null ? mWidget.color : mColor;
		}
		set
		{
			Cache();
			mColor = value;
			if (mWidget != null)
			{
				mWidget.color = value;
			}
		}
	}

	void Cache()
	{
		if (mCached)
		{
			return;
		}
		mCached = true;
		mWidget = NGUITools.Existing<UIWidget>(gameObject);
		if (mWidget == null)
		{
			mWidget = GetComponentInChildren<UIWidget>();
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}
