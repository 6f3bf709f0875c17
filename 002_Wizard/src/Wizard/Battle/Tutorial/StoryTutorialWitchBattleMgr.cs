using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first story battle of the Witch leader (chapter 1): starts on a board already set.
	/// </summary>
	public class StoryTutorialWitchBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialWitchBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "story_tutorial_witch"; } }
	}
}
