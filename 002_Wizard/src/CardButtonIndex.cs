/// <summary>My page menu cards that open in place, by their menu index.</summary>
public enum CardButtonIndex
{
	ConventionCard = 3
}
