// Stand-in for NGUI's UILabel and NGUIText: a text widget. Nothing is drawn; the printed size is
// estimated from the text (half the font size per Latin character, the full size per other
// character, one font size per line), so code that measures text gets plausible numbers.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	static readonly Regex sMarkup = new Regex(@"^\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	/// <summary>Length of the markup tag that starts at index, or 0.</summary>
	internal static int MarkupLength(string text, int index)
	{
		if (text[index] != '[')
		{
			return 0;
		}
		Match m = sMarkup.Match(text.Substring(index, System.Math.Min(text.Length - index, 64)));
		return m.Success ? m.Length : 0;
	}

	internal static float CharWidth(char c, int fontSize)
	{
		return c < 0x100 ? fontSize * 0.5f : fontSize;
	}

	/// <summary>
	/// Lays the text out in lines no wider than maxWidth (0: no wrapping) and calls place for each
	/// printed character with its index, line and left edge.
	/// </summary>
	internal static Vector2 Layout(string text, int fontSize, float maxWidth, System.Action<int, int, float, float> place)
	{
		float x = 0f;
		float widest = 0f;
		int line = 0;
		for (int i = 0; i < text.Length; i++)
		{
			int tag = MarkupLength(text, i);
			if (tag > 0)
			{
				i += tag - 1;
				continue;
			}
			char c = text[i];
			if (c == '\n')
			{
				line++;
				x = 0f;
				continue;
			}
			float w = CharWidth(c, fontSize);
			if (maxWidth > 0f && x > 0f && x + w > maxWidth)
			{
				line++;
				x = 0f;
			}
			place?.Invoke(i, line, x, w);
			x += w;
			widest = Mathf.Max(widest, x);
		}
		return new Vector2(widest, text.Length == 0 ? 0f : (line + 1) * fontSize);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField]
	string mText = string.Empty;
	[SerializeField]
	int mFontSize = 16;
	[SerializeField]
	Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField]
	NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	/// <summary>Most lines the text prints on; 0 is no limit.</summary>
	public int maxLineCount;

	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			ProcessText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = value;
			ProcessText();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			ProcessText();
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	float WrapWidth
	{
		get { return mOverflow == Overflow.ResizeFreely ? 0f : mWidth; }
	}

	/// <summary>The estimated size of the text as printed.</summary>
	public Vector2 printedSize
	{
		get
		{
			Vector2 size = NGUIText.Layout(mText, mFontSize, WrapWidth, null);
			if (maxLineCount > 0)
			{
				size.y = Mathf.Min(size.y, maxLineCount * mFontSize);
			}
			return size;
		}
	}

	/// <summary>Labels that resize to their text take the printed size.</summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
		{
			return;
		}
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = Mathf.CeilToInt(size.x);
		}
		mHeight = Mathf.Max(Mathf.CeilToInt(size.y), mFontSize);
	}

	/// <summary>Sets the text; it wraps at the label's width.</summary>
	public void SetWrapText(string value)
	{
		text = value;
	}

	public void RefreshCustom()
	{
		ProcessText();
	}

	public void WrapOnResize()
	{
		ProcessText();
	}

	public void UpdateNGUIText()
	{
		ProcessText();
	}

	/// <summary>
	/// Index in the text of the character printed at the world position, if it lies inside one
	/// of the [start, end] ranges; otherwise -1.
	/// </summary>
	public int GetCharacterIndexAtPositionRangeSpecification(Vector3 worldPos, List<int[]> ranges)
	{
		Vector3 local = transform.InverseTransformPoint(worldPos);
		Vector2 pivotOffset = PivotOffset(mPivot);
		float left = -pivotOffset.x * mWidth;
		float top = (1f - pivotOffset.y) * mHeight;
		int found = -1;
		NGUIText.Layout(mText, mFontSize, WrapWidth, (index, line, x, w) =>
		{
			float y = top - line * mFontSize;
			if (found < 0 && local.x >= left + x && local.x < left + x + w && local.y <= y && local.y > y - mFontSize)
			{
				found = index;
			}
		});
		if (found < 0 || ranges == null)
		{
			return -1;
		}
		foreach (int[] range in ranges)
		{
			if (range.Length >= 2 && range[0] <= found && found <= range[1])
			{
				return found;
			}
		}
		return -1;
	}
}
