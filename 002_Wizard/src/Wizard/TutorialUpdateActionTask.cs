/*
 * Sends a tutorial step and action number. It does not override Parse, so the response is handled
 * by whatever BaseTask does.
 */
using System;
using Cute;

namespace Wizard
{
	/// <summary>
	/// チュートリアルのアクション情報を更新するタスク
	/// </summary>
	public class TutorialUpdateActionTask : BaseTask
	{
		#region -- constructor
		public TutorialUpdateActionTask()
		{
			this.type = ApiType.Type.TutorialUpdateAction;
			// ネットワークチェックで弾かれないように
			SkipAllNetworkChecks();
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int tutorial_step, int tutorial_action_number)
		{
			// The param class is private, so callers can fill it only through SetParameter.
			var param = new TutorialUpdateActionTaskParam();
			param.tutorial_step = tutorial_step;
			param.tutorial_action_number = tutorial_action_number;

			this.Params = param;
		}
		
		private class TutorialUpdateActionTaskParam : BaseParam
		{
			public int tutorial_step;
			public int tutorial_action_number;
		}
	}
}
