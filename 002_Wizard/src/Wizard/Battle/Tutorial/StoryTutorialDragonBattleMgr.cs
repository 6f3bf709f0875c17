using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first story battle of the Dragon leader (chapter 1): starts on a board already set.
	/// </summary>
	public class StoryTutorialDragonBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialDragonBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "story_tutorial_dragon"; } }
	}
}
