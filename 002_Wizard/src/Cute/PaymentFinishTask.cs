/*
 * Tells the application server that a store purchase finished and applies the crystal balances it
 * returns. After the base result check, Parse shows either the first-time pop-up, with its
 * analytics event, or the alternate pop-up. It then records the per-product purchase count, writes
 * the new crystal balances into the loaded user data and refreshes whichever crystal displays
 * exist. The analytics helpers read PaymentImpl's last succeeded purchase and product tables, so
 * those must be filled before a first-time response is parsed.
 */
using LitJson;
using System.Collections.Generic;

namespace Cute
{
    public class PaymentFinishTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentFinish;

        public PaymentFinishTask()
        {
        }

        public override string Url
        {
            get
            {
                string url = string.Format("{0}{1}",
                                CustomPreference.GetApplicationServerURL(),
                                CuteNetworkDefine.ApiUrlList[apiType]);
                return url;
            }
        }

        /// <summary>
        /// Only currency and price are copied; the other Payment fields keep their defaults of 0 or
        /// empty string.
        /// </summary>
        public void SetParameter(PaymentPurchase purchase, PaymentSkuInfo skuInfo)
        {
            PaymentFinishParams parameters = new PaymentFinishParams();
            parameters.payment.currency_code = skuInfo.currencyCode;
            parameters.payment.price = skuInfo.price;
            Params = parameters;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            if (resultCode != (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
            {
                return resultCode;
            }

            if (ResponseData["data"].Count > 0)
            {
                // first_time chooses the pop-up, and only this path computes the gain and sends
                // the purchase analytics event.
                if (ResponseData["data"]["first_time"].ToBoolean() == true)
                {
                    // Gain is the after-total minus the before-total across free and paid
                    // crystals. For example, before 100 paid + 50 free and after 160 paid + 50
                    // free gives 60, shown with a current total of 210.
                    int increasedCrystal = ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt()
                             - ResponseData["data"]["before_crystal"].ToInt() - ResponseData["data"]["before_free_crystal"].ToInt();

                    int nowCrystal = ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();

                    SetFoxMeasureParams();

                    PaymentImpl.GetInstance().TryToShowBuyResultPopUp(increasedCrystal, nowCrystal);
                }
                else
				{
                    PaymentImpl.GetInstance().TryToShowBuyResultPopUpSecond();
                }

                // 購入回数が返ってこない場合は回数制限なし
                if (ResponseData["data"]["purchased_times_data"] != null)
                {
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber = ResponseData["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt();
                    if (ResponseData["data"]["purchased_times_data"].Keys.Contains("csv_data_id"))
                        Wizard.Data.Load.data.user_crystal_count._lastPaymentId = ResponseData["data"]["purchased_times_data"]["csv_data_id"].ToString();
                }
                else
                {
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentItemBuyNumber = 0;
                    Wizard.Data.Load.data.user_crystal_count._lastPaymentId = null;
                }
                // The stored total is free plus paid from the response, replacing the earlier
                // value rather than adding the gain.
                Wizard.Data.Load.data.user_crystal_count.total_crystal = ResponseData["data"]["after_free_crystal"].ToInt() +
                                                                  ResponseData["data"]["after_crystal"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.free_crystal = ResponseData["data"]["after_free_crystal"].ToInt();
                Wizard.Data.Load.data.user_crystal_count.charge_crystal = ResponseData["data"]["after_crystal"].ToInt();

                // MyPageUINew is called with no null check, while the item list and gacha screens
                // are refreshed only if an instance exists.
                MyPageUINew.GetInstance().UpdateCrystalCount();
                if (CreateItemList.GetInstance() != null)
                {
                    CreateItemList.GetInstance().UpdateCrystalCount();
                }
                if (GachaUI.GetInstance() != null)
                {
                    GachaUI.GetInstance().UpdateUserItemCount();
                }
            }

            return resultCode;
        }

        /// <summary>
        /// Maps the shared dictionary onto af_ keys, using the price as both price and revenue with
        /// a fixed quantity of 1.
        /// </summary>
        private void setAppsFlyerParams()
        {
            Dictionary<string, string> afPurchaseEvent = new Dictionary<string, string>();
            Dictionary<string, string> cp = setParams();

            afPurchaseEvent.Add("af_customer_user_id", Certification.ViewerId.ToString());
            afPurchaseEvent.Add("af_quantity", "1");
            afPurchaseEvent.Add("af_content_id", cp["id"]);
            afPurchaseEvent.Add("af_currency", cp["currency"]);
            afPurchaseEvent.Add("af_price", cp["price"]);
            afPurchaseEvent.Add("af_revenue", cp["price"]);
            
            AppsFlyer.trackRichEvent("af_purchase", afPurchaseEvent);
        }

        private void SetFoxMeasureParams()
        {
            // Indexing the dictionary throws if setParams left a key out; price and name exist
            // only when the last purchase's product ID is found in ProductIdList.
            Dictionary<string, string> afPurchaseEvent = setParams();
            FoxPlugin.addParameter("_sku", afPurchaseEvent["id"]);
            FoxPlugin.addParameter("_currency", afPurchaseEvent["currency"]);
            FoxPlugin.addParameter("_price", afPurchaseEvent["price"]);
            FoxPlugin.sendEventPurchase("NaturalInflowProfit", null,
                null, afPurchaseEvent["orderId"], afPurchaseEvent["id"], afPurchaseEvent["name"],
                System.Convert.ToDouble(afPurchaseEvent["price"]), 1, afPurchaseEvent["currency"]);
        }

        /// <summary>
        /// Builds the shared analytics dictionary: product and order IDs from the last succeeded
        /// purchase, price and display name from the matching ProductIdList entry, and the store
        /// currency code.
        /// </summary>
        private Dictionary<string, string> setParams()
        {
            Dictionary<string, string> cpPurchaseEvent = new Dictionary<string, string>();
            PaymentImpl impl = PaymentImpl.GetInstance();
            cpPurchaseEvent.Add("id", impl.lastSucceededPurchase.getProductId());
            cpPurchaseEvent.Add("orderId", impl.lastSucceededPurchase.getOrderId());

            // The linear scan stops at the first match, so a product ID listed twice contributes
            // only its first entry.
            int count = impl.ProductIdList.Count;
            for (int i = 0; i < count; i++)
            {
                var pID = impl.ProductIdList[i];
                if (pID == impl.lastSucceededPurchase.getProductId())
                {
                        cpPurchaseEvent.Add("price", impl.ProductPriceList[pID]);
                        cpPurchaseEvent.Add("name", impl.ProductNameList[pID]);
                        break;
                }
            }
            cpPurchaseEvent.Add("currency", impl.StoreProductCurrencyCode);
            return cpPurchaseEvent;
        }

        public class PaymentFinishParams : PostParams
        {
            public Payment payment = new Payment();

            public class Payment
            {
                public int agegroup;
                public string signature = string.Empty;
                public string original_receipt = string.Empty;
                public string currency_code = string.Empty;
                public string country_code = string.Empty;
                public string price = string.Empty;
            }
        }
    }
}
