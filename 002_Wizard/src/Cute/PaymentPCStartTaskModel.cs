/*
 * Defines what each PC store platform supplies for the purchase start request, plus the base post
 * body of product id and price.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
    public abstract class PCPlatform
    {
        public abstract void Parse(JsonData response);

        public abstract PaymentPCStartParams SetParameter(string productId);
    }

    public class PaymentPCStartParams : PostParams
    {
        public string product_id = string.Empty;

        public string price      = string.Empty;
    }
}
