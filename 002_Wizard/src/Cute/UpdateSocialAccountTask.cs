/*
 * Links or unlinks a social account for the current player. SetParameter sends the connect type,
 * the account id and type, and the device identifier. Parse may switch to a chained viewer id,
 * keeps the achievement info, and copies the returned currency counts into loaded user data. It
 * then adds the account type to GameStartCheckTask.IsSocialAccountDataTransSet for connect_type 1,
 * or removes it for 2.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public class UpdateSocialAccountTask : NetworkTask
    {
        //レスポンスで無料石と有料石の先頭文字使われているのでここだけ固定値にしました。。。。。
        private const string MONEY_COUNT = "user_crystal_count";
        private CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.AccountMigration;

        public override string Url
        {
            get
            {
                string url = string.Format("{0}{1}",
                    CustomPreference.GetApplicationServerURL(),
                    CuteNetworkDefine.ApiUrlList[apiType]
                );

                return url;
            }
        }

        public void SetParameter(int type, string socialAccountId, int socialAccountType)
        {
            SocialAccountParams Params = new SocialAccountParams();
            Params.connect_type = type;
            Params.social_account_id = socialAccountId;
            Params.social_account_type = socialAccountType;
            Params.device_id = Toolbox.DeviceManager.GetDeviceUniqueIdentifier();
            this.Params = Params;
        }

        /// <summary>
        /// Null until a successful Parse, then replaced on each successful response.
        /// </summary>
        public AchievedInfo AchievedInfo { get; private set; }

        protected override int Parse()
        {
            int resultCode = base.Parse();

            if (resultCode != 1)
            {
                return resultCode;
            }

            JsonData response = ResponseData["data"];

            // An empty chained_viewer_id leaves Certification.ViewerId unchanged; a non-empty one
            // replaces it.
            if (!string.IsNullOrEmpty(response["chained_viewer_id"].ToString()))
            {
                Certification.ViewerId = response["chained_viewer_id"].ToInt();
            }

            this.AchievedInfo = new AchievedInfo(response["achieved_info"]);

            // Both the key and the loaded user data must be present. Only total_crystal, red_ether
            // and rupy are copied; the free and paid crystal counts are left alone.
            if (response.Keys.Contains(MONEY_COUNT) && Wizard.Data.Load.data != null)
            {
                JsonData moneyData = response[MONEY_COUNT];
                Wizard.Data.Load.data.user_crystal_count.total_crystal = moneyData["total_crystal"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.red_ether = moneyData["red_ether"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.rupy = moneyData["rupy"].ToInt();
            }


            // Both codes are read from the response, not from the parameters sent. Account types
            // 1, 2 and 3 map to GOOGLE_PLAY, GAME_CENTER and FACEBOOK, and other values change
            // nothing. For example, connect_type 2 with social_account_type 3 removes FACEBOOK
            // from the set.
            if (ResponseData["data"]["connect_type"].ToInt() == 2)
            {
                //二重ログイン検知を解除。
                if (ResponseData["data"]["social_account_type"].ToInt() == 1)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY);
                }
                if (ResponseData["data"]["social_account_type"].ToInt() == 2)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER);
                }
                if (ResponseData["data"]["social_account_type"].ToInt() == 3)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Remove(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK);
                }
            }
            else if (ResponseData["data"]["connect_type"].ToInt() == 1)
            {
                //二重ログイン検知を付加
                if (ResponseData["data"]["social_account_type"].ToInt() == 1)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY);
                }
                if (ResponseData["data"]["social_account_type"].ToInt() == 2)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER);
                }
                if (ResponseData["data"]["social_account_type"].ToInt() == 3)
                {
                    GameStartCheckTask.IsSocialAccountDataTransSet.Add(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK);
                }
            }

            return resultCode;
        }

        private class SocialAccountParams : PostParams
        {
            public int connect_type;
            public int social_account_type;
            public string social_account_id = string.Empty;
            public string device_id = string.Empty;
        }
    }
}
