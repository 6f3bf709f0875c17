namespace Cute
{
	/// <summary>
	/// Base of every request's parameters: NetworkManager sends the public fields and properties
	/// of the task's parameter object as the request's "params".
	/// </summary>
	public class PostParams
	{
	}
}
