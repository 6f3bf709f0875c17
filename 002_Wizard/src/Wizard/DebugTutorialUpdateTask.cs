/*
 * Sends a tutorial step chosen for debugging. On success, Data.UserTutorial is replaced with a new
 * instance.
 */
using System;
using Cute;
using LitJson;

namespace Wizard
{
	public class DebugTutorialUpdateTask : BaseTask
	{
		#region -- constructor
		public DebugTutorialUpdateTask()
		{
			type = ApiType.Type.DebugTutorialUpdate;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(int tutorial_step)
		{
			var param = new DebugTutorialUpdateTaskParam();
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
			
			// Unlike TutorialUpdateTask, nothing from the response is copied into the loaded user
			// data here; only the tutorial object is replaced.
			Data.UserTutorial = new UserTutorial();

			return result;
		}
		
		public class DebugTutorialUpdateTaskParam : BaseParam
		{
			public int tutorial_step;
		}
	}
}
