namespace Wizard
{
	/// <summary>
	/// Reports the end of a practice battle against the enemy AI; the reply (class experience,
	/// achieved missions and their rewards) lands in Data.PracticeFinish.
	/// </summary>
	public class PracticeFinishTask : BaseTask
	{
		public PracticeFinishTask()
		{
			type = ApiType.Type.PracticeFinish;
		}

		/// <param name="deck_no">The deck played (class id + 90 for a default deck).</param>
		/// <param name="is_win">1 for a win, 0 otherwise.</param>
		public void SetParameter(int deck_no, int is_win, int evolve_count, int enemy_class_id, int enemy_ai_level)
		{
			PracticeFinishTaskParam param = new PracticeFinishTaskParam();
			param.deck_no = deck_no;
			param.is_win = is_win;
			param.evolve_count = evolve_count;
			param.enemy_class_id = enemy_class_id;
			param.enemy_ai_level = enemy_ai_level;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultCode.SUCCESS)
			{
				return result;
			}

			Data.PracticeFinish.data = new PracticeFinishDetail();
			BattleFinishResponsProcessing processing = new BattleFinishResponsProcessing();
			processing.Processing(ResponseData, Data.PracticeFinish.data);

			return result;
		}

		public class PracticeFinishTaskParam : BaseParam
		{
			public int deck_no;
			public int is_win;
			public int evolve_count;
			public int enemy_class_id;
			public int enemy_ai_level;
		}
	}
}
