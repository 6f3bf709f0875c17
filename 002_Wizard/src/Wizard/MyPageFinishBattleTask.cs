/*
 * Parses the reply to the my-page finish-battle call and stores the player's rank state in shared
 * data. After the base status check it reads check_unfinished_battle, which stays 0 when the key
 * is absent or null. Unless that value equals NoData, it copies class lists, rank-match progress,
 * rank fields, grand master points and demotion-match data into the data manager and
 * Data.Load.data. When Data.MyPage.data.IsExistUnfinishedBattle is set, it also opens a dialog
 * with a single OK button. The dialog's title and text depend on the check value and, for
 * FinishBattleWaiting, on is_win.
 */
using System.Linq;
using LitJson;

namespace Wizard
{
    public class MyPageFinishBattleTask : BaseTask
    {
        /// <summary>
        /// The API type chosen here decides which server call this task stands for.
        /// </summary>
        public MyPageFinishBattleTask()
        {
            this.type = ApiType.Type.MypageFinishBattle;
        }

        /// <summary>
        /// Params gets a bare BaseParam, so this call adds no fields of its own.
        /// </summary>
        public void SetParameter()
        {
            BaseParam param = new BaseParam();
            this.Params = param;
        }

        /// <summary>
        /// Every path returns base.Parse()'s status unchanged; the reads below run only when that
        /// status is NORMAL_API_RESPONSE.
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            //データを整形して格納
            int checkUnfinishedBattle = 0;
            // The same key is used for both the presence check and the read, so the two cannot
            // drift apart.
            string key = "check_unfinished_battle";
            // The key must exist and its value must be non-null. For example,
            // "check_unfinished_battle": null leaves checkUnfinishedBattle at 0.
            if (this.ResponseData["data"].Keys.Contains(key) && (this.ResponseData["data"][key] != null))
            {
                checkUnfinishedBattle = this.ResponseData["data"][key].ToInt();
            }

