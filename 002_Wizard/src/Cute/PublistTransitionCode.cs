/*
 * Requests a transition code for the current account, posting the password the user chose. The
 * response is only checked for its result code.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    /// <summary>
    /// 引き継ぎコード取得テーブル
    /// </summary>
    public class PublistTransitionCode : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.GetTransitionCode;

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

        /// <summary>
        /// The body class is named Email but holds only the password, as an auto-property rather
        /// than the fields used by the other bodies.
        /// </summary>
        public void SetParameter(string password)
        {
            Email Params = new Email();
            Params.password = password;
            this.Params = Params;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class Email : PostParams
        {
            public string password { get; set; }
        }
    }
}
