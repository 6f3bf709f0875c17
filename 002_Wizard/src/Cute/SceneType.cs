namespace Cute
{
	/// <summary>
	/// The engine scenes that SceneManager.ChangeScene loads (by this name) after the blank scene.
	/// </summary>
	public enum SceneType
	{
		None = 0,
		Title = 1
	}
}
