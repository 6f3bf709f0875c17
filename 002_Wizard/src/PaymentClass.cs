/*
 * Plain data holders for store purchases: PaymentPurchase exposes product and order ids, and
 * PaymentSkuInfo carries one product's store listing.
 */
using UnityEngine;

/// <summary>
/// Payment Purchase x Android&iOS
/// </summary>
public class PaymentPurchase
{

    public PaymentPurchase()
    {

    }

    public string getProductId()
    {
        return string.Empty;
    }

    public string getOrderId()
    {
        return string.Empty;
    }
}

/// <summary>
///  Payment Sku information.
/// </summary>
public class PaymentSkuInfo
{
    public string title;
    public string price;
    public string description;
    public string productId;
    public string currencyCode;
    public string currencySymbol;
    public string formattedPrice;
    public double priceAmountMicros;
    public string countryCode;
    public string downloadContentVersion;
    public System.Collections.Generic.List<long> downloadContentLengths = new System.Collections.Generic.List<long>();
    public bool downloadable;
    public string type;

    /// <summary>
    /// Sets only title, price, description and productId. The other fields keep their defaults:
    /// null strings, 0 for priceAmountMicros, false for downloadable and an empty size list.
    /// </summary>
    public PaymentSkuInfo(string strShopName, string strPrice, string strShopDescription, string strProductID)
    {
        this.title = strShopName;
        this.price = strPrice;
        this.description = strShopDescription;
        this.productId = strProductID;
    }
}
