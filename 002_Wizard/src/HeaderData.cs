/// <summary>
/// Base of the reply holders that keep a task's parsed data (in their own data field).
/// </summary>
public class HeaderData
{
	/// <summary>The server's time (Unix seconds) of the reply that filled the holder.</summary>
	public int servertime;
}
