/*
 * Draws the promotion-series chart. It creates one slot per match the current rank's series
 * requires, marks each match already played as a win or a loss, points at the next match, and
 * loads the large rank icon.
 */
using UnityEngine;
using Cute;

public class RankMatchUI_RankUp : MonoBehaviour {

	[SerializeField]
	private BattleChartUI				BattleChart;
	[SerializeField]
	private UITexture					RankIcon;			//!< ランクアイコン


	public void UpdateStatusWithLoad()
	{
		RankInfo rankInfo = Wizard.Data.Load.data.rank_info_list[Wizard.PlayerStaticData.UserRank - 1];
		int matchCount = Wizard.PlayerStaticData.UserPromotionMatchCount;

		BattleChart.MatchCount = rankInfo.match_count;
		BattleChart.Create();
		// If the series has 5 matches and 2 have been played, slots 0 and 1 get results and
		// SetCurrent(2) marks the third.
		for (int i = 0; i < matchCount; ++i)
		{
			BattleChart.SetMatch(i, Wizard.PlayerStaticData.UserPromotionIsWin(i) ? BattleChartUI.eRESULT.WIN : BattleChartUI.eRESULT.LOSE);
		}

		BattleChart.SetCurrent(matchCount);


		//------------
		// ランクアイコン生成
		RankIcon.mainTexture = null;
		string RankStr = Wizard.PlayerStaticData.UserRank.ToString("00");
		RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(RankStr, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false) as Texture;

	}

}
