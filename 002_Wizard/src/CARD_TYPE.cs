/// <summary>
/// Kind of card a lot (draw or search) skill picks, as the network battle reports it; the values
/// follow CardBasePrm.CharaType. NON: no kind given.
/// </summary>
public enum CARD_TYPE
{
	NON = 0,
	UNIT = 1,
	FIELD = 2,
	CHANT_FIELD = 3,
	SPELL = 4,
}
