/// <summary>
/// An emblem the user owns.
/// </summary>
public class UserEmblem
{
	public int emblem_id;
}
