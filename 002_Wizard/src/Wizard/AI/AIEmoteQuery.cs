using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// The AI's emote set, whether emotes are on, and the cool-down of each category in operations.
	/// </summary>
	public class AIEmoteQuery
	{
		private readonly EnemyAI _ai;
		private AIEmoteSet _emoteSet;
		private bool _isEmoteOn = true;
		private readonly Dictionary<int, int> _intervals = new Dictionary<int, int>();

		public AIEmoteQuery(EnemyAI ai)
		{
			_ai = ai;
		}

		/// <summary>
		/// The emote set made from the rows of an emote file.
		/// </summary>
		public void SetEmoteSet(List<AIEmoteDataAsset> emoteRows)
		{
			_emoteSet = new AIEmoteSet();
			_emoteSet.CreateFromAsset(emoteRows);
		}

		public void SetOnOffEmote(bool isOn)
		{
			_isEmoteOn = isOn;
		}

		/// <summary>
		/// The commands of a category, none when emotes are off or no set is given.
		/// </summary>
		public List<AIEmoteCmd> GetCommands(int categoryKey)
		{
			if (!_isEmoteOn || _emoteSet == null)
			{
				return new List<AIEmoteCmd>();
			}
			return _emoteSet.EmoteCmds.Where(c => c.CategoryKey == categoryKey).ToList();
		}

		public int GetCategoryInterval(int categoryKey)
		{
			int interval;
			return _intervals.TryGetValue(categoryKey, out interval) ? interval : 0;
		}

		public void SetInterval(int categoryKey, int interval)
		{
			_intervals[categoryKey] = interval;
		}

		/// <summary>
		/// One operation passed: every cool-down goes down by one.
		/// </summary>
		public void OnOperation()
		{
			foreach (int key in _intervals.Keys.ToList())
			{
				if (_intervals[key] > 0)
				{
					_intervals[key]--;
				}
			}
		}
	}
}
