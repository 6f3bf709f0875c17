/// <summary>
/// One class level of the level table: the experience it needs and the total up to it.
/// </summary>
public class ClassCharaExp
{
	public int level;
	/// <summary>Experience from this level to the next.</summary>
	public int necessary_exp;
	/// <summary>Experience in total to reach the next level.</summary>
	public int accumulate_exp;
}
