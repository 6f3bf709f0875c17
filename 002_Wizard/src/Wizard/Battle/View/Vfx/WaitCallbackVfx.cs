namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Holds its sequence until Callback is called.
	/// </summary>
	public class WaitCallbackVfx : VfxBase
	{
		public void Callback()
		{
			IsEnd = true;
		}
	}
}
