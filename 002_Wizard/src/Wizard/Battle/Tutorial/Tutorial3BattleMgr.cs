using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The third tutorial battle (tutorial step 21): starts with a led mulligan.
	/// </summary>
	public class Tutorial3BattleMgr : TutorialBattleMgrBase
	{
		public Tutorial3BattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "tutorial_3"; } }
	}
}
