/*
 * Reports a cancelled or failed store purchase to the application server. SetParameter copies the
 * product ID, currency code and price from the SKU info, plus the error message, into a nested
 * POST body. The response gets only the base parse.
 */
using LitJson;

namespace Cute
{
    public class PaymentCancelTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentCancel;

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
        /// skuInfo is dereferenced directly, so it must be non-null; price travels as a string.
        /// </summary>
        public void SetParameter(PaymentSkuInfo skuInfo, string errorMessage)
        {
            PaymentStartCancelParams parameters = new PaymentStartCancelParams();
            parameters.payment.product_id = skuInfo.productId;
            parameters.payment.currency_code = skuInfo.currencyCode;
            parameters.payment.price = skuInfo.price;
            parameters.error.message = errorMessage;
            Params = parameters;
        }

        protected override int Parse()
        {
            return base.Parse();
        }
    }

    /// <summary>
    /// The nested Payment and PaymentError objects start with empty strings, so any field
    /// SetParameter leaves unset is still sent as empty.
    /// </summary>
    public class PaymentStartCancelParams : PostParams
    {
        public Payment payment = new Payment();
        public PaymentError error = new PaymentError();

        public class PaymentError
        {
            public string message = string.Empty;
        }

        public class Payment
        {
            public string product_id = string.Empty;
            public string price = string.Empty;
            public string currency_code = string.Empty;
        }
    }
}
