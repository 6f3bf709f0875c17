/// <summary>
/// Extends HeaderData and carries the room matching detail in data, which stays null until
/// assigned.
/// </summary>
public class RoomBattleMatching : HeaderData
{
    public RoomBattleMatchingDetail data;
}
