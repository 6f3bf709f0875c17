/// <summary>
/// A card and the buff a skill put on it, kept by the skill to take the buff off again.
/// </summary>
public class BuffInfoContainer
{
	public BattleCardBase _targetCard;
	public BuffInfo _buffInfo;

	public BuffInfoContainer(BattleCardBase targetCard, BuffInfo buffInfo)
	{
		_targetCard = targetCard;
		_buffInfo = buffInfo;
	}
}
