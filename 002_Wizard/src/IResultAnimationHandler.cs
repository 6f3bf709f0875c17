/// <summary>
/// Owns the agent that plays one kind of battle's result sequence, and the object hosting it.
/// </summary>
public interface IResultAnimationHandler
{
	ResultAnimationAgent m_resultAnimationAgent { get; }

	void Destroy();
}
