namespace Wizard
{
	/// <summary>
	/// The group an AI policy or execute line applies to: every class (ALL) or one class, in the
	/// order of the class ids (1 elf ... 8 nemesis).
	/// </summary>
	public enum AICategory
	{
		ALL = 0,
		ELF,
		ROYAL,
		WITCH,
		DRAGON,
		NECROMANCER,
		VAMPIRE,
		BISHOP,
		NEMESIS,
		NONE,
	}
}
