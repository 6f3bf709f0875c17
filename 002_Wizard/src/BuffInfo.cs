using System.Collections.Generic;

/// <summary>
/// A line of the card's buff list: what a skill of which card gave it.
/// </summary>
public class BuffInfo
{
	/// <summary>
	/// The buff list as the detail panel draws it: parallel lists of the giving card and the text.
	/// </summary>
	public class DrawBuffInfo
	{
		public int _drawBuffNum;
		public List<int> _baseCardIDList = new List<int>();
		public List<string> _buffTextList = new List<string>();

		public DrawBuffInfo(List<BuffInfo> buffInfo)
		{
			foreach (var buff in buffInfo)
			{
				if (buff == null)
				{
					continue;
				}
				_baseCardIDList.Add(buff.BaseCardId);
				_buffTextList.Add(buff.Text);
			}
			_drawBuffNum = _buffTextList.Count;
		}
	}

	public BuffInfo(int baseCardId, string text, SkillBase sourceSkill)
	{
		BaseCardId = baseCardId;
		Text = text;
		SourceSkill = sourceSkill;
	}

	public int BaseCardId { get; private set; }
	public string Text { get; private set; }
	public SkillBase SourceSkill { get; private set; }
}
