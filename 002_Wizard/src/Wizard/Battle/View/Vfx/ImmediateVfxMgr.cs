namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Starts steps at once, beside the running sequence, on the current battle's manager.
	/// </summary>
	public class ImmediateVfxMgr
	{
		private static readonly ImmediateVfxMgr _instance = new ImmediateVfxMgr();

		private ImmediateVfxMgr()
		{
		}

		public static ImmediateVfxMgr GetInstance()
		{
			return _instance;
		}

		public void Register<T>(T vfx) where T : VfxBase
		{
			BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(vfx);
		}
	}
}
