using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first tutorial battle (tutorial step 1): led from its first turn, without a mulligan.
	/// </summary>
	public class Tutorial1BattleMgr : TutorialBattleMgrBase
	{
		public Tutorial1BattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "tutorial_1"; } }
	}
}
