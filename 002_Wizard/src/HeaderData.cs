/// <summary>
/// Base of the reply holders that keep a task's parsed data (in their own data field), with the
/// server time of the reply (data_headers.servertime, Unix seconds) where the task keeps it.
/// </summary>
public class HeaderData
{
	public int servertime;
}
