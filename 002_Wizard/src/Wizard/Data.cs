/*
 * Keeps process-wide static references to the masters, the system text and the latest reply object
 * of each server task, so one task's code writes a field and any screen reads it without passing
 * it along. The static constructor calls Initialize before Data is first used, and every later
 * Initialize call swaps each field for a new object or null, so a reference cached elsewhere keeps
 * pointing at the old holder. Fields left null by Initialize must be checked before use.
 */
namespace Wizard
{
	/// <summary>
	/// The client's data hub: the masters, the texts and the last reply of each server task. The
	/// tasks fill it and the screens read it.
	/// </summary>
	public static class Data
	{
		/// <summary>
		/// The time of the server's last reply, to tell the server's "now" between replies.
		/// </summary>
		public static class User
		{
			/// <summary>Server time of the last load or battle finish reply.</summary>
			public static System.DateTime ConnectTime;
			/// <summary>Time.realtimeSinceStartup when ConnectTime was taken.</summary>
			public static float ConnectSinceStartUp;
		}

		public static SystemText SystemText;
		/// <summary>
		/// CardMaster.GetInstance compares Master.CardList by reference against the list it was
		/// built from, so after Master is replaced its next call builds the card parameters again
		/// instead of serving the old ones.
		/// </summary>
		public static Master Master;

		public static Load Load;
		public static UserTutorial UserTutorial;
		public static MyPage MyPage;
		public static QuestInfo QuestInfo;
		public static QuestFinish QuestFinish;
		public static PracticeFinish PracticeFinish;
		public static PracticeDataMgr PracticeDataMgr;
		public static FreeMatchFinish FreeMatchFinish;
		public static RankMatchFinish RankMatchFinish;
		public static RoomMatchFinish RoomMatchFinish;
		public static DoMatchingData DoMatchingDetail;
		public static RoomBattleMatching RoomBattleMatching;
		public static InitializeRoomBattle InitializeRoomBattle;
		public static InviteFriendBattle InviteFriendBattle;
		/// <summary>
		/// RecoveryNetworkBattleMgrContentsCreator reads seed and is_mulligan_end from this field,
		/// so that creator's RandomSeed and CreatePhaseCreator throw a NullReferenceException
		/// unless a recovery reply has been stored here after the last Initialize.
		/// </summary>
		public static BattleRecoveryInfo BattleRecoveryInfo;
		public static ReplayDetail ReplayBattleInfo;
		public static ReplayInfo ReplayInfo;

		public static ArenaActiveList ArenaActiveList;
		public static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo TwoPickInfo;
		public static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Entry TwoPickEntry;
		public static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Finish TwoPickFinish;
		public static RoomTwoPickInfo RoomTwoPickInfo;
		public static RoomTwoPickBeforeBattleInfo RoomTwoPickBeforeBattleInfo;

		public static PackInfo PackInfo;
		public static PackOpen PackOpen;
		public static Wizard.Scripts.Network.Data.TaskData.SleevePurchase.SleevePurchaseInfo SleevePurchaseInfo;
		public static Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchaseInfo BuildDeckPurchaseInfo;
		public static Wizard.Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo ItemPurchaseInfo;
		public static Wizard.Scripts.Network.Data.TaskData.ItemAcquireHistoryInfo ItemAcquireHistoryInfo;

		public static MailTop MailTop;
		public static ReadMail ReadMail;
		public static MissionInfo MissionInfo;
		public static VoteData VoteInfo;
		public static Wizard.Scripts.Network.Data.TaskData.TotalBpReward.PeriodInfo TotalBpPeriodInfo;
		public static Wizard.Scripts.Network.Data.TaskData.TotalBpReward.RewardInfo TotalBpRewardInfo;

		public static FriendInfo FriendInfo;
		public static SendFriendApplyInfo SendFriendApplyInfo;
		public static ReceiveFriendApplyInfo ReceiveFriendApplyInfo;
		public static SearchUserInfo SearchUserInfo;
		public static PlayedTogetherInfo PlayedTogetherInfo;

		public static EmptyDeckInfo EmptyDeckInfo;
		public static DeckBuilder.GenerateDeckCode GenerateDeckCode;
		public static DeckBuilder.GetDeckDataFromCode DeckDataFromDeckCode;

