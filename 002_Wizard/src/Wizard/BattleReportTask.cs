/*
 * Sends a battle report. SetParameter packs the battle id, report type and free text into a
 * BattleReportTaskParam, adds the app version, OS version and a device string, and stores it in
 * Params. Parse hands back the base result code without reading any response data.
 */
using UnityEngine;
using Cute;
using LitJson;

namespace Wizard
{
	public class BattleReportTask : BaseTask
	{
		#region -- constructor
		public BattleReportTask()
		{
			this.type = ApiType.Type.BattleReport;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(long battle_id, int report_type, string report_text)
		{
			string os_version = Toolbox.DeviceManager.GetOsVersion();
			string device_name = Toolbox.DeviceManager.GetDeviceName();
			// The device field joins the device name and the graphics device name with a slash, so
			// names A and B give "A/B".
			device_name += "/" + Toolbox.DeviceManager.GetGraphicsDeviceName();

			var param = new BattleReportTaskParam();
			param.battle_id = battle_id;
			param.report_type = report_type;
			param.report_text = report_text;
			param.appver = Toolbox.DeviceManager.GetAppVersionName();
			param.osver = os_version;
			param.device = device_name;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)ResultCode.SUCCESS)
			{
				return result;
			}

			return result;
		}

		public class BattleReportTaskParam : BaseParam
		{
			public long battle_id;
			public int report_type;
			public string report_text;
			public string appver;
			public string osver;
			public string device;
		}
	}
}
