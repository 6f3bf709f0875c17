/// <summary>
/// Extends HeaderData and carries a RoomMatchFinishDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class RoomMatchFinish : HeaderData
{
	public RoomMatchFinishDetail data;
}
