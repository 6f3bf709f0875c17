/// <summary>
/// Receives the answers of the device store's billing plug-in (<see cref="Payment"/>).
/// </summary>
public interface IPaymentCallback
{
	void evInitializeFailed(string error);

	void evPurchaseFailed(string error);

	void evGetProductListFailed(string error);

	void evConsumePurchaseFailed(string error);
}
