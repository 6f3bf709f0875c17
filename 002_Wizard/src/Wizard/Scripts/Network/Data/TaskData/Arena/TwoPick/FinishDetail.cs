/*
 * 2Pick result detail that zeroes the class character experience and level held by the base class.
 */
namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pick 結果情報.
	/// </summary>
	public class FinishDetail : MatchFinishBase
	{
		public FinishDetail() : base()
		{
			// 2pickではアレキサンドリアの取得経験値とレベルをもらってこない
			this.class_chara_experience = 0;
			this.class_chara_level = 0;
		}
	}
}
