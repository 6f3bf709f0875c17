/*
 * Sends the tutorial step. On success, it resets Data.UserTutorial, stores the step the server
 * returns in the loaded user data and logs it.
 */
using System;
using Cute;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 更新 タスク
	/// </summary>
	public class TutorialUpdateTask : BaseTask
	{
		#region -- constructor
		public TutorialUpdateTask()
		{
			type = ApiType.Type.TutorialUpdate;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int tutorial_step)
		{
			var param = new TutorialUpdateTaskParam();
			param.tutorial_step = tutorial_step;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}


			Data.UserTutorial = new UserTutorial();
			// The stored step comes from the response, not from the value sent, so the server's
			// step wins if the two differ.
			Data.Load.data.user_tutorial.tutorial_step = ResponseData["data"]["tutorial_step"].ToInt();
			UnityEngine.Debug.Log("[Tutorial] step " + Data.Load.data.user_tutorial.tutorial_step);

			return result;
		}
		
		public class TutorialUpdateTaskParam : BaseParam
		{
			public int tutorial_step;
		}
	}
}
