/// <summary>
/// The user's profile from the load reply.
/// </summary>
public class UserInfo
{
	public string name = string.Empty;
	public string birth_day = string.Empty;
	public int selected_emblem_id;
	public int selected_degree_id;
	/// <summary>Flag shown with the name; empty for none.</summary>
	public string country_code = string.Empty;
}
