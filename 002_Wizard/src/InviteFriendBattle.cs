/// <summary>
/// フリバシリーズ用クラス
/// </summary>
public class InviteFriendBattle : HeaderData
{
	/// <summary>
	/// Leaves RoomId at zero and Rule at its enum default until the caller sets them.
	/// </summary>
	public InviteFriendBattle() : base()
	{
	}

	/// <summary>ルームID</summary>
	public int RoomId { get; set; }

	/// <summary>規格</summary>
	public Wizard.RoomMatch.RoomConnectController.eRule Rule { get; set; }
}
