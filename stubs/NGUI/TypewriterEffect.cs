// Stand-in for NGUI's TypewriterEffect: reveals its label's text a few characters a frame
// (charsPerSecond), markup tags at once, then runs onFinished. It starts when enabled and again on
// ResetToBeginning; Finish shows the whole text at once.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>When set, the label's alpha goes to 1 as the next text starts to show.</summary>
	public bool IsSetAlpha;

	UILabel mLabel;
	string mFullText = string.Empty;
	string mShown;
	int mOffset;
	float mPending;
	bool mReset = true;
	bool mActive;

	protected virtual void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	public void ResetToBeginning()
	{
		mReset = true;
		mActive = true;
	}

	protected virtual void Update()
	{
		if (!mActive)
		{
			return;
		}
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null)
			{
				return;
			}
		}
		if (mReset || mLabel.text != mShown)
		{
			// A new text: either a restart or the game set the label meanwhile.
			mReset = false;
			mFullText = mLabel.text;
			mOffset = 0;
			mPending = 0f;
			if (IsSetAlpha)
			{
				IsSetAlpha = false;
				mLabel.alpha = 1f;
			}
		}
		if (charsPerSecond <= 0)
		{
			mOffset = mFullText.Length;
		}
		else
		{
			mPending += Time.deltaTime * charsPerSecond;
		}
		while (mOffset < mFullText.Length)
		{
			int tag = NGUIText.MarkupLength(mFullText, mOffset);
			if (tag > 0)
			{
				mOffset += tag;
				continue;
			}
			if (mPending < 1f)
			{
				break;
			}
			mOffset++;
			mPending -= 1f;
		}
		mShown = mFullText.Substring(0, mOffset);
		mLabel.text = mShown;
		if (mOffset >= mFullText.Length)
		{
			Finished();
		}
	}

	/// <summary>Shows the whole text now and runs onFinished.</summary>
	public void Finish()
	{
		if (!mActive)
		{
			return;
		}
		if (!mReset && mLabel != null)
		{
			mOffset = mFullText.Length;
			mShown = mFullText;
			mLabel.text = mFullText;
		}
		Finished();
	}

	void Finished()
	{
		mActive = false;
		EventDelegate.Execute(onFinished);
	}
}
