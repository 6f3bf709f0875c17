/*
 * Sends the start of a store purchase, copying product id, currency code and price from the SKU
 * info into the nested payment object of the post body. No Parse override exists, so the base task
 * handles the whole response.
 */
using UnityEngine;

namespace Cute
{
    public class PaymentStartTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.PaymentStart;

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

        public void SetParameter(PaymentSkuInfo skuInfo)
        {
            PaymentStartCancelParams Params = new PaymentStartCancelParams();
            Params.payment.product_id    = skuInfo.productId;
            Params.payment.currency_code = skuInfo.currencyCode;
            Params.payment.price         = skuInfo.price;
            this.Params = Params;
        }
    }
}
