using Cute;
using UnityEngine;

/// <summary>
/// Contents of the contact dialog made by UIManager.CreateSupportDialog: the error code the contact form is opened with.
/// </summary>
public class DialogSupport : MonoBehaviour
{
	[SerializeField]
	private UILabel _errorCodeLabel;

	private string _errorCode;

	public string ErrorCode
	{
		get
		{
			return _errorCode;
		}
		set
		{
			_errorCode = value;
			if (_errorCodeLabel != null)
			{
				_errorCodeLabel.text = string.IsNullOrEmpty(value) ? string.Empty : value;
			}
		}
	}

	/// <summary>
	/// The contact page of the application server in the current language, with the error code
	/// when there is one.
	/// </summary>
	public string GetUrl()
	{
		string text = CustomPreference.GetApplicationServerURL() + "information/contact?lang=" + CustomPreference.GetLanguage();
		if (!string.IsNullOrEmpty(_errorCode))
		{
			text = text + "&error_code=" + WWW.EscapeURL(_errorCode);
		}
		return text;
	}
}
