namespace Wizard.RoomMatch
{
	/// <summary>
	/// The result_reason of entering a room. Only success is answered that way (as
	/// RoomConnectController.eRESULT.SUCCESS); a failed entry comes as an error result code.
	/// </summary>
	public enum EnterResult
	{
		SUCCESS = 0,
	}
}
