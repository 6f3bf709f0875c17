using System;

/// <summary>
/// What a simulated copy of the sides keeps as it is (the rest of the copy is the same either way;
/// the flags tell the simulation what it may read).
/// </summary>
[Flags]
public enum CloneActualFlags
{
	None = 0,
	Deck = 1,
	Hand = 2,
	All = Deck | Hand,
}
