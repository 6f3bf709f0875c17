/// <summary>
/// The register actions of a network battle: the battle manager makes one and hands it to the
/// receiver of the opponent's operations.
/// </summary>
public class RegisterActionManager
{
}
