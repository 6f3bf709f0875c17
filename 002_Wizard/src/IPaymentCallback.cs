using System.Collections.Generic;

/// <summary>
/// Receives the answers of the device store's billing plug-in (<see cref="Payment"/>).
/// </summary>
public interface IPaymentCallback
{
	void evInitializeSucceeded();

	void evInitializeFailed(string error);

	void evPurchaseSucceeded(PaymentPurchase purchase);

	void evPurchaseFailed(string error);

	void evPurchaseCancelled(string error);

	void evGetProductListSucceeded(List<PaymentSkuInfo> infos);

	void evGetProductListFailed(string error);

	void evConsumePurchaseSucceeded(PaymentPurchase purchase);

	void evConsumePurchaseFailed(string error);
}
