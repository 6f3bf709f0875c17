/// <summary>
/// A degree the user owns.
/// </summary>
public class UserDegree
{
	public int degree_id;
}
