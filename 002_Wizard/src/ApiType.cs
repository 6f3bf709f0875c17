/*
 * Maps each kind of client-to-server request to the relative endpoint path it is sent to. The
 * nested Type enum names the requests. The static ApiList dictionary holds one path string per
 * key, read back by using a Type value as the key. There is no logic beyond that lookup, so the
 * rules live in the data: which members have an entry, which paths already carry a query string,
 * and which contain a format placeholder.
 */
using System.Collections.Generic;

/// <summary>
/// Holds no instance state and only groups the Type enum with the ApiList table. Both are reached
/// through the class name: for example, ApiType.ApiList[ApiType.Type.Load] yields "load/index".
/// </summary>
public class ApiType
{
    /// <summary>
    /// Members take implicit int values by position, starting at 0 for SignUp, so Load is 1 and
    /// Mypage is 2. Inserting or reordering a member shifts the number of every member after it, so
    /// anything that stores or compares these as integers would read a different request. Appending
    /// at the end keeps existing values unchanged.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// SignUp has no entry in ApiList, so ApiList[Type.SignUp] throws KeyNotFoundException and
        /// TryGetValue returns false. The same holds for RankMatchSetParam, RankMatchStart,
        /// FreeMatchSetParam, FreeMatchStart, PaymentItemList, PaymentStart, PaymentCancel,
        /// PaymentFinish and BirthUpdate.
        /// </summary>
        SignUp,
        Load,
        Mypage,
        MypageFinishBattle,
        MypageRefresh,
        MyPageCodeInput,
        TutorialUpdate,
        TutorialUpdateAction,
        CardDestruct,
        CardCreate,
        PremiumCardConversion,
        CardProtect,
        DeckInfo,
        DeckUpdate,
        DeckNameUpdate,
        DeckSet,
        EmptyDeckInfo,
        DeckOrder,
        DeckUpdateSleeve,
        DeckLeaderSkinUpdate,
        TournamentSignup,
        TournamentDeckLockRelease,
        /// <summary>
        /// The Convention members map under offline_event/ rather than deck/, so each has a path
        /// separate from its plain deck counterpart: DeckUpdate goes to "deck/update" while
        /// DeckUpdateConvention goes to "offline_event/deck_update".
        /// </summary>
        DeckUpdateConvention,
        DeckNameUpdateConvention,
        DeckUpdateSleeveConvention,
        DeckLeaderSkinUpdateConvention,
        DeckInfoConvention,
        /// <summary>
        /// Quest members are routed to story/ paths, for example QuestStart to "story/start", so a
        /// path cannot be derived from the member name and must be looked up.
        /// </summary>
        QuestInfo,
        QuestStart,
        QuestFinish,
        FriendInfo,
        SendFriendApplyInfo,
        ReceiveFriendApplyInfo,
        FriendApplySend,
        FriendApplyApprove,
        FriendApplyCancel,
        FriendApplyCancelAll,
        FriendApplyReject,
        FriendApplyRejectAll,
        FriendReject,
        FriendUserSearch,
        PlayedTogetherInfo,
        TotalBpInfo,
        TotalBpRewardReceive,
        TotalBpRewardReceiveAll,
        InformationTop,
        /// <summary>
        /// The path ends in a fixed "/1" segment, so an InformationDetail lookup always returns
        /// "information/detail/1" whatever detail is wanted.
        /// </summary>
        InformationDetail,
        /// <summary>
        /// Mail requests go to gift/ paths: MailTop to "gift/top" and MailRead to
        /// "gift/receive_gift".
        /// </summary>
        MailTop,
        MailRead,
        RankMatchSetParam,
        RankMatchStart,
        /// <summary>
        /// RankMatchFinish maps to "rank_battle/finish", so the ranked Match and Battle members
        /// share the rank_battle/ prefix despite their different names.
        /// </summary>
        RankMatchFinish,
        FreeMatchSetParam,
        FreeMatchStart,
        FreeMatchFinish,
        RankBattleDoMatching,
        RankBattleFinishLoad,
        RankBattleForceFinish,
        FreeBattleDoMatching,
        FreeBattleFinishLoad,
        FreeBattleForceFinish,
        OpenRoomMatchFinish,
        OpenRoomBattleBattleDoMatching,
        OpenRoomBattleFinishLoad,
        OpenRoomBattleForceFinish,
        OpenRoom2PickMatchFinish,
        OpenRoomBattle2PickBattleDoMatching,
        OpenRoomBattle2PickFinishLoad,
        EventRoomBattleBattleDoMatching,
        EventRoomBattleFinishLoad,
        /// <summary>
        /// BattleRecovery and AbortRecovery map under the shared battle/ prefix rather than under
        /// any single mode's prefix.
        /// </summary>
        BattleRecovery,
        AbortRecovery,
        /// <summary>
        /// EventRoomMatchFinish goes to "open_room_offline_event_battle/finish", the same prefix as
        /// the EventRoomBattle matching and load requests, not the open_room_battle/ prefix of the
        /// entries around it in the table.
        /// </summary>
        EventRoomMatchFinish,
        OpenRoomBattleCreateRoom,
        OpenRoomBattleCloseRoom,
        OpenRoomBattleKickRoom,
        /// <summary>
        /// OpenRoomBattleSetDeck maps to "open_room_battle/set_deck", while the other room actions
        /// of this group use "open_room/". EventRoomBattleSetDeck likewise uses
        /// "open_room_offline_event_battle/" instead of "open_room_offline_event/".
        /// </summary>
        OpenRoomBattleSetDeck,
        OpenRoomBattleEnterRoom,
        OpenRoomBattleLeaveRoom,
        OpenRoomBattleWatch,
        OpenRoomInitializeRoomBattle,
        EventRoomBattleCreateRoom,
        EventRoomBattleEnterRoom,
        EventRoomBattleSetDeck,
        EventRoomInitializeRoomBattle,
        EventRoomBattleLeaveRoom,
        EventRoomBattleCloseRoom,
        EventRoomBattleKickRoom,
        OpenRoom2PickBattleDeckReset,
        OpenRoom2PickBattleBeginCreateDeck,
        OpenRoom2PickBattleSelectClass,
        OpenRoom2PickBattleSelectCard,
        /// <summary>
        /// The Draft members mirror the plain two-pick room members name for name and differ only
        /// in the "open_room_two_pick_backdraft_battle/" prefix. For example,
        /// OpenRoom2PickDraftBattleSelectCard maps to
        /// "open_room_two_pick_backdraft_battle/select_card_set".
        /// </summary>
        OpenRoom2PickDraftBattleDeckReset,
        OpenRoom2PickDraftBattleBeginCreateDeck,
        OpenRoom2PickDraftBattleSelectClass,
        OpenRoom2PickDraftBattleSelectCard,
        OpenRoomBattle2PickDraftBattleDoMatching,
        OpenRoom2PickDraftMatchFinish,
        OpenRoomBattle2PickDraftFinishLoad,
        /// <summary>
        /// OpenRoomMultiDeckSet maps to "deck/deck_entry" and EventRoomMultiDeckSet to
        /// "offline_event/deck_entry". OpenRoomMultiGetHistory reads "open_room/get_score", while
        /// the reset members use ".../initialize_room_battle_history".
        /// </summary>
        OpenRoomMultiDeckSet,
        OpenRoomMultiResetHistory,
        OpenRoomMultiGetHistory,
        EventRoomMultiDeckSet,
        EventRoomMultiResetHistory,
        /// <summary>
        /// The draft-phase arena requests (Top through Retire) use arena_two_pick/. DoMatching,
        /// FinishLoad and FinishBattle use arena_two_pick_battle/ instead.
        /// </summary>
        ArenaTwoPickTop,
        ArenaTwoPickEntry,
        ArenaTwoPickClassCharaChoose,
        ArenaTwoPickCardChoose,
        ArenaTwoPickFinish,
        ArenaTwoPickRewardInfo,
        ArenaTwoPickRetire,
        ArenaTwoPickDoMatching,
        ArenaTwoPickFinishLoad,
        ArenaTwoPickFinishBattle,
        PackInfo,
        PackOpen,
        BuildDeckInfo,
        BuildDeckBuy,
        /// <summary>
        /// SkinInfo reads "leader_skin/products". LeaderSkinInfo and LeaderSkinUpdate also sit
        /// under leader_skin/, as "leader_skin/ids" and "leader_skin/set", so the same prefix
        /// serves both shop and selection requests.
        /// </summary>
        SkinInfo,
        SkinBuySingle,
        SkinBuyMulti,
        SkinBuyMultiReward,
        SleeveInfo,
        SleeveBuy,
        SleeveList,
        ItemPurchaseInfo,
        ItemPurchaseBuy,
        MissionInfo,
        MissionReceiveReward,
        MissionRetire,
        MissionBuyAdditionalRight,
        MissionChangeReceiveSetting,
        AchievementReceiveReward,
        NameUpdate,
        RegionCodeUpdate,
        ConfigUpdate,
        /// <summary>
        /// Most Debug members map under debug/. DebugAddBattlePoint goes to
        /// "rank_match/add_battle_point" and DebugTutorialUpdate to "tutorial/debug_update", so
        /// matching on the "debug/" prefix would not catch those two.
        /// </summary>
        DebugCacheClear,
        DebugPlusRupy,
        DebugPlusFrupy,
        DebugResetRupy,
        DebugResetFrupy,
        DebugUpdateCard,
        DebugUpdateCard1,
        DebugUpdateCard2,
        DebugResetCard,
        DebugResetSleeve,
        DebugReleaseClassChara,
        DebugAddBattlePoint,
        DebugTutorialUpdate,
        PaymentItemList,
        PaymentStart,
        PaymentCancel,
        PaymentFinish,
        BirthUpdate,
        EmblemInfo,
        EmblemUpdate,
        DegreeInfo,
        DegreeUpdate,
        LeaderSkinInfo,
        LeaderSkinUpdate,
        RankingPeriodList,
        RankMatchClassWinInfo,
        MasterPointInfo,
        TwoPickWinInfo,
        MyMasterPointHistories,
        ItemAcquireHistoryInfo,
        PracticeInfo,
        PracticeFinish,
        /// <summary>
        /// CountryCodeSet maps under config/, next to ConfigUpdate. Both trace-log requests map
        /// under rank_battle/ as "add_client_log" and "add_last_turn_log".
        /// </summary>
        CountryCodeSet,
        SendTraceLog,
        SendLastTraceLog,
        /// <summary>
        /// These two paths already contain a query string with format=msgpack, so any further
        /// parameter has to be appended with "&amp;", not "?".
        /// </summary>
        GenerateDeckCode,
        GetDeckInfoFromDeckCode,
        /// <summary>
        /// The path holds a {0} placeholder for the lang value and must be formatted before use:
        /// string.Format with "en" gives "deck_image?lang=en&amp;format=msgpack", while sending it
        /// unformatted leaves the literal braces in the path. GenerateDeckImageMaintenance is plain
        /// "deck/image" with no placeholder or query.
        /// </summary>
        GenerateDeckImage,
        GenerateDeckImageMaintenance,
        InviteGetFriendList,
        InviteFriend,
        InviteGetList,
        InviteCancel,
        InviteAccept,
        /// <summary>
        /// InviteConfigUpdate maps under config/ ("config/update_frind_battle_config"), while the
        /// other Invite members use friend_battle/.
        /// </summary>
        InviteConfigUpdate,
        ReplayInfo,
        ReplayDetail,
        /// <summary>
        /// GrandMaster maps to "profile/get_grand_master_data" and MasterResetMonth to
        /// "rank_battle/get_latest_master_point", so neither shares the ranking/ prefix of the
        /// other master point requests.
        /// </summary>
        GrandMaster,
        MasterResetMonth,
        BattleReport,
        Vote,
        VoteData,
        /// <summary>
        /// The agreement requests map under check/. Vote and VoteData map under vote/ as "execute"
        /// and "info".
        /// </summary>
        CheckAgreement,
        AcceptAgreement,
    }

    /// <summary>
    /// Built once by the collection initializer when ApiType is first used. The initializer calls
    /// Add for each pair, so a repeated key throws ArgumentException and the type fails to
    /// initialize, which shows up as TypeInitializationException on first access. The field is
    /// public, static and not readonly, so any code can reassign it or change entries for the whole
    /// process. Lookup depends neither on enum order nor on the grouping below, and every path is
    /// relative, with no leading slash.
    /// </summary>
    public static Dictionary<Type, string> ApiList = new Dictionary<Type, string>()
    {
        { Type.Load, "load/index" },
        { Type.Mypage, "mypage/index" },
        { Type.MypageFinishBattle, "mypage/finish_battle" },
        { Type.MypageRefresh, "mypage/refresh" },
        { Type.MyPageCodeInput, "campaign/regist_serial_code" },
        { Type.TutorialUpdate, "tutorial/update" },
        { Type.TutorialUpdateAction, "tutorial/update_action" },
        { Type.CardDestruct, "card/destruct" },
        { Type.CardCreate, "card/create" },
        { Type.PremiumCardConversion, "card/create_foil_card" },
        { Type.CardProtect, "card/protect" },
        { Type.DeckInfo, "deck/info" },
        { Type.DeckUpdate, "deck/update" },
        { Type.DeckNameUpdate, "deck/update_name" },
        { Type.DeckSet, "deck/set_deck_redis" },
        { Type.EmptyDeckInfo, "deck/get_empty_deck_number" },
        { Type.DeckOrder, "deck/update_order" },
        { Type.DeckUpdateSleeve, "deck/update_sleeve" },
        { Type.DeckLeaderSkinUpdate, "deck/update_leader_skin" },
        { Type.TournamentSignup, "tournament/signup" },
        { Type.TournamentDeckLockRelease, "tournament/deck_lock_release" },

        { Type.DeckInfoConvention, "offline_event/deck_info" },
        { Type.DeckUpdateConvention, "offline_event/deck_update" },
        { Type.DeckNameUpdateConvention, "offline_event/update_deck_name" },
        { Type.DeckUpdateSleeveConvention, "offline_event/update_sleeve" },
        { Type.DeckLeaderSkinUpdateConvention, "offline_event/update_leader_skin" },

        { Type.QuestInfo, "story/info" },
        { Type.QuestStart, "story/start" },
        { Type.QuestFinish, "story/finish" },

        { Type.FriendInfo, "friend/info" },
        { Type.SendFriendApplyInfo, "friend/send_apply_info" },
        { Type.ReceiveFriendApplyInfo, "friend/receive_apply_info" },
        { Type.FriendApplySend, "friend/send_apply" },
        { Type.FriendApplyApprove, "friend/approve_apply" },
        { Type.FriendApplyCancel, "friend/cancel_apply" },
        { Type.FriendApplyCancelAll, "friend/cancel_apply_all" },
        { Type.FriendApplyReject, "friend/reject_apply" },
        { Type.FriendApplyRejectAll, "friend/reject_apply_all" },
        { Type.FriendReject, "friend/reject_friend" },
        { Type.FriendUserSearch, "friend/search_user" },
        { Type.PlayedTogetherInfo, "friend/played_together_info" },

        { Type.TotalBpInfo, "total_bp_reward/period_info" },
        { Type.TotalBpRewardReceive, "total_bp_reward/receive" },
        { Type.TotalBpRewardReceiveAll, "total_bp_reward/receive_all" },

        { Type.InformationTop, "information/top" },
        { Type.InformationDetail, "information/detail/1" },

        { Type.MailTop, "gift/top" },
        { Type.MailRead, "gift/receive_gift" },

        { Type.BattleRecovery, "battle/get_recevery_params" },
        { Type.AbortRecovery, "battle/abort_recovery" },

        { Type.RankMatchFinish, "rank_battle/finish" },

        { Type.RankBattleDoMatching, "rank_battle/do_matching" },
        { Type.RankBattleFinishLoad, "rank_battle/finish_load" },
        { Type.RankBattleForceFinish, "rank_battle/force_finish" },

        { Type.FreeBattleDoMatching, "free_battle/do_matching" },
        { Type.FreeBattleFinishLoad, "free_battle/finish_load" },
        { Type.FreeMatchFinish, "free_battle/finish" },
        { Type.FreeBattleForceFinish, "free_battle/force_finish" },

        { Type.OpenRoomBattleBattleDoMatching, "open_room_battle/do_matching" },
        { Type.OpenRoomBattleFinishLoad, "open_room_battle/finish_load" },
        { Type.OpenRoomMatchFinish, "open_room_battle/finish" },
        { Type.OpenRoomBattleForceFinish, "open_room_battle/force_finish"  },
        { Type.EventRoomMatchFinish, "open_room_offline_event_battle/finish" },

        { Type.OpenRoomBattle2PickBattleDoMatching, "open_room_two_pick_battle/do_matching" },
        { Type.OpenRoomBattle2PickFinishLoad, "open_room_two_pick_battle/finish_load" },
        { Type.OpenRoom2PickMatchFinish, "open_room_two_pick_battle/finish" },

        { Type.EventRoomBattleBattleDoMatching, "open_room_offline_event_battle/do_matching" },
        { Type.EventRoomBattleFinishLoad, "open_room_offline_event_battle/finish_load" },

        { Type.OpenRoomBattleCreateRoom, "open_room/create_room" },
        { Type.OpenRoomBattleCloseRoom, "open_room/close_room" },
        { Type.OpenRoomBattleKickRoom, "open_room/kick_room" },
        { Type.OpenRoomBattleSetDeck, "open_room_battle/set_deck" },
        { Type.OpenRoomBattleEnterRoom, "open_room/enter_room" },
        { Type.OpenRoomBattleLeaveRoom, "open_room/leave_room" },
        { Type.OpenRoomBattleWatch, "open_room/watch_room" },
        { Type.OpenRoomInitializeRoomBattle, "open_room/initialize_room_battle" },

        { Type.EventRoomBattleCreateRoom, "open_room_offline_event/create_room" },
        { Type.EventRoomBattleEnterRoom, "open_room_offline_event/enter_room" },
        { Type.EventRoomBattleSetDeck, "open_room_offline_event_battle/set_deck" },
        { Type.EventRoomInitializeRoomBattle, "open_room_offline_event/initialize_room_battle" },
        { Type.EventRoomBattleLeaveRoom, "open_room_offline_event/leave_room" },
        { Type.EventRoomBattleCloseRoom, "open_room_offline_event/close_room" },
        { Type.EventRoomBattleKickRoom, "open_room_offline_event/kick_room"  },

        { Type.OpenRoom2PickBattleDeckReset, "open_room_two_pick_battle/reset_deck" },
        { Type.OpenRoom2PickBattleBeginCreateDeck, "open_room_two_pick_battle/begin_create_deck" },
        { Type.OpenRoom2PickBattleSelectClass, "open_room_two_pick_battle/select_class" },
        { Type.OpenRoom2PickBattleSelectCard, "open_room_two_pick_battle/select_card_set" },

        { Type.OpenRoom2PickDraftBattleDeckReset, "open_room_two_pick_backdraft_battle/reset_deck" },
        { Type.OpenRoom2PickDraftBattleBeginCreateDeck, "open_room_two_pick_backdraft_battle/begin_create_deck" },
        { Type.OpenRoom2PickDraftBattleSelectClass, "open_room_two_pick_backdraft_battle/select_class" },
        { Type.OpenRoom2PickDraftBattleSelectCard, "open_room_two_pick_backdraft_battle/select_card_set" },

        { Type.OpenRoomBattle2PickDraftBattleDoMatching, "open_room_two_pick_backdraft_battle/do_matching" },
        { Type.OpenRoom2PickDraftMatchFinish, "open_room_two_pick_backdraft_battle/finish" },
        { Type.OpenRoomBattle2PickDraftFinishLoad, "open_room_two_pick_backdraft_battle/finish_load" },
        
        { Type.OpenRoomMultiDeckSet, "deck/deck_entry" },
        { Type.OpenRoomMultiResetHistory, "open_room/initialize_room_battle_history" },
        { Type.OpenRoomMultiGetHistory, "open_room/get_score" },

        { Type.EventRoomMultiDeckSet, "offline_event/deck_entry" },
        { Type.EventRoomMultiResetHistory, "open_room_offline_event/initialize_room_battle_history" },

        { Type.ArenaTwoPickTop, "arena_two_pick/top" },
        { Type.ArenaTwoPickEntry, "arena_two_pick/entry" },
        { Type.ArenaTwoPickClassCharaChoose, "arena_two_pick/class_choose" },
        { Type.ArenaTwoPickCardChoose, "arena_two_pick/card_choose" },
        { Type.ArenaTwoPickFinish, "arena_two_pick/finish" },
        { Type.ArenaTwoPickRewardInfo, "arena_two_pick/reward_info" },
        { Type.ArenaTwoPickRetire, "arena_two_pick/retire" },
        
        { Type.ArenaTwoPickDoMatching, "arena_two_pick_battle/do_matching" },
        { Type.ArenaTwoPickFinishLoad, "arena_two_pick_battle/finish_load" },
        { Type.ArenaTwoPickFinishBattle, "arena_two_pick_battle/finish" },

        { Type.PackInfo, "pack/info" },
        { Type.PackOpen, "pack/open" },

        { Type.BuildDeckInfo, "build_deck/info" },
        { Type.BuildDeckBuy, "build_deck/buy" },

        { Type.SkinInfo, "leader_skin/products" },
        { Type.SkinBuySingle, "leader_skin/buy" },
        { Type.SkinBuyMulti, "leader_skin/buy_set" },
        { Type.SkinBuyMultiReward, "leader_skin/buy_set_item" },

        { Type.SleeveInfo, "sleeve/info" },
        { Type.SleeveBuy, "sleeve/buy" },
        { Type.SleeveList, "sleeve/sleeve_list" },

        { Type.ItemPurchaseInfo, "item_purchase/info" },
        { Type.ItemPurchaseBuy, "item_purchase/purchase" },

        { Type.MissionInfo, "mission/info" },
        { Type.MissionReceiveReward, "mission/receive_reward" },
        { Type.MissionRetire, "mission/retire" },
        { Type.MissionBuyAdditionalRight, "mission/buy_additional_right" },
        { Type.MissionChangeReceiveSetting, "mission/change_receive_setting" },

        { Type.AchievementReceiveReward, "achievement/receive_reward" },

        { Type.NameUpdate, "account/update_name" },
        { Type.RegionCodeUpdate, "account/update_region_code" },
        { Type.ConfigUpdate, "config/update" },

        { Type.DebugCacheClear, "debug/memcache_flush" },
        { Type.DebugPlusRupy, "debug/plus_rupy" },
        { Type.DebugPlusFrupy, "debug/plus_frupy" },
        { Type.DebugResetRupy, "debug/reset_rupy" },
        { Type.DebugResetFrupy, "debug/reset_frupy" },
        { Type.DebugUpdateCard, "debug/update_card" },
        { Type.DebugUpdateCard1, "debug/update_card_1" },
        { Type.DebugUpdateCard2, "debug/update_card_2" },
        { Type.DebugResetCard, "debug/reset_card" },
        { Type.DebugResetSleeve, "debug/reset_sleeve" },
        { Type.DebugReleaseClassChara, "debug/release_class_chara" },
        { Type.DebugAddBattlePoint, "rank_match/add_battle_point" },
        { Type.DebugTutorialUpdate, "tutorial/debug_update" },

        { Type.EmblemInfo, "emblem/emblem_list" },
        { Type.EmblemUpdate, "emblem/update_emblem" },
        
        { Type.DegreeInfo, "degree/degree_list" },
        { Type.DegreeUpdate, "degree/update_degree" },

        { Type.LeaderSkinInfo, "leader_skin/ids" },
        { Type.LeaderSkinUpdate, "leader_skin/set" },
        
        { Type.RankingPeriodList, "ranking/get_viewable_ranking_period_list" },
        { Type.RankMatchClassWinInfo, "ranking/rank_match_class_win_info" },
        { Type.MasterPointInfo, "ranking/master_point_info" },
        { Type.TwoPickWinInfo, "ranking/two_pick_win_info" },
        { Type.MyMasterPointHistories, "ranking/my_master_point_histories" },

        { Type.ItemAcquireHistoryInfo, "item_acquire_history/info" },

        { Type.PracticeInfo, "practice/info" },
        { Type.PracticeFinish, "practice/finish" },

        { Type.CountryCodeSet, "config/update_country_code" },
        { Type.SendTraceLog, "rank_battle/add_client_log" },
        { Type.SendLastTraceLog, "rank_battle/add_last_turn_log" },

        { Type.GenerateDeckCode, "deck_code?format=msgpack" },
        { Type.GetDeckInfoFromDeckCode, "deck?format=msgpack" },
        { Type.GenerateDeckImage, "deck_image?lang={0}&format=msgpack" },
        { Type.GenerateDeckImageMaintenance, "deck/image" },

        { Type.InviteGetFriendList, "friend_battle/friend_list" },
        { Type.InviteFriend, "friend_battle/invite" },
        { Type.InviteGetList, "friend_battle/invitation_list" },
        { Type.InviteCancel, "friend_battle/cancel" },
        { Type.InviteAccept, "friend_battle/accept" },
        { Type.InviteConfigUpdate, "config/update_frind_battle_config" },

        { Type.ReplayInfo, "replay/info" },
        { Type.ReplayDetail, "replay/detail" },

        { Type.GrandMaster, "profile/get_grand_master_data" },
        { Type.MasterResetMonth, "rank_battle/get_latest_master_point" },

        { Type.BattleReport, "report/battle_report" },

        { Type.Vote, "vote/execute" },
        { Type.VoteData, "vote/info" },
        { Type.CheckAgreement, "check/check_agreement" },
        { Type.AcceptAgreement, "check/accept_agreement" },
    };
}
