/*
 * Builds and parses the request that completes a PC purchase. SetParameter packs the product id
 * and store order details along with the country that PCPlatformSTEAM.Parse captured earlier.
 * Parse copies the returned crystal balances and purchase counters into the loaded user data, then
 * refreshes whichever crystal displays are open.
 */
using UnityEngine;

namespace Cute
{
    public class PaymentPCFinishTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.PaymentPCFinish;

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

        public void SetParameter(string ProductId, string StreamAppID = "", string SteamOrderId = "")
        {
            PaymentPCFinishParams Params = new PaymentPCFinishParams();
            Params.product_id      = ProductId;
            Params.steam_app_id    = StreamAppID;
            Params.steam_order_id  = SteamOrderId;
            // Read from the static PCPlatformSTEAM.Country, which only PCPlatformSTEAM.Parse sets.
            // It stays null until a start response has been parsed.
            Params.steam_user_country = PCPlatformSTEAM.Country;
            this.Params = Params;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            // Any code other than the success value 1 is returned without touching local data.
            if (resultCode != 1)
            {
                return resultCode;
            }

            if (ResponseData["data"].Count > 0)
            {

                // When purchased_times_data is absent, both counters are reset so values from a
                // previous purchase do not remain.
                if (ResponseData["data"]["purchased_times_data"] != null) {
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber = ResponseData["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt();
                    // csv_data_id is optional. When it is absent, _lastPaymentId keeps its earlier
                    // value.
                    if(ResponseData["data"]["purchased_times_data"].Keys.Contains("csv_data_id") )
                    {
                        Wizard.Data.Load.data.user_crystal_count._lastPaymentId = ResponseData["data"]["purchased_times_data"]["csv_data_id"].ToString();
                    }

                }
                else
                {
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber = 0;
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentId = null;
                }
                // The total is recomputed as free plus paid: after_free_crystal 30 and
                // after_crystal 120 give a total_crystal of 150.
                Wizard.Data.Load.data.user_crystal_count.total_crystal =
                    ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["after_free_crystal"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["after_crystal"].ToInt();

                // Unlike the two calls below, this one has no null check, so the my-page instance
                // must exist whenever a finish response is parsed.
                MyPageUINew.GetInstance().UpdateCrystalCount();

                if(CreateItemList.GetInstance()!=null)
                {
                    CreateItemList.GetInstance().UpdateCrystalCount();
                }
                
                if(GachaUI.GetInstance()!=null)
                {
                    GachaUI.GetInstance().UpdateUserItemCount();
                }
            }

            return resultCode;
        }

        public class PaymentPCFinishParams : PostParams
        {
            public string product_id      = string.Empty;
            public string steam_app_id    = string.Empty;
            public string steam_order_id  = string.Empty;
            public string steam_user_country = string.Empty;

        }
    }
}
