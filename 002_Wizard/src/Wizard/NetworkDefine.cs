/*
 * Holds the network result-code constants and the per-feature maintenance codes. It also keeps a
 * lookup of server result codes whose error dialog can only be closed and cannot send the player
 * back to the title. IsCloseOnlyDialogError answers membership in that lookup for the UI layer.
 */
using System.Collections.Generic;

namespace Wizard
{
    public static class NetworkDefine
    {
        /// <summary>
        /// The result code every task's Parse compares against before it reads response data.
        /// </summary>
        public const int RC_OK = 1;

        /// <summary>
        /// The same success code, as the tasks that compare against a normal response name it.
        /// </summary>
        public const int NORMAL_API_RESPONSE = 1;

        /// <summary>
        /// Server result codes for maintenance on a single feature, listed by feature rather than
        /// in numeric order; for example 2032 sits between 2007 and 2008.
        /// </summary>
        public enum MAINTENANCE_TYPE
        {
            PROFILE_MAINTENANCE = 2001,
            MYPAGE_MAINTENANCE = 2002,
            GIFT_MAINTENANCE = 2003,
            SIGNUP_MAINTENANCE = 2004,
            PAYMENT_MAINTENANCE_iOS = 2005,
            PAYMENT_MAINTENANCE_ANDROID = 2006,
            PAYMENT_MAINTENANCE_DMM = 2025,
            PAYMENT_MAINTENANCE_STEAM = 2026,
            SHOP_CARDPACK_MAINTENANCE = 2007,
            SHOP_BUILDDECK_MAINTENANCE = 2032,
            SHOP_SLEEVE_MAINTENANCE = 2008,
            SHOP_SKIN_MAINTENANCE = 2024,
            SHOP_ITEM_MAINTENANCE = 2037,
            ACHIEVEMENT_MAINTENANCE = 2009,
            MISSION_MAINTENANCE = 2010,
            BP_POINT_MAINTENANCE = 2011,
            FREEBATTLE_MAINTENANCE = 2012,
            RANKBATTLE_MAINTENANCE = 2013,
            ROOM_BATTLE_MAINTENANCE = 2014,
            STORY_MAINTENANCE = 2015,
            PRACTICE_MAINTENANCE = 2016,
            ARENA_MAINTENANCE = 2017,
            CARD_MAINTENANCE = 2018,
            DECK_MAINTENANCE = 2019,
            TUTORIAL_MAINTENANCE = 2020,
            ACCOUNT_MAINTENANCE = 2021,
            FRIEND_MAINTENANCE = 2022,
            TWOPICK_MAINTENANCE = 2023,
            ROOM_TWOPICK_MAINTENANCE = 2029,
            ROOM_ALL_MAINTENANCE = 2030,
            ROOM_WATCHING_MAINTENANCE = 2031,
            ROOM_RULE_BO1 = 2038,
            ROOM_RULE_TWO_PICK = 2039,
            ROOM_RULE_TWO_PICK_BACKDRAFT = 2040,
            ROOM_RULE_BO3 = 2041,
            ROOM_RULE_BO5 = 2042
        };

        // エラー表示はタイトルに戻れないダイアログ
        private static Dictionary<int, string> closeDialogErrorCode = new Dictionary<int, string>()
        {
            {
                1401,
                "RC_CARD_NUMBER_DESTRUCT_ERROR"
            },
            {
                1402,
                "RC_CARD_NOT_DESTRUCT_ERROR"
            },
            {
                1403,
                "RC_CARD_NOT_CREATE_ERROR"
            },
            {
                1026,
                "RC_RED_ETHER_NOT_ENOUGH_ERROR"
            },
            {
                1551,
                "RC_FRINED_COUNT_OVER_ERROR"
            },
            {
                1552,
                "RC_PARTNER_FRIEND_COUNT_OVER_ERROR"
            },
            {
                1553,
                "RC_IS_FRIEND_ERROR"
            },
            {
                1554,
                "RC_REQUEST_MAX_ERROR"
            },
            {
                1555,
                "RC_IS_FRIEND_APPLY_ERROR"
            },
            {
                1556,
                "RC_GET_UNREAD_FRIEND_REQUEST"
            },
            {
                1557,
                "RC_SEARCH_USER_NOT_FOUND"
            },
            {
                1558,
                "RC_FRIEND_UNREAD_REQUEST_MAX_ERROR"
            },
            {
                1559,
                "RC_FRIEND_APPLY_NOT_FOUND_ERROR"
            },
            {
                1560,
                "RC_FRIEND_DENY_NOT_FOUND_ERROR"
            },
            {
                1561,
                "RC_FRIEND_CANSEL_NOT_FOUND_ERROR"
            },
            {
                1562,
                "RC_FRIEND_ACCEPT_NOT_FOUND_ERROR"
            },
            {
                1601,
                "RC_NG_PRESENT_INVALID_ACCESS"
            },
            {
                207,
                "RC_NG_WORD_ERROR"
            },
            {
                2001,
                "RC_PRESENT_RECEIVE_ERROR_NO_PRESRNT"
            },
            {
                2051,
                "RC_NOT_ENOUGH_ERROR"
            },
            {
                2102,
                "RC_STAMINA_MAX_ERROR"
            },
            {
                2103,
                "RC_USER_STATUS_ERROR"
            },
            {
                300,
                "RC_PAYMENT_HISTORY_ERROR"
            },
            {
                301,
                "RC_PAYMENT_ALREADY_ERROR"
            },
            {
                302,
                "RC_PRODUCT_DATA_CSV_ERROR"
            },
            {
                303,
                "RC_PAYMENT_RECEIPT_ERROR"
            },
            {
                304,
                "RC_PAYMENT_LIMIT_ERROR"
            },
            {
                305,
                "RC_PAYMENT_TIMEOUT_ERROR"
            },
            {
                306,
                "RC_PAYMENT_RESPONSE_ERROR"
            },
            {
                307,
                "RC_PAYMENT_AGE_GROUP_ERROR"
            },
            {
                308,
                "RC_PAYMENT_VALIDATION_ERROR"
            },
            {
                513,
                "RC_TRANSITION_CODE_NODATA_ERROR"
            },
            {
                514,
                "RC_TRANSITION_CODE_PUBLIC_ERROR"
            },
            {
                515,
                "RC_TRANSITION_CODE_EXPIRE_ERROR"
            },
            {
                530,
                "RC_EMAIL_VALIDATION_ERROR"
            },
            {
                531,
                "RC_EMAIL_SEND_ERROR"
            },
        };

        /// <summary>
        /// Returns true only when the code is a key of closeDialogErrorCode with a non-empty name.
        /// For example, 1401 maps to a name and gives true, while a code missing from the table
        /// gives false. Note that 2001 is both a key here and the value of PROFILE_MAINTENANCE.
        /// </summary>
        public static bool IsCloseOnlyDialogError(int ResultCode)
        {
            string dialogID = string.Empty;
            // The return value of TryGetValue is ignored; on a miss, dialogID is set to null,
            // which the check below treats as absent.
            closeDialogErrorCode.TryGetValue(ResultCode, out dialogID);

            // Relies on every entry having a non-empty name; an entry mapped to an empty string
            // would count as not present.
            return string.IsNullOrEmpty(dialogID) == false;
        }
    }
}
