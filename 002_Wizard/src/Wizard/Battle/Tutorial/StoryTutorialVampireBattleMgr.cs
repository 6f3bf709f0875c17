using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first story battle of the Vampire leader (chapter 1): starts on a board already set.
	/// </summary>
	public class StoryTutorialVampireBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialVampireBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "story_tutorial_vampire"; } }
	}
}
