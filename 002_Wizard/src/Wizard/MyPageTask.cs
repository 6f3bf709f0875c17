/*
 * Parses the main my-page reply into shared state. It replaces Data.MyPage.data with a new
 * MyPageDetail, then fills the nickname, crystals, mission, friend and mail counters, announce
 * info and feature maintenance codes. It goes on to arena info, the unfinished-battle flag, BP
 * period, invite settings and banners. When the reply asks for it, it also opens a login bonus
 * dialog and shows a maintenance notice. Any MyPageDetail field not set here falls back to its
 * default on every call. MyPageFinishBattleTask later relies on IsExistUnfinishedBattle set here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// マイページ情報を取得する
    /// </summary>
    public class MyPageTask : BaseTask
    {
        /// <summary>
        /// One constant serves both the presence check and the read of the maintenance time.
        /// </summary>
        private const string MAINTENANCE_TIME_KEY = "maintenance_time";

        public MyPageTask()
        {
            //Serverに送るtypeを選択する
            type = ApiType.Type.Mypage;
        }

        public void SetParameter()
        {
            MyPageTaskParam param = new MyPageTaskParam();
            this.Params = param;
        }

        protected override int Parse()
        {
            // On a non-normal status the old Data.MyPage.data is kept, because the replacement
            // below never runs.
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            // Dataインスタンス作成
            Data.MyPage.data = new MyPageDetail();
            // The list is created before the loop, so the Add calls below always have a target,
            // even when the reply list is empty.
            Data.MyPage.data.maintenance_code_list = new List<NetworkDefine.MAINTENANCE_TYPE>();
            // This zero is overwritten by unread_present_count a few steps later.
            Data.MyPage.data.unread_mail_count = 0;

            // データを整形して格納
            // プレイヤーのニックネーム
            Data.Load.data.user_info.name = ResponseData["data"]["user_info"]["name"].ToString();

            // 所持クリスタル数更新
            Data.Load.data.user_crystal_count.SetUserCrystalCount(ResponseData["data"]["user_crystal_count"]);
            
            // 未受取のミッション報酬個数
            Data.MyPage.data.unreceived_mission_reward_count = ResponseData["data"]["unreceived_mission_reward_count"].ToInt();

            // フレンド申請受信未処理件数
            Data.MyPage.data.ReceiveFriendApplyCount = ResponseData["data"]["receive_friend_apply_count"].ToInt();

            // 未開封メール件数
            Data.MyPage.data.unread_mail_count = ResponseData["data"]["unread_present_count"].ToInt();

            // システムメッセージ確認用ID情報
            Data.MyPage.data.last_announce_id = ResponseData["data"]["last_announce_id"].ToInt();

            // システムメッセージ最終更新日情報
            try
            {
                // DateTime.Parse throws FormatException on an unreadable string. The empty catch
                // then leaves last_announce_time at MyPageDetail's default.
                Data.MyPage.data.last_announce_time = DateTime.Parse(ResponseData["data"]["last_announce_update_time"].ToString());
            }
            catch
            {
            }

            // 各機能のメンテナンス情報
            JsonData maintenance_code_list = ResponseData["data"]["feature_maintenance_list"];
            // Each code is cast straight to MAINTENANCE_TYPE. For example, [3, 7] adds two
            // entries. C# enum casts accept ints with no named member without error.
            for (int i = 0; i < maintenance_code_list.Count; i++)
            {
                Data.MyPage.data.maintenance_code_list.Add((NetworkDefine.MAINTENANCE_TYPE)maintenance_code_list[i].ToInt());
            }
            
            // アリーナ情報更新
            Data.ArenaActiveList = new ArenaActiveList(ResponseData["data"]["arena_info"]);
            
            // Arenaフリー協賛情報更新
            Data.ArenaActiveList.FreeConvention = new ArenaFreeConvention(ResponseData["data"]["user_offline_event"]);

            // Without the key, IsExistUnfinishedBattle keeps the default of the new MyPageDetail.
            // The wait time is read only when the flag is true.
            if (ResponseData["data"].Keys.Contains("unfinished_battle_exists"))
            {
                Data.MyPage.data.IsExistUnfinishedBattle = ResponseData["data"]["unfinished_battle_exists"].ToBoolean();
                if (Data.MyPage.data.IsExistUnfinishedBattle)
                {
                    Data.MyPage.data.BattleFinishWaitTime = ResponseData["data"]["battle_finish_wait_time"].ToInt();
                }
            }
            
            // 累積BP期間情報更新
            Data.TotalBpPeriodInfo.Initialize(ResponseData["data"]["total_bp_period"]);

            // ログインボーナスシステムによりログインボーナスがもらえるフラグ付きなら、受け取りダイアログを表示する
            if (ResponseData["data"].Keys.Contains("can_give_daily_login_bonus")
                && ResponseData["data"]["can_give_daily_login_bonus"].ToBoolean())
            {
                SystemText systemText = Data.SystemText;
                // The login bonus dialog uses the back-to-title button layout at depth 10, with
                // the fade button turned off.
                DialogBase action = UIManager.GetInstance().CreateDialogClose(false);
                action.SetTitleLabel(systemText.Get("Dia_LoginBonus_001_Title"));
                action.SetText(systemText.Get("Dia_LoginBonus_001_Body"), false);
                action.SetButtonLayout(DialogBase.ButtonLayout.BackToTitleBtn);
                action.SetPanelDepth(10);
                action.SetFadeButtonEnabled(false);
            }

            // ユーザー設定情報取得
            Data.Load.data.user_config.ReceivedInvite = ResponseData["data"]["user_config"]["receive_invitation"].ToInt() == 1 ? true : false;
            // As on the line above, only exactly 1 sets an invite flag; 0 and 2 both give false.
            Data.Load.data.user_config.ReceivedInviteInBattle = ResponseData["data"]["user_config"]["receive_invitation_in_battle"].ToInt() == 1 ? true : false;
            Data.Load.data.user_config.ReceivedInviteInOffline = ResponseData["data"]["user_config"]["receive_invitation_in_offline"].ToInt() == 1 ? true : false;

            // フレンドのオフライン対戦勝負依頼件数
            Data.MyPage.data.ReceiveInviteCount = ResponseData["data"]["friend_battle_invite_count"].ToInt();

            // バナーリスト情報
            Data.Load.data._bannerList = new List<MyPageBanner.BannerInfo>();
            // _bannerList is recreated before this check, so a reply without "banner" leaves an
            // empty list.
            if (ResponseData["data"].Keys.Contains("banner"))
            {
                JsonData bannerData = ResponseData["data"]["banner"];
                MyPageBanner.BannerInfo bannerInfo = new MyPageBanner.BannerInfo();
                // Each banner copies image_name, click and status as strings.
                for (int i = 0; i < bannerData.Count; i++)
                {
                    bannerInfo.ImageName = bannerData[i]["image_name"].ToString();
                    bannerInfo.Click = bannerData[i]["click"].ToString();
                    bannerInfo.Status = bannerData[i]["status"].ToString();
                    Data.Load.data._bannerList.Add(bannerInfo);
                }
            }

            // メンテナンスの予定時間が来ている場合
            if (ResponseData["data"].Keys.Contains(MAINTENANCE_TIME_KEY))
            {
                // An unreadable time throws FormatException out of Parse, since no catch surrounds
                // this parse.
                DateTime maintenanceTime = DateTime.Parse(ResponseData["data"][MAINTENANCE_TIME_KEY].ToString());
                // The notice is handed to the MyPageUINew instance along with the parsed time.
                MyPageUINew.GetInstance().ShowMaintenanceNotification(maintenanceTime);
            }

            // The status returned is the one from base.Parse().
            return ret;
        }

        public class MyPageTaskParam : BaseParam
        {
        }
    }
}
