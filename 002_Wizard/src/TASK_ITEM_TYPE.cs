/// <summary>
/// Reward types as the tasks' replies number them (the same numbers as Item.Id).
/// </summary>
public enum TASK_ITEM_TYPE
{
	NONE = 0,
	CRYSTAL = 1,
	RUPY = 2,
	RED_ETHER = 3,
	TICKET = 4,
	CARD = 5,
	SLEEVE = 6,
	EMBLEM = 7,
	DEGREE = 8,
	SKIN = 9,
}
