using System.Linq;
using Wizard;

/// <summary>
/// A step a skill takes before it starts: a cost it pays or a limit it puts on its effect.
/// </summary>
public interface ISkillPreprocess
{
	/// <summary>
	/// Whether the skill may run now.
	/// </summary>
	bool CanExecute(SkillBase skill);

	/// <summary>
	/// Pays the cost or arranges the limit, right before the skill starts.
	/// </summary>
	void Execute(SkillBase skill, SkillProcessor processor);
}