		public static Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriodList RankingPeriodList;
		public static Wizard.Scripts.Network.Data.TaskData.Ranking.MonthlyRanking MasterPointInfo;
		public static Wizard.Scripts.Network.Data.TaskData.Ranking.MonthlyRanking RankMatchClassWinInfo;
		public static Wizard.Scripts.Network.Data.TaskData.Ranking.MonthlyRanking TwoPickWinInfo;
		public static Wizard.Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories MyMasterPointHistories;

		/// <summary>
		/// The hub starts initialized, so texts and holders are there before the boot's own
		/// Initialize call.
		/// </summary>
		static Data()
		{
			// The runtime runs this once, before the first access to any member of Data, so no
			// reader sees the fields unset; a later explicit Initialize builds every holder a
			// second time and drops the first set.
			Initialize();
		}

		/// <summary>
		/// Makes the masters and every task's holder new and empty (at boot and after a language
		/// change). The replies that tasks build whole (two pick, rankings, recovery, replays) stay
		/// null until their task runs.
		/// </summary>
		public static void Initialize()
		{
			// Data.User is not touched here, so ConnectTime and ConnectSinceStartUp keep their
			// values across a re-initialization.
			SystemText = new SystemText();
			Master = new Master();

			Load = new Load();
			UserTutorial = new UserTutorial();
			MyPage = new MyPage();
			QuestInfo = new QuestInfo();
			QuestFinish = new QuestFinish();
			PracticeFinish = new PracticeFinish();
			PracticeDataMgr = new PracticeDataMgr(null);
			FreeMatchFinish = new FreeMatchFinish();
			RankMatchFinish = new RankMatchFinish();
			RoomMatchFinish = new RoomMatchFinish();
			DoMatchingDetail = new DoMatchingData();
			RoomBattleMatching = new RoomBattleMatching();
			InitializeRoomBattle = new InitializeRoomBattle();
			InviteFriendBattle = new InviteFriendBattle();
			// Of the three battle and replay fields, only ReplayInfo gets an empty holder; code
			// reading BattleRecoveryInfo or ReplayBattleInfo must check for null first.
			BattleRecoveryInfo = null;
			ReplayBattleInfo = null;
			ReplayInfo = new ReplayInfo();

			ArenaActiveList = null;
			// The two-pick fields are mixed: ArenaActiveList, TwoPickInfo and TwoPickEntry are
			// null, while TwoPickFinish and both room two-pick holders are new objects, so a null
			// check is needed only on the first three.
			TwoPickInfo = null;
			TwoPickEntry = null;
			TwoPickFinish = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Finish();
			RoomTwoPickInfo = new RoomTwoPickInfo();
			RoomTwoPickBeforeBattleInfo = new RoomTwoPickBeforeBattleInfo();

			PackInfo = new PackInfo();
			PackOpen = new PackOpen();
			SleevePurchaseInfo = new Wizard.Scripts.Network.Data.TaskData.SleevePurchase.SleevePurchaseInfo();
			BuildDeckPurchaseInfo = new Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchaseInfo();
			ItemPurchaseInfo = new Wizard.Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo();
			// ItemAcquireHistoryInfo and TotalBpRewardInfo are the only null fields among the shop
			// and reward holders; their siblings, including TotalBpPeriodInfo, are created empty.
			ItemAcquireHistoryInfo = null;

			MailTop = new MailTop();
			ReadMail = new ReadMail();
			MissionInfo = new MissionInfo();
			VoteInfo = new VoteData();
			TotalBpPeriodInfo = new Wizard.Scripts.Network.Data.TaskData.TotalBpReward.PeriodInfo();
			TotalBpRewardInfo = null;

			FriendInfo = new FriendInfo();
			SendFriendApplyInfo = new SendFriendApplyInfo();
			ReceiveFriendApplyInfo = new ReceiveFriendApplyInfo();
			SearchUserInfo = new SearchUserInfo();
			PlayedTogetherInfo = new PlayedTogetherInfo();

			EmptyDeckInfo = new EmptyDeckInfo();
			GenerateDeckCode = new DeckBuilder.GenerateDeckCode();
			DeckDataFromDeckCode = new DeckBuilder.GetDeckDataFromCode();

			// All five ranking fields start null, so a ranking screen that reads them before its
			// task has stored a reply gets null.
			RankingPeriodList = null;
			MasterPointInfo = null;
			RankMatchClassWinInfo = null;
			TwoPickWinInfo = null;
			MyMasterPointHistories = null;
		}
	}
}
