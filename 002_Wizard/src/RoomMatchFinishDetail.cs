/// <summary>
/// Adds no members to MatchFinishBase, so everything it carries comes from that base class.
/// </summary>
public class RoomMatchFinishDetail : MatchFinishBase
{
}
