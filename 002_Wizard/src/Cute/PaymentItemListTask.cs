/*
 * Loads the purchasable item catalogue from the server into the product tables held by
 * PaymentImpl. Parse checks result_code itself, then clears every table and refills them from the
 * data array. Names, texts and CSV IDs are keyed by store product ID; purchase limits and counts
 * are keyed by the item's id field.
 */
using LitJson;

namespace Cute
{
    public class PaymentItemListTask : NetworkTask
    {
        CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentItemList;

        public PaymentItemListTask()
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

        protected override int Parse()
        {
            PaymentImpl Impl = PaymentImpl.GetInstance();

            // Read directly from data_headers into the inherited resultCode field, without calling
            // base.Parse.
            resultCode = (int)ResponseData["data_headers"]["result_code"];
            if (resultCode != (int)CuteDefine.RESULT_CODE.RESULT_CODE_SUCCESS)
            {
                return resultCode;
            }

            LitJson.JsonData data = ResponseData["data"];

            // A failed response returns above and leaves the previous catalogue intact, while a
            // successful one fully replaces it. ProductPriceList and FormatProductPriceList are
            // cleared here but not refilled.
            Impl.ProductIdList.Clear();
            Impl.ProductNameList.Clear();
            Impl.ProductPriceList.Clear();
            Impl.ProductTextList.Clear();
            Impl.ProductPurchaseLimitList.Clear();
            Impl.ProductPurchaseNumberList.Clear();
            Impl.FormatProductPriceList.Clear();
            Impl.ProductCsvIdList.Clear();

            for (int i = 0; i < data.Count; ++i)
            {
                LitJson.JsonData PaymentItemData = data[i];
                string productId = PaymentItemData["store_product_id"].ToString();
                string name = PaymentItemData["name"].ToString();
                string text = PaymentItemData["text"].ToString();
                string purchaseLimit = PaymentItemData["purchase_limit"].ToString();
                string product_csv_id = PaymentItemData["id"].ToString();

                // Dictionary Add throws on a repeated key, so each store_product_id and each id
                // must be unique within the response.
                Impl.ProductIdList.Add(productId);
                Impl.ProductNameList.Add(productId, name);
                Impl.ProductTextList.Add(productId, text);
                Impl.ProductPurchaseLimitList.Add(product_csv_id, purchaseLimit);
                // The purchase count is optional; items without it get no entry in
                // ProductPurchaseNumberList.
                if (PaymentItemData.Keys.Contains("number_of_product_purchased") && PaymentItemData["number_of_product_purchased"] != null)
                {
                    string product_number = PaymentItemData["number_of_product_purchased"].ToString();
                    Impl.ProductPurchaseNumberList.Add(product_csv_id, product_number);
                }
                Impl.ProductCsvIdList.Add(productId, product_csv_id);
            }

            return resultCode;
        }
    }
}
