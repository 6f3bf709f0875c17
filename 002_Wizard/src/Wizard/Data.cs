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

		public static UserTutorial UserTutorial;
		public static MyPage MyPage;
		public static QuestInfo QuestInfo;
		public static QuestFinish QuestFinish;
		public static PracticeDataMgr PracticeDataMgr;
		public static DoMatchingData DoMatchingDetail;
		public static RoomBattleMatching RoomBattleMatching;
		public static InitializeRoomBattle InitializeRoomBattle;
		public static ReplayInfo ReplayInfo;

		public static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Entry TwoPickEntry;

		public static PackOpen PackOpen;
		public static Wizard.Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo ItemPurchaseInfo;

		public static MailTop MailTop;
		public static VoteData VoteInfo;
		public static Wizard.Scripts.Network.Data.TaskData.TotalBpReward.PeriodInfo TotalBpPeriodInfo;
		public static Wizard.Scripts.Network.Data.TaskData.TotalBpReward.RewardInfo TotalBpRewardInfo;

		public static FriendInfo FriendInfo;
		public static SendFriendApplyInfo SendFriendApplyInfo;
		public static ReceiveFriendApplyInfo ReceiveFriendApplyInfo;
		public static SearchUserInfo SearchUserInfo;

		public static EmptyDeckInfo EmptyDeckInfo;
		public static DeckBuilder.GenerateDeckCode GenerateDeckCode;
		public static DeckBuilder.GetDeckDataFromCode DeckDataFromDeckCode;

		public static Wizard.Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories MyMasterPointHistories;

		/// <summary>
		/// Makes the masters and every task's holder new and empty (at boot and after a language
		/// change). The replies that tasks build whole (two pick, rankings, recovery, replays) stay
		/// null until their task runs.
		/// </summary>
		public static void Initialize()
		{
			SystemText = new SystemText();

			UserTutorial = new UserTutorial();
			MyPage = new MyPage();
			QuestInfo = new QuestInfo();
			QuestFinish = new QuestFinish();
			PracticeDataMgr = new PracticeDataMgr(null);
			DoMatchingDetail = new DoMatchingData();
			RoomBattleMatching = new RoomBattleMatching();
			InitializeRoomBattle = new InitializeRoomBattle();
			ReplayInfo = new ReplayInfo();

			TwoPickEntry = null;

			PackOpen = new PackOpen();
			ItemPurchaseInfo = new Wizard.Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo();

			MailTop = new MailTop();
			VoteInfo = new VoteData();
			TotalBpPeriodInfo = new Wizard.Scripts.Network.Data.TaskData.TotalBpReward.PeriodInfo();
			TotalBpRewardInfo = null;

			FriendInfo = new FriendInfo();
			SendFriendApplyInfo = new SendFriendApplyInfo();
			ReceiveFriendApplyInfo = new ReceiveFriendApplyInfo();
			SearchUserInfo = new SearchUserInfo();

			EmptyDeckInfo = new EmptyDeckInfo();
			GenerateDeckCode = new DeckBuilder.GenerateDeckCode();
			DeckDataFromDeckCode = new DeckBuilder.GetDeckDataFromCode();

			MyMasterPointHistories = null;
		}
	}
}
