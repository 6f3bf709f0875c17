/*
 * Fills the rank-match panel outside a promotion series. It shows a battle point value chosen by
 * master and grand master status, a gauge of progress toward the next rank, the points still
 * needed, and the large rank icon. Whether the gauge and the remaining-points label appear depends
 * on whether the grand master tier is enabled.
 */
using UnityEngine;

public class RankMatchUI_RankGage : MonoBehaviour {
	[SerializeField]
	private UILabel BattlePointTitleLabel;
	[SerializeField]
	private UILabel BattleRateLabel;
	[SerializeField]
	private UIProgressBar RankMatchGage;
	[SerializeField]
	private UILabel NextNumLabel;		//!< ランクアップのための、次までの戦闘勝利数
	[SerializeField]
	private UITexture RankIcon;

	public void UpdateStatusWithLoad()
	{
		// グランドマスターランク以外のときは出す．
		bool isActive = !Wizard.PlayerStaticData.IsGrandMasterRank();
		// With grand master enabled, the gauge hides only at grand master rank. With it disabled,
		// the gauge hides from master rank upward.
		if (!Wizard.Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability)
		{
			// グランドマスター有効化フラグによる出し方
			isActive = !Wizard.PlayerStaticData.IsMasterRank();
		}

		// バトルポイント表示ラベルはマスターランク以降・グランドマスターランク以降で差が出る
		BattlePointTitleLabel.text = Wizard.Data.SystemText.Get(Wizard.PlayerStaticData.IsMasterRank() ? "Common_0048" : "Common_0047");
		if (Wizard.Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability)
		{
			// グランドマスター有効化フラグによる出し方
			int battlePoint;
			// Point source: a master who is not yet grand master sees per-rank points, a grand
			// master sees master points, and anyone below master sees battle points.
			if (Wizard.PlayerStaticData.IsMasterRank() && ! Wizard.PlayerStaticData.IsGrandMasterRank())
			{
				// グランドマスター前、マスターランク以上
				battlePoint = Wizard.PlayerStaticData.UserBattlePointEachRank;
			}
			else
			{
				battlePoint = Wizard.PlayerStaticData.IsMasterRank() ? Wizard.PlayerStaticData.UserMasterPoint : Wizard.PlayerStaticData.UserBattlePoint;
			}
			BattleRateLabel.text = battlePoint.ToString();
		}
		else
		{
			// グランドマスター非有効
			BattleRateLabel.text = (Wizard.PlayerStaticData.IsMasterRank() ? Wizard.PlayerStaticData.UserMasterPoint : Wizard.PlayerStaticData.UserBattlePoint).ToString();
		}

		RankMatchGage.gameObject.SetActive(isActive);
		// Progress is the share of points already earned in this rank. For example, 300 earned and
		// 200 still needed gives 300 / 500 = 0.6.
		RankMatchGage.value			= (float)Wizard.PlayerStaticData.UserBattlePointEachRank / ((float)Wizard.PlayerStaticData.UserBattlePointEachRank + (float)Wizard.PlayerStaticData.UserNextRankExp);
		// At max rank the label shows "-" instead of a number.
		string nextExpLabel              = Wizard.PlayerStaticData.IsMaxRank() ? "-" : Wizard.PlayerStaticData.UserNextRankExp.ToString();
		NextNumLabel.gameObject.SetActive(isActive);
		
		// ランクアップまでに●勝です表示の時、マスター以上までは【必要強さ：●●●】の文字列となるため、
		// グランドマスターランク以降は【次のバトルポイント】の文字列とする．
		// ここではSATを共用とする．
		if (Wizard.PlayerStaticData.IsMasterRank())
		{
			NextNumLabel.text			= Wizard.Data.SystemText.Get("Battle_0015", new string[] { nextExpLabel });
		}
		else
		{
			NextNumLabel.text			= Wizard.Data.SystemText.Get("Battle_0012", new string[] { nextExpLabel });
		}
		
		//------------
		// ランクアイコン生成
		RankIcon.mainTexture = null;
		// The rank number is padded to two digits, so rank 5 loads the icon keyed "05".
		string RankStr = Wizard.PlayerStaticData.UserRank.ToString("00");
		RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(RankStr, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false) as Texture;
	}
}
