namespace Cute
{
	/// <summary>
	/// Marks the framework's managers: components that register themselves in Toolbox when they
	/// start.
	/// </summary>
	public interface IManager
	{
	}
}
