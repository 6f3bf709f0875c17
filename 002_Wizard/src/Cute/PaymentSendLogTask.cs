/*
 * Posts a key and message pair to the payment log endpoint. The response needs no handling beyond
 * the base result code.
 */
using UnityEngine;

using LitJson;

namespace Cute
{
    public class PaymentSendLogTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.PaymentSendLog;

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
        /// Each call replaces the previous post body with a new one.
        /// </summary>
        public void SetParameter(string logKey, string logMessage)
        {
            PaymentSendLogParams Params = new PaymentSendLogParams();
            Params.log_key     = logKey;
            Params.log_message = logMessage;
            this.Params = Params;
        }

        /// <summary>
        /// Passes the base result through unchanged; no response data is stored.
        /// </summary>
        protected override int Parse()
        {
            return base.Parse();
        }
    }

    public class PaymentSendLogParams : PostParams
    {
        public string log_key     = string.Empty;
        public string log_message = string.Empty;
    }
}
