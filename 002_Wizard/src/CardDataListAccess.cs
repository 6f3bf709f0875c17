/// <summary>
/// Namespace the skill files import (`using CardDataListAccess;`); it declares no types of its
/// own, the card list access the skills use is on the battle players.
/// </summary>
namespace CardDataListAccess
{
}
