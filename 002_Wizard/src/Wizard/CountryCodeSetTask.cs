/*
 * Sends a country code in a CountryCodeSetTaskParam and returns the base Parse result code
 * unchanged, reading nothing from the response.
 */
using System;
using Cute;
using LitJson;

namespace Wizard
{
	public class CountryCodeSetTask : BaseTask
	{
		#region -- constructor
		public CountryCodeSetTask()
		{
			type = ApiType.Type.CountryCodeSet;
		}
		#endregion

		/// <summary>
		/// パラメータを設定する
		/// </summary>
		public void SetParameter(string country_code)
		{
			// The code string is passed as given; nothing here checks it for null or format.
			var param = new CountryCodeSetTaskParam();
			param.country_code = country_code;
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

		public class CountryCodeSetTaskParam : BaseParam
		{
			public string country_code;
		}
	}
}
