/// <summary>
/// Empty MonoBehaviour subclass that adds no members to its base class.
/// </summary>
public class BattleCoroutineObject : UnityEngine.MonoBehaviour
{
}
