/*
 * Plain ranking layout built only from the shared base setup.
 */
using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// 通常ランキングのレイアウト部分を担当するクラス
	/// </summary>
    public class NormalRanking : BaseRanking
	{

		public void Create(int itemMaxNum)
		{
			CreateCommon(itemMaxNum);
		}
	}
}
