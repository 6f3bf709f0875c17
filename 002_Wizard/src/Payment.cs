/// <summary>
/// Bridge to the device store's billing plug-in (the in-app purchase of the phone stores). This
/// client runs on PC, where no device store exists: every request is answered through the callback
/// as failed, so nothing is ever bought or paid through it. The PC shop buys through
/// <see cref="PaymentPC"/>.
/// </summary>
public static class Payment
{
	private const string ERROR_NO_STORE = "billing is not supported on this platform";

	private static IPaymentCallback _callback;

	public static void initialize(IPaymentCallback callback, string publicKey)
	{
		_callback = callback;
		if (_callback != null)
		{
			_callback.evInitializeFailed(ERROR_NO_STORE);
		}
	}

	public static void finalize()
	{
		_callback = null;
	}

	public static void getProductList(string[] productIds)
	{
		if (_callback != null)
		{
			_callback.evGetProductListFailed(ERROR_NO_STORE);
		}
	}

	public static void purchaseProduct(string productId)
	{
		if (_callback != null)
		{
			_callback.evPurchaseFailed(ERROR_NO_STORE);
		}
	}

	public static void consumePurchase(string productId, string orderId)
	{
		if (_callback != null)
		{
			_callback.evConsumePurchaseFailed(ERROR_NO_STORE);
		}
	}
}
