/*
 * Pairs the card that owns a skill with one chosen target, parsed from text using the same fixed
 * extra arguments as summoned tokens.
 */
using Wizard.AutoTest;
namespace Wizard.Battle.Operation
{
	public class SkillTargetInfo
	{
		public SkillTargetInfo (AutoTestBattleMgr.CardInfo ownerInfo, string targetTest)
		{
			OwnerInfo = ownerInfo;
			TargetCard = new AutoTestBattleMgr.CardInfo(targetTest, 0, -1,0,0,0);
		}
		
		public AutoTestBattleMgr.CardInfo OwnerInfo { get; private set; }
		
		/// <summary>
		/// ターゲットに指定したカード
		/// </summary>
		public AutoTestBattleMgr.CardInfo TargetCard { get; private set; }
	}
}
