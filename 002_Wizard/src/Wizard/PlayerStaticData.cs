using System.Collections.Generic;
using Cute;
using UnityEngine;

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

		public static int UserViewerID
		{
			get { return GameMgr.GetIns() != null ? GameMgr.GetIns().GetViewerID() : 0; }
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
			/// <summary>Sizes of the user's emblem image.</summary>
		public enum EmblemTexSize
		{
			S,
			M,
		}

		/// <summary>Sizes of the user's degree image.</summary>
		public enum DegreeTexSize
		{
			S,
		}

		/// <summary>Sizes of the user's flag.</summary>
		public enum CountryTexSize
		{
			S,
			M,
		}

		/// <summary>Sizes of the user's rank icon.</summary>
		public enum RankTexSize
		{
			S,
			L,
		}

		/// <summary>
		/// The images of one of the user's marks (emblem, degree, flag, rank) in each size, loaded
		/// for the mark the user has now.
		/// </summary>
		public class UserTexture
		{
			private readonly ResourcesManager.AssetLoadPathType[] _pathTypes;
			private readonly System.Func<string> _currentKey;
			private readonly Texture[] _textures;
			private string _key;

			public UserTexture(System.Func<string> currentKey, params ResourcesManager.AssetLoadPathType[] pathTypes)
			{
				_currentKey = currentKey;
				_pathTypes = pathTypes;
				_textures = new Texture[pathTypes.Length];
			}

			/// <summary>
			/// Loads the images of the user's current mark; an empty mark (no flag) loads none.
			/// </summary>
			public void Load()
			{
				_key = _currentKey();
				for (int i = 0; i < _pathTypes.Length; i++)
				{
					_textures[i] = string.IsNullOrEmpty(_key) || Toolbox.ResourcesManager == null
						? null
						: Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(_key, _pathTypes[i], true), true);
				}
			}

			/// <summary>
			/// The mark changed from oldKey to newKey: the new mark's images are loaded.
			/// </summary>
			public void ChangeTexture(string oldKey, string newKey)
			{
				if (_key == newKey)
				{
					return;
				}
				_key = newKey;
				for (int i = 0; i < _pathTypes.Length; i++)
				{
					_textures[i] = Toolbox.ResourcesManager == null
						? null
						: Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(newKey, _pathTypes[i], true), true);
				}
			}

			/// <summary>
			/// Shows the image of a size in a texture widget, loading it first when the user's mark
			/// changed since the last load.
			/// </summary>
			public void Attach(UITexture target, int size)
			{
				if (target == null)
				{
					return;
				}
				if (_key != _currentKey())
				{
					Load();
				}
				target.mainTexture = _textures[size];
			}
		}

		public static readonly UserTexture UserEmblemTexture = new UserTexture(() => UserEmblemID.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, ResourcesManager.AssetLoadPathType.Emblem_M);
		public static readonly UserTexture UserDegreeTexture = new UserTexture(() => UserDegreeID.ToString(), ResourcesManager.AssetLoadPathType.Degree_S);
		public static readonly UserTexture UserCountryTexture = new UserTexture(() => UserCountryCode, ResourcesManager.AssetLoadPathType.Country_S, ResourcesManager.AssetLoadPathType.Country_M);
		public static readonly UserTexture UserRankTexture = new UserTexture(() => UserRank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, ResourcesManager.AssetLoadPathType.RankIcon_L);

		public static void LoadUserEmblemTexture()
		{
			UserEmblemTexture.Load();
		}

		public static void LoadUserDegreeTexture()
		{
			UserDegreeTexture.Load();
		}

		public static void LoadUserCountryTexture()
		{
			UserCountryTexture.Load();
		}

		public static void LoadUserRankTexture()
		{
			UserRankTexture.Load();
		}

		public static void AttachUserEmblemTexture(UITexture target, EmblemTexSize size)
		{
			UserEmblemTexture.Attach(target, (int)size);
		}

		public static void AttachUserDegreeTexture(UITexture target, DegreeTexSize size)
		{
			UserDegreeTexture.Attach(target, (int)size);
		}

		public static void AttachUserCountryTexture(UITexture target, CountryTexSize size)
		{
			UserCountryTexture.Attach(target, (int)size);
		}

		public static void AttachUserRankTexture(UITexture target, RankTexSize size)
		{
			UserRankTexture.Attach(target, (int)size);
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
