/// <summary>
/// Base of the data manager: the result states a task's reply parse reports.
/// </summary>
public class DataMgrBase
{
	/// <summary>
	/// Parse result of a server reply; OK is the server's success code (NetworkDefine.RC_OK).
	/// </summary>
	public enum State
	{
		NONE = 0,
		OK = Wizard.NetworkDefine.RC_OK,
	}
}
