/// <summary>
/// Base of the reply holders that keep a task's parsed data (in their own data field).
/// </summary>
public class HeaderData
{
}
