/*
 * Sends a viewer ID and password to the server and publishes the game data linked to that
 * transition code through static properties. SetParameter stores the two inputs as the POST body,
 * and Url joins the server base address with this API's path. Parse first defers to the base
 * result check. It then resets every static value to a placeholder and copies in whichever
 * response fields are present. Because the values are static, constructing a new task replaces
 * ChainedPlayDatas, and readers see whatever the latest construction or successful parse left
 * behind.
 */
using LitJson;
using System.Linq;

namespace Cute
{
    public class GetGameDataByTransitionCode : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetGameDataByTransitionCode;
        /// <summary>
        /// Static, so all instances share it; each construction swaps in a fresh empty object,
        /// which a later successful Parse fills.
        /// </summary>
        public static ChainedPlayData ChainedPlayDatas { get; private set; }

        public GetGameDataByTransitionCode()
        {
            ChainedPlayDatas = new ChainedPlayData();
        }

        public override string Url
        {
            get
            {
                string url = string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(),CuteNetworkDefine.ApiUrlList[apiType]);

                return url;
            }
        }
        /// <summary>
        /// Set only by Parse: the " - " placeholder, or now_name from the response when data is
        /// non-empty.
        /// </summary>
        public static string NowUserName { get; private set; }
        public static string NowUserRank { get; private set; }
        public class ChainedPlayData
        {
            public string ChainedViewerId { get; set; }
            public string Password { get; set; }
            public string UserName { get; set; }
            public string UserRank { get; set; }
        };

        /// <summary>
        /// Both values go into the request body unchanged; nothing here checks for empty strings.
        /// </summary>
        public void SetParameter(string input_viewer_id, string password)
        {
            TransitionCodeParams parameters = new TransitionCodeParams();
            parameters.input_viewer_id = input_viewer_id;
            parameters.password = password;
            Params = parameters;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            // On a non-success code the previous static values stay as they were, because the
            // reset below is never reached.
            if (resultCode != (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
            {
                return resultCode;
            }

            //引き継ぎコードが一件も存在しない場合
            //  -> それぞれを空白で返すこと
            ChainedPlayDatas.ChainedViewerId = string.Empty;
            ChainedPlayDatas.Password = string.Empty;
            // UserName, UserRank, NowUserName and NowUserRank all receive " - ", while the ID and
            // password fall back to empty strings.
            ChainedPlayDatas.UserName =
            ChainedPlayDatas.UserRank =
            NowUserName =
            NowUserRank = " - ";

            // An empty data object keeps the placeholders. Each optional field replaces its
            // placeholder only if the key exists, is not null and is not an empty string; for
            // example, a response with name "" leaves UserName at " - ".
            if (ResponseData["data"].Count > 0)
            {
                if (ResponseData["data"].Keys.Contains("chained_viewer_id") &&
                    ResponseData["data"]["chained_viewer_id"] != null &&
                    ResponseData["data"]["chained_viewer_id"].ToString() != string.Empty)
                {
                    ChainedPlayDatas.ChainedViewerId = ResponseData["data"]["chained_viewer_id"].ToString();
                }
                if (ResponseData["data"].Keys.Contains("password") &&
                    ResponseData["data"]["password"] != null &&
                    ResponseData["data"]["password"].ToString() != string.Empty)
                {
                    ChainedPlayDatas.Password = ResponseData["data"]["password"].ToString();
                }
                if (ResponseData["data"].Keys.Contains("name") &&
                    ResponseData["data"]["name"] != null &&
                    ResponseData["data"]["name"].ToString() != string.Empty)
                {
                    ChainedPlayDatas.UserName = ResponseData["data"]["name"].ToString();
                }
                if (ResponseData["data"].Keys.Contains("rank") &&
                    ResponseData["data"]["rank"] != null &&
                    ResponseData["data"]["rank"].ToString() != string.Empty)
                {
                    ChainedPlayDatas.UserRank = ResponseData["data"]["rank"].ToString();
                }

                // Unlike the fields above, now_name and now_rank are read with no presence check
                // whenever data is non-empty.
                NowUserName = ResponseData["data"]["now_name"].ToString();
                NowUserRank = ResponseData["data"]["now_rank"].ToString();
            }

            return resultCode;
        }
    }

    class TransitionCodeParams : PostParams
    {
        public string input_viewer_id = string.Empty;
        public string password = string.Empty;
    }
}
