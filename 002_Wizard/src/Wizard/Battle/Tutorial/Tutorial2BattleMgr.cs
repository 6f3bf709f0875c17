using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The second tutorial battle (tutorial step 11): starts on a board already set and teaches evolving.
	/// </summary>
	public class Tutorial2BattleMgr : TutorialBattleMgrBase
	{
		public Tutorial2BattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "tutorial_2"; } }
	}
}