            //プレイヤーのクラス情報退避
            //ランクマッチの進行状況を退避
            if (checkUnfinishedBattle != (int) MyPageDetail.eCheckUnfinishedBattle.NoData)
            {
                // Class data and rank-match progress are passed together in one call, taken from
                // user_class_list and user_rank_match_list.
                GameMgr.GetIns().GetDataMgrIns().SetClassPrm(this.ResponseData["data"]["user_class_list"], this.ResponseData["data"]["user_rank_match_list"]);

                //ランク情報
                LoadDetail loadData = Data.Load.data;
                // Most rank fields are read from this nested user_rank object, held once here.
                JsonData userRankData = this.ResponseData["data"]["user_rank"];
                loadData.user_rank.rank = userRankData["rank"].ToInt();
                loadData.user_rank.rank_name = userRankData["rank_name"].ToString();
                // The two total-count fields come from the top level of data, not from user_rank.
                loadData.user_rank.rank_match_total_count = this.ResponseData["data"]["user_rank_match_total_count"].ToInt();
                loadData.user_rank.rank_match_total_win_count = this.ResponseData["data"]["user_rank_match_total_win"].ToInt();
                loadData.user_rank.battle_point = userRankData["battle_point"].ToInt();
                loadData.user_rank.master_point = userRankData["master_point"].ToInt();
                loadData.user_rank.until_next_rank_point = userRankData["until_next_rank_point"].ToInt();
                loadData.user_rank.next_rank_necessary_point = userRankData["next_rank_necessary_point"].ToInt();
                loadData.user_rank.successive_win_number = userRankData["successive_win_number"].ToInt();

                // is_promotion is kept as an int, while the two master flags below become bools.
                loadData.user_rank.is_promotion = userRankData["is_promotion"].ToInt();
                // Any nonzero value counts as true, so 1 and 2 both give true and only 0 gives
                // false.
                loadData.user_rank.is_master_rank = userRankData["is_master_rank"].ToInt() == 0 ? false : true;
                loadData.user_rank.is_grand_master_rank = userRankData["is_grand_master_rank"].ToInt() == 0 ? false : true;

                // グランドマスターランク情報
                if (Data.Load.data.user_rank.is_master_rank)
                {
                    // The flag is reset to false before the key checks. A response without either
                    // grand master key therefore leaves it false, even if an earlier parse set it
                    // true. Either key alone is enough to turn it back on.
                    Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = false;
                    if (this.ResponseData["data"]["user_rank"].Keys.Contains("target_grand_master_point"))
                    {
                        Data.Load.data.user_rank.grandMasterData.targetMasterPoint
                            = this.ResponseData["data"]["user_rank"]["target_grand_master_point"].ToInt();
                        Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = true;
                    }
                    if (this.ResponseData["data"]["user_rank"].Keys.Contains("current_grand_master_point"))
                    {
                        Data.Load.data.user_rank.grandMasterData.currentMasterPoint
                            = this.ResponseData["data"]["user_rank"]["current_grand_master_point"].ToInt();
                        Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = true;
                    }
                }
                
                //降格戦情報
                JsonData demotionMatchData = this.ResponseData["data"]["user_promotion_match"];
                // The demotion block runs only when user_promotion_match is non-null; otherwise
                // the previous user_promotion_match values stay as they were.
                if (demotionMatchData != null)
                {
                    loadData.user_promotion_match.match_count = demotionMatchData["match_count"].ToInt();
                    loadData.user_promotion_match.battle_result = demotionMatchData["battle_result"].ToInt();
                    loadData.user_promotion_match.win = demotionMatchData["win"].ToInt();
                    loadData.user_promotion_match.lose = demotionMatchData["lose"].ToInt();
                    loadData.user_promotion_match.is_promotion = demotionMatchData["is_promotion"].ToBoolean();
                }

                // This flag is written by MyPageTask.Parse from unfinished_battle_exists, so the
                // dialog depends on that earlier call.
                if (Data.MyPage.data.IsExistUnfinishedBattle)
                {
                    // The dialog is built first with an OK-only layout and depth 15; the switch
                    // below only fills in title, text and size.
                    DialogBase action = UIManager.GetInstance().CreateDialogClose(false);
                    action.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                    action.SetPanelDepth(15);
                    // The check value picks the message. Values with no case of their own fall to
                    // default.
                    switch (checkUnfinishedBattle)
                    {
                        case (int) MyPageDetail.eCheckUnfinishedBattle.FinishBattleWaiting:
                            // The try guards the is_win read and the switch on it. Any exception
                            // there lands in the catch, which shows the general result text
                            // instead.
                            try
                            {
                                // is_win is read only in this branch; the other check values never
                                // look at it.
                                int battleResult = this.ResponseData["data"]["is_win"].ToInt();
                                switch (battleResult)
                                {
                                    case 0:
                                        //受付時間外
                                        action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        action.SetText(Data.SystemText.Get("Battle_0478"), false);
                                        action.SetSize(DialogBase.Size.M);
                                        break;
                                    case (int)MyPageDetail.BattleResult.Win:
                                        //勝利
                                        action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        action.SetText(Data.SystemText.Get("Battle_0479"), false);
                                        action.SetSize(DialogBase.Size.M);
                                        break;
                                    case (int)MyPageDetail.BattleResult.Lose:
                                        //敗北
                                        action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                        action.SetText(Data.SystemText.Get("Battle_0480"), false);
                                        action.SetSize(DialogBase.Size.M);
                                        break;
                                }
                            }
                            catch
                            {
                                //勝敗のメッセージだけを表示する
                                action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                                // The fallback keeps the same title as the win and lose cases and
                                // changes only the body text.
                                action.SetText(Data.SystemText.Get("Battle_0402"), false);
                                action.SetSize(DialogBase.Size.M);
                            }
                            break;
                        // This case and default use the same title and text, and neither calls
                        // SetSize, unlike the waiting case.
                        case (int) MyPageDetail.eCheckUnfinishedBattle.DataNotFoundCommunicationError:
                            //情報が戻ってこない、通信エラー
                            action.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
                            action.SetText(Data.SystemText.Get("Battle_0401"), false);
                            break;
                        case (int) MyPageDetail.eCheckUnfinishedBattle.InvalidData:
                            //なんか、おかしいデータ
                            action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                            action.SetText(Data.SystemText.Get("Battle_0413"), false);
                            break;
                        case (int) MyPageDetail.eCheckUnfinishedBattle.TimeOut:
                            //時間切れ
                            action.SetTitleLabel(Data.SystemText.Get("Battle_0410"));
                            action.SetText(Data.SystemText.Get("Battle_0474"), false);
                            break;
                        // Any other check value, including codes with no case here, is shown as
                        // the communication-error message.
                        default:
                            action.SetTitleLabel(Data.SystemText.Get("Battle_0412"));
                            action.SetText(Data.SystemText.Get("Battle_0401"), false);
                            break;
                    }
                }
            }

            // The status is returned whether or not a dialog was opened.
            return ret;
        }
    }
}
