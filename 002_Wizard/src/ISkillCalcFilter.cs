/// <summary>
/// Turns option values into one number.
/// </summary>
public interface ISkillCalcFilter
{
}
