using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The content of a reward dialog: one row per reward added (its name and count), laid out in
	/// a grid when EndCreate is called.
	/// </summary>
	public class RewardBase : MonoBehaviour
	{
		/// <summary>
		/// One reward to show.
		/// </summary>
		private class Entry
		{
			public Item.Id type;
			public int id;
			public int count;
			public int itemType;
		}

		[SerializeField]
		private UIGrid _grid;

		/// <summary>Row template: labels[0] shows the reward's name and count.</summary>
		[SerializeField]
		private NguiObjs _rowTemplate;

		private readonly List<Entry> _entries = new List<Entry>();
		private readonly List<GameObject> _rows = new List<GameObject>();
		private CardDetailUI _cardDetail;

		/// <summary>
		/// The card detail a card reward's row opens.
		/// </summary>
		public void SetCardDetailUI(CardDetailUI cardDetail)
		{
			_cardDetail = cardDetail;
		}

		public void AddReward(ReceivedReward reward)
		{
			Add((Item.Id)reward.reward_type, reward.reward_id, reward.reward_count, reward.item_type);
		}

		public void AddReward(Reward reward)
		{
			Add((Item.Id)reward.reward_type, reward.reward_id, reward.reward_count, reward.item_type);
		}

		/// <summary>
		/// Adds the rewards of the story chapter being played (AreaSelectUI's story and chapter).
		/// </summary>
		public void AddStoryReward()
		{
			if (Data.QuestInfo == null || Data.QuestInfo.data == null || Data.QuestInfo.data.quest_master == null)
			{
				return;
			}
			QuestMaster quest = Data.QuestInfo.data.quest_master.Find(q => q.quest_id == AreaSelectUI.SELECT_QUEST_ID && q.chapter_id == AreaSelectUI.SELECT_CHAPTER);
			if (quest == null)
			{
				return;
			}
			foreach (QuestMaster.QuestReward reward in quest.reward)
			{
				Add((Item.Id)reward.reward_type, reward.reward_id, reward.reward_number, (int)Item.TicketType.None);
			}
		}

		private void Add(Item.Id type, int id, int count, int itemType)
		{
			_entries.Add(new Entry { type = type, id = id, count = count, itemType = itemType });
		}

		/// <summary>
		/// Makes a row for every reward added, in the order added.
		/// </summary>
		public void EndCreate()
		{
			foreach (GameObject row in _rows)
			{
				Destroy(row);
			}
			_rows.Clear();
			if (_rowTemplate == null)
			{
				return;
			}
			_rowTemplate.gameObject.SetActive(false);
			GameObject parent = _grid != null ? _grid.gameObject : gameObject;
			foreach (Entry entry in _entries)
			{
				GameObject row = NGUITools.AddChild(parent, _rowTemplate.gameObject);
				row.SetActive(true);
				NguiObjs objs = row.GetComponent<NguiObjs>();
				if (objs != null && objs.labels != null && objs.labels.Length > 0 && objs.labels[0] != null)
				{
					objs.labels[0].text = ReceiveReward.getTitle(entry.type, entry.id, entry.count, entry.itemType);
				}
				_rows.Add(row);
			}
			if (_grid != null)
			{
				_grid.Reposition();
			}
		}
	}
}
