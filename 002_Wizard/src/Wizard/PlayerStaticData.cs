using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The signed-in user's figures as the screens show them, read from (and written back to) the
	/// load reply in Data.Load.data, and the user's agreement and partner states.
	/// </summary>
	public static partial class PlayerStaticData
	{
		/// <summary>
		/// The user's agreement to the terms or privacy policy, as the server numbers it.
		/// </summary>
		public enum AgreementState
		{
			/// <summary>Never agreed.</summary>
			None = 0,
			Agreed = 1,
			/// <summary>Agreed to an earlier version; must agree again.</summary>
			Reset = 2,
		}

		public static AgreementState _tosAgreementState = AgreementState.None;
		public static AgreementState _privacyPolicyAgreementState = AgreementState.None;

		/// <summary>A partner (official) user.</summary>
		public static bool IsOfficialUser;

		/// <summary>Orbs for turning cards into premium prints.</summary>
		public static int UserOrbNum;

		private static LoadDetail Detail
		{
			get { return Data.Load != null ? Data.Load.data : null; }
		}

		private static UserInfo Info
		{
			get { return Detail != null ? Detail.user_info : null; }
		}

		private static UserRank Rank
		{
			get { return Detail != null ? Detail.user_rank : null; }
		}

		private static UserCrystalCount Crystal
		{
			get { return Detail != null ? Detail.user_crystal_count : null; }
		}

		/// <summary>The signed-up player's viewer id (the login keeps it).</summary>
		public static int UserViewerID
		{
			get { return Cute.Certification.ViewerId; }
		}

		public static string UserName
		{
			get { return Info != null ? Info.name : string.Empty; }
			set { if (Info != null) { Info.name = value; } }
		}

		public static int UserEmblemID
		{
			get { return Info != null ? Info.selected_emblem_id : 0; }
			set { if (Info != null) { Info.selected_emblem_id = value; } }
		}

		public static int UserDegreeID
		{
			get { return Info != null ? Info.selected_degree_id : 0; }
			set { if (Info != null) { Info.selected_degree_id = value; } }
		}

		public static string UserCountryCode
		{
			get { return Info != null ? Info.country_code : string.Empty; }
			set { if (Info != null) { Info.country_code = value ?? string.Empty; } }
		}

		public static int UserCrystalCount
		{
			get { return Crystal != null ? Crystal.total_crystal : 0; }
		}

		public static int UserRupyCount
		{
			get { return Crystal != null ? Crystal.rupy : 0; }
		}

		public static int UserRedEtherCount
		{
			get { return Crystal != null ? Crystal.red_ether : 0; }
			set { if (Crystal != null) { Crystal.red_ether = value; } }
		}

		/// <summary>Rank (1 is the lowest).</summary>
		public static int UserRank
		{
			get { return Rank != null ? Rank.rank : 0; }
			set { if (Rank != null) { Rank.rank = value; } }
		}

		/// <summary>Battle points in total.</summary>
		public static int UserBattlePoint
		{
			get { return Rank != null ? Rank.battle_point : 0; }
			set { if (Rank != null) { Rank.battle_point = value; } }
		}

		public static int UserMasterPoint
		{
			get { return Rank != null ? Rank.master_point : 0; }
			set { if (Rank != null) { Rank.master_point = value; } }
		}

		/// <summary>Battle points gathered within the current rank.</summary>
		public static int UserBattlePointEachRank
		{
			get
			{
				RankInfo info = GetRankInfo(UserRank);
				int start = info != null ? info.accumulate_point : 0;
				return System.Math.Max(0, UserBattlePoint - start);
			}
		}

		/// <summary>Battle points still needed for the next rank.</summary>
		public static int UserNextRankExp
		{
			get { return Rank != null ? Rank.until_next_rank_point : 0; }
		}

		/// <summary>Rank match wins in total.</summary>
		public static int UserRankWinCount
		{
			get { return Rank != null ? Rank.rank_match_total_win_count : 0; }
		}

		/// <summary>True while a promotion series is running.</summary>
		public static bool UserPromotionFlag
		{
			get { return Detail != null && Detail.user_promotion_match != null && Detail.user_promotion_match.is_promotion; }
			set
			{
				if (Detail != null && Detail.user_promotion_match != null)
				{
					Detail.user_promotion_match.is_promotion = value;
				}
			}
		}

		/// <summary>Matches played in the promotion series.</summary>
		public static int UserPromotionMatchCount
		{
			get
			{
				UserPromotionMatch match = Detail != null ? Detail.user_promotion_match : null;
				return match != null ? match.win + match.lose : 0;
			}
		}

		/// <summary>Whether the promotion match at an index (from 0) was won.</summary>
		public static bool UserPromotionIsWin(int index)
		{
			UserPromotionMatch match = Detail != null ? Detail.user_promotion_match : null;
			return match != null && index >= 0 && index < 31 && (match.battle_result & (1 << index)) != 0;
		}

		public static bool IsMasterRank()
		{
			return Rank != null && Rank.is_master_rank;
		}

		public static bool IsGrandMasterRank()
		{
			return Rank != null && Rank.is_grand_master_rank;
		}

		/// <summary>True at the last rank of the rank table.</summary>
		public static bool IsMaxRank()
		{
			List<RankInfo> list = Detail != null ? Detail.rank_info_list : null;
			return list != null && list.Count > 0 && UserRank >= list.Count;
		}

		private static RankInfo GetRankInfo(int rank)
		{
			List<RankInfo> list = Detail != null ? Detail.rank_info_list : null;
			if (list == null)
			{
				return null;
			}
			return list.Find(info => info.RankId == rank);
		}

		/// <summary>
		/// Card pack tickets owned, by the ticket's item id.
		/// </summary>
		public static int GetPackTicketNum(string itemId)
		{
			Dictionary<string, int> tickets = Detail != null ? Detail.user_pack_ticket : null;
			int num;
			if (tickets != null && itemId != null && tickets.TryGetValue(itemId, out num))
			{
				return num;
			}
			return 0;
		}

		public static void UpdatePackTicketNum(string itemId, int num)
		{
			if (Detail == null || itemId == null)
			{
				return;
			}
			if (Detail.user_pack_ticket == null)
			{
				Detail.user_pack_ticket = new Dictionary<string, int>();
			}
			Detail.user_pack_ticket[itemId] = num;
		}
			/// <summary>
		/// How many of an item the user has (currencies, tickets, orbs, copies of a card).
		/// </summary>
		public static int GetHaveItems(Item.Id type, int id, Item.TicketType ticketType)
		{
			switch (type)
			{
				case Item.Id.CrystalFree:
					return UserCrystalCount;
				case Item.Id.Rupy:
					return UserRupyCount;
				case Item.Id.RedEther:
					return UserRedEtherCount;
				case Item.Id.Card:
					return GameMgr.GetIns() != null ? GameMgr.GetIns().GetDataMgrIns().GetPossessionCardNum(id) : 0;
				case Item.Id.Ticket:
					switch (ticketType)
					{
						case Item.TicketType.CardPackTicket:
							return GetPackTicketNum(id.ToString());
						case Item.TicketType.Orb:
							return UserOrbNum;
						case Item.TicketType.TwoPickTicket:
							return (Data.ArenaActiveList != null && Data.ArenaActiveList.dataArray != null && Data.ArenaActiveList.dataArray.Length > 0)
								? Data.ArenaActiveList.dataArray[0].ticketNum : 0;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Sets how many of an item the user has now, as a purchase reply gives it.
		/// </summary>
		public static void UpdateHaveItems(Item.Id type, int id, int currentNum, Item.TicketType ticketType)
		{
			switch (type)
			{
				case Item.Id.CrystalFree:
					if (Crystal != null)
					{
						Crystal.total_crystal = currentNum;
					}
					break;
				case Item.Id.Rupy:
					if (Crystal != null)
					{
						Crystal.rupy = currentNum;
					}
					break;
				case Item.Id.RedEther:
					UserRedEtherCount = currentNum;
					break;
				case Item.Id.Ticket:
					switch (ticketType)
					{
						case Item.TicketType.CardPackTicket:
							UpdatePackTicketNum(id.ToString(), currentNum);
							break;
						case Item.TicketType.Orb:
							UserOrbNum = currentNum;
							break;
						case Item.TicketType.TwoPickTicket:
							if (Data.ArenaActiveList != null && Data.ArenaActiveList.dataArray != null)
							{
								foreach (ArenaActiveListDetail detail in Data.ArenaActiveList.dataArray)
								{
									detail.ticketNum = currentNum;
								}
							}
							break;
					}
					break;
			}
		}
	}
}
