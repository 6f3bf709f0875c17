using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// The user's current two pick entry: the class choice, the deck drafted so far, the cards
	/// offered, the battle results and the entry's rewards. Reply keys: entry_info, class_info,
	/// deck_info, candidate_card_list, battle_result, rewards (each optional).
	/// </summary>
	public class TwoPickInfo
	{
		/// <summary>Where the entry stands.</summary>
		public enum PREPARE_STATE
		{
			CLASS_SELECT,
			CARD_SELECT,
			SETTING_COMPLETED,
			/// <summary>No entry: the arena screen enters (pays) first.</summary>
			NOT_ENTERED,
		}

		/// <summary>
		/// The entry itself. Reply keys: max_battle_count, is_retire.
		/// </summary>
		public class EntryInfo
		{
			public int maxBattleCount;
			public bool isRetire;

			public EntryInfo()
			{
			}

			public EntryInfo(JsonData data)
			{
				maxBattleCount = data["max_battle_count"].ToInt();
				isRetire = data["is_retire"].ToBoolean();
			}
		}

		public EntryInfo entryInfo = new EntryInfo();
		public CandidateClass classInfo = new CandidateClass();
		public Deck deckInfo = new Deck();
		public CandidateCardInfo candidateCardInfo = new CandidateCardInfo();
		public BattleResult battleResult = new BattleResult();
		public List<ReceivedReward> entryRewardList = new List<ReceivedReward>();

		public TwoPickInfo()
		{
		}

		public TwoPickInfo(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			if (Has(data, "entry_info"))
			{
				entryInfo = new EntryInfo(data["entry_info"]);
				_isEntered = true;
			}
			if (Has(data, "class_info"))
			{
				SetClassInfo(data["class_info"]);
			}
			if (Has(data, "deck_info"))
			{
				SetDeckInfo(data["deck_info"]);
			}
			if (Has(data, "candidate_card_list"))
			{
				SetCandidateCardList(data["candidate_card_list"]);
			}
			if (Has(data, "battle_result"))
			{
				battleResult = new BattleResult(data["battle_result"]);
			}
			if (Has(data, "rewards"))
			{
				SetEntryRewardList(data["rewards"]);
			}
		}

		private static bool Has(JsonData data, string key)
		{
			return data.Keys.Contains(key) && data[key] != null;
		}

		public void SetClassInfo(JsonData data)
		{
			classInfo = new CandidateClass(data);
		}

		public void SetDeckInfo(JsonData data)
		{
			deckInfo = new Deck(data);
		}

		public void SetCandidateCardList(JsonData data)
		{
			candidateCardInfo = new CandidateCardInfo(data);
		}

		public void SetEntryRewardList(JsonData data)
		{
			entryRewardList = new List<ReceivedReward>();
			if (data == null || !data.IsArray)
			{
				return;
			}
			for (int i = 0; i < data.Count; i++)
			{
				entryRewardList.Add(new ReceivedReward(data[i]));
			}
		}

		/// <summary>Whether the reply held an entry (the server sends entry_info only for one).</summary>
		private bool _isEntered;

		/// <summary>
		/// No entry yet; then class choice until a class is chosen, then drafting until every pick
		/// is made.
		/// </summary>
		public PREPARE_STATE GetPrepareState()
		{
			if (!_isEntered)
			{
				return PREPARE_STATE.NOT_ENTERED;
			}
			if (classInfo == null || classInfo.selectedClassId == 0)
			{
				return PREPARE_STATE.CLASS_SELECT;
			}
			if (deckInfo == null || !deckInfo.isSelectCompleted)
			{
				return PREPARE_STATE.CARD_SELECT;
			}
			return PREPARE_STATE.SETTING_COMPLETED;
		}
	}
}
