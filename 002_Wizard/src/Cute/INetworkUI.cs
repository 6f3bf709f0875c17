/*
 * The game implements this interface and assigns it through NetworkManager.NetworkUI, which stores
 * it in the shared NetworkManager.s_networkUI. The network code then calls it for its loading
 * screen, its texts and its dialogs. The methods that take resultCode receive the server's result
 * code.
 */
namespace Cute
{
	/// <summary>
	/// The game's side of NetworkManager: its loading screen, texts and error dialogs.
	/// </summary>
	public interface INetworkUI
	{
		bool IsKeepLastRequest();

		void StartLoading(bool notEditor);

		void StopLoading();

		string GetText(string code);

		void GoToMypage();

		void SoftwareRest();

		void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode);

		void OpenRetryFailErrorPopup();

		void OpenTimeOutErrorPopUp();

		void OpenHttpStatusErrorPopUp();

		void OpenAllMaintenancePopUp(int resultCode, string endTime);

		void OpenSessionErrorPopUp();

		void OpenAccountBlockErrorPopUp(int resultCode);

		void OpenResourceVersionUpPopUp();

		void OpenGotoStoreErrorPopup();

		bool isCloseDialogGroupError(int resultCode);

		void OpenCloseOnlyErrorPopUp(int resultCode);

		void OpenEachFunctionMaintenancePopUp(int resultCode);

		void OpenOtherServerErrorPopUp(int resultCode);
	}
}
