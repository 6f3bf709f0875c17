using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The first story battle of the Necromancer leader (chapter 1): starts on a board already set.
	/// </summary>
	public class StoryTutorialNecromancerBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialNecromancerBattleMgr(IBattleMgrContentsCreator contentsCreator)
			: base(contentsCreator)
		{
		}

		protected override string ScriptName { get { return "story_tutorial_necromancer"; } }
	}
}
