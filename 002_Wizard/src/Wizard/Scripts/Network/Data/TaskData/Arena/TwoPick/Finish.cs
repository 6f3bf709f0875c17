/*
 * 2Pick result wrapper whose constructor creates a FinishDetail, so data starts non-null.
 */
namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pick結果情報.
	/// </summary>
	public class Finish : HeaderData
	{
		public FinishDetail data;

		public Finish() : base()
		{
			data = new FinishDetail();
		}
	}
}
