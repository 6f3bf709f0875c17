/*
 * Holds a summoning skill's owner card and the summoned tokens, parsed from a comma-separated id
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.AutoTest;
namespace Wizard.Battle.Operation
{
	public class SkillSummonInfo
	{
		public SkillSummonInfo (AutoTestBattleMgr.CardInfo ownerInfo, string tokenIdsText)
		{
			OwnerInfo = ownerInfo;
			
			var tokenParts = tokenIdsText.Split(",".ToCharArray());
			// Select is lazy, so each enumeration of TokenInfos creates new CardInfo objects.
			// "a,b" yields two entries, and an empty segment still yields one.
			TokenInfos = tokenParts.Select(i => new AutoTestBattleMgr.CardInfo(i, 0, -1,0,0,0));
		}
		
		public AutoTestBattleMgr.CardInfo OwnerInfo { get; private set; }
		
		/// <summary>
		/// 召喚したトークン
		/// </summary>
		public IEnumerable<AutoTestBattleMgr.CardInfo> TokenInfos { get; private set; }
	}
}
