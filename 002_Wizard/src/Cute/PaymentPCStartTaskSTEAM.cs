/*
 * Steam implementation of PCPlatform. It builds the start request body and keeps the Steam user
 * details returned by the server in static properties, which the finish and micro-transaction
 * tasks later read.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public class PCPlatformSTEAM : PCPlatform
    {
        /// <summary>
        /// One params object per instance, reused and overwritten on each SetParameter call.
        /// </summary>
        protected PaymentPCStartParamsSTEAM _postParams = new PaymentPCStartParamsSTEAM();

        public PCPlatformSTEAM()
        {
        }

        /// <summary>
        /// These four properties are static, so the last parsed start response is shared by every
        /// instance. All of them are null before the first Parse.
        /// </summary>
        public static string State
        {
            get;
            private set;
        }

        public static string Country
        {
            get;
            private set;
        }

        public static string Currency
        {
            get;
            private set;
        }

        public static string Status
        {
            get;
            private set;
        }

        public override PaymentPCStartParams SetParameter(string productId)
        {
            _postParams.product_id = productId;
            // The product must already be present in the list loaded by PaymentPCItemListTask. The
            // price sent is the raw catalogue string.
            _postParams.price      = PaymentPC.GetInstance().ProductPriceList[productId];
            _postParams.ip_address = Toolbox.DeviceManager.GetIpAddress();

            return _postParams;
        }

        public override void Parse(JsonData response)
        {
            State    = response["steam_user_info"]["state"].ToString();
            Country  = response["steam_user_info"]["country"].ToString();
            Currency = response["steam_user_info"]["currency"].ToString();
            Status   = response["steam_user_info"]["status"].ToString();
        }
    }

    public class PaymentPCStartParamsSTEAM : PaymentPCStartParams
    {
        public string ip_address = string.Empty;
    }
}
