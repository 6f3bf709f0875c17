/*
 * Calls the my-page refresh API. On a normal status it only updates
 * Data.MyPage.data.ReceiveInviteCount from friend_battle_invite_count. MyPageTask writes the same
 * field, so whichever of the two parses last sets the value.
 */
using System;

namespace Wizard
{
	/// <summary>
	///     マイページ更新情報を取得する
	/// </summary>
	public class MyPageRefreshTask : BaseTask
	{
        public MyPageRefreshTask()
        {
            //Serverに送るtypeを選択する
            this.type = ApiType.Type.MypageRefresh;
        }

        public void SetParameter()
        {
            MyPageRefreshTaskParam param = new MyPageRefreshTaskParam();
            this.Params = param;
        }

        /// <summary>
        /// Returns the base status as is; on a non-normal status ReceiveInviteCount is left
        /// untouched.
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != NetworkDefine.NORMAL_API_RESPONSE)
            {
                return ret;
            }

            //データを整形して格納
            Data.MyPage.data.ReceiveInviteCount = ResponseData["data"]["friend_battle_invite_count"].ToInt();

            return ret;
        }

        public class MyPageRefreshTaskParam : BaseParam
        {
        }
    }
}
