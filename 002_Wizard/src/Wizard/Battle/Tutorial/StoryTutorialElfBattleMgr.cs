using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first story battle of the Elf leader (chapter 1): starts on a board already set.
	/// </summary>
	public class StoryTutorialElfBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialElfBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "story_tutorial_elf"; } }
	}
}
