/*
 * Fetches the PC store's product catalogue and rebuilds the lookup collections of the PaymentPC
 * singleton. Parse reads the result code straight from data_headers, clears every collection, then
 * adds one entry per product. Every entry is keyed by store_product_id except the purchase-limit
 * entry, which is keyed by the catalogue id.
 */
using LitJson;

namespace Cute
{
    public class PaymentPCItemListTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType =
            CuteNetworkDefine.ApiType.PaymentPCItemList;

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

        protected override int Parse()
        {
            PaymentPC paymentPC = PaymentPC.GetInstance();

            // base.Parse is not called, so whatever it does for other tasks does not run for this
            // response.
            resultCode = (int)ResponseData["data_headers"]["result_code"];
            if (resultCode != 1)
            {
                return resultCode;
            }

            JsonData ItemData = ResponseData["data"];

            // All seven collections are cleared first, so a repeated fetch replaces the catalogue
            // instead of appending to it.
            paymentPC.ProductIdList.Clear();
            paymentPC.ProductNameList.Clear();
            paymentPC.ProductPriceList.Clear();
            paymentPC.ProductTextList.Clear();
            paymentPC.ProductPurchaseLimitList.Clear();
            paymentPC.FormatProductPriceList.Clear();
            paymentPC.ProductCsvIdList.Clear();

            for(int idx = 0; idx < ItemData.Count; idx++)
            {
                JsonData itemData = ItemData[idx];

                string productId        = itemData["store_product_id"].ToString();
                string productName      = itemData["name"].ToString();
                string text             = itemData["text"].ToString();
                string price            = itemData["price"].ToString();
                string purchaseLimitNum = itemData["purchase_limit"].ToString();
                string productCsvId     = itemData["id"].ToString();

                paymentPC.ProductIdList.Add(productId);
                paymentPC.ProductNameList.Add(productId, productName);
                paymentPC.ProductPriceList.Add(productId, price);
                // Receives the same raw price string as ProductPriceList; no formatting is applied
                // here.
                paymentPC.FormatProductPriceList.Add(productId, price);
                paymentPC.ProductTextList.Add(productId, text);
                // Keyed by the catalogue id, not the product id. A lookup from a product id must
                // first go through ProductCsvIdList.
                paymentPC.ProductPurchaseLimitList.Add(productCsvId, purchaseLimitNum);
                paymentPC.ProductCsvIdList.Add(productId, productCsvId);
            }

            return resultCode;
        }
    }
}
