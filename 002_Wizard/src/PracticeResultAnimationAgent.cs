/// <summary>
/// Practice (AI) battle result sequence: the same title, reward and class experience steps as a
/// free match.
/// </summary>
public class PracticeResultAnimationAgent : FreeMatchResultAnimationAgent
{
}
