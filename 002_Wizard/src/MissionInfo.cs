/// <summary>
/// Extends HeaderData and carries its mission payload in data, which stays null until assigned.
/// </summary>
public class MissionInfo : HeaderData
{
	public MissionInfoDetail data;
}
