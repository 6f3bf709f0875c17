/*
 * Signs up for a tournament with an id and a password. Instead of calling base.Parse, Parse reads
 * data_headers directly to get its result code and, on success, to update the stored viewer id,
 * short udid and session id.
 */
using System;
using UnityEngine;
using Cute;
using LitJson;

namespace Wizard {
	/// <summary>
	/// トーナメントエントリーロード
	/// </summary>
	public class TournamentSignupTask : BaseTask
	{
		/// <summary>
		/// The param is kept in this field as well as in Params; only SetParameter sets the field.
		/// </summary>
		private TournamentSignupParam _param;

		public TournamentSignupTask()
		{
			this.type = ApiType.Type.TournamentSignup;
		}

		public void SetParameter(string tournament_id, string password)
		{
			_param = new TournamentSignupParam();

			_param.tournament_id = tournament_id;
			_param.password = password;

			Params = _param;
		}

		protected override int Parse() {
			var dataHeaders = ResponseData["data_headers"];
			
			int result_code = dataHeaders["result_code"].ToInt();
			if (result_code != (int)ResultCode.SUCCESS)
			{
				return result_code;	//異常終了
			}

			// 端末固有情報設定
			int viewerId = dataHeaders["viewer_id"].ToInt();			
		    int short_udid = dataHeaders["short_udid"].ToInt(); 
		    // This value is compared next with Certification.Udid. On a mismatch only an error is
		    // logged: Certification is left unchanged and the success code is still returned.
		    string udid = dataHeaders["udid"].ToString();

			// udid連合なら情報設定して、一致しなければエラー
		    if( Certification.Udid != udid )
			{
				// デバッグエラー
				Debug.LogError("udid一致しません。不正のアクセスです。");
			}
			else
			{
				// 問題なしなら設定
				Certification.ViewerId = viewerId;
				Certification.ShortUdid = short_udid;
				// The session id is cleared at the same time the new ids are set.
				Certification.SessionId = string.Empty;
			}

			return result_code;
		}
		public class TournamentSignupParam : BaseParam
		{
			public string tournament_id;
			public string password;
		}
	}
}
