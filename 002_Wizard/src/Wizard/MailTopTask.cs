/*
 * Fetches the present list page by page and accumulates the entries in Data.MailTop.data.
 * SetParameter starts over at page 1 and marks the data for reset. SetParameterToNextPage asks for
 * the page after LastPageRead, or falls back to SetParameter when nothing has been read yet. Parse
 * clears the lists only after a reset request, so later pages are appended, and it records
 * LastPageRead only on success.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Tellalin.Extensions;

namespace Wizard
{
    //--------------------------------------
    // メール一覧
    //--------------------------------------
    public class MailTopTask : BaseTask
	{
		public MailTopTask() : base()
		{
			type = ApiType.Type.MailTop;
			LastPageRead = null;
		}
		
		/// <summary>
		/// Stays null until a page has been parsed or SetToFirstPage runs.
		/// </summary>
		public int? LastPageRead{ get; private set; }
		public long ServerTime{ get; private set; }
		public long RequestTime{ get; private set; }

		private int? _pageRequested = null;
		private bool _resetData = false;

        public void SetToFirstPage()
        {
            _pageRequested = 1;
            LastPageRead = 1;
        }

		public void SetParameter()
		{
            _pageRequested = 1;

            _resetData = true;
			MailTopTaskParam p = new MailTopTaskParam();

			//***********************
			// リクエストに必須
			//***********************
			p.page = _pageRequested.Value;

			Params = p;
		}

		public void SetParameterToNextPage()
		{
			if(LastPageRead != null)
			{
				// For example, with LastPageRead at 2 this requests page 3. _resetData is left
				// false, so the results are appended.
				_pageRequested = ( LastPageRead.Value + 1 );

				MailTopTaskParam p = new MailTopTaskParam();

				//***********************
				// リクエストに必須
				//***********************
				p.page = _pageRequested.Value;

				Params = p;
			}
			else
			{
				SetParameter();
			}
		}
		
		protected override int Parse ()
		{
			int state = base.Parse();
			if (state != 1)
			{
				return state;
			}

			// Set only after a successful reply. A failed page request leaves LastPageRead at the
			// last page that loaded, so the next call asks for the same page again.
			LastPageRead = _pageRequested;

			if(_resetData)
			{
	            Data.MailTop.data = new MailDataDetail();
	            Data.MailTop.data.mail_data_list = new List<MailData>();
	            Data.MailTop.data.mail_history_list = new List<MailData>();
				_resetData = false;
			}

			ServerTime = ResponseData["data_headers"]["servertime"].ToLong();
			// ServerTime from the reply headers and RequestTime, the local seconds since startup
			// truncated to a whole number, are taken together as a pair.
			RequestTime = (long)Time.realtimeSinceStartup;

			// コメント
			LitJson.JsonData message = ResponseData["data"]["present_list"];
			for (int i = 0; i < message.Count; i++)
			{
				LitJson.JsonData json = message[i];

				MailData md = new MailData();
				md.mail_id = (int)json["present_id"];
				md.message = (string)json["message"];
				md.reward_type = (int) json["reward_type"];
                md.reward_id = (int)json["reward_detail_id"];
                md.reward_count = json["reward_count"].ToInt();
                // Only reward_type 4 reads item_type; history entries below skip the expiry
                // fields.
                if (md.reward_type == 4)
                {
                    md.item_type = (int)json["item_type"];
                }
				md.create_time = ConvertTime.ToLocal(DateTime.Parse( (string)json["create_time"]),ConvertTime.FORMAT.TIME_DATE_LONG);

				//プレゼント期限
				md.limit_type		= (int)json["present_limit_type"];
				md.reward_limit_time= json["reward_limit_time"].ToLong();

				Data.MailTop.data.mail_data_list.Add(md);
			}
			
			message = ResponseData["data"]["present_history_list"];
			for (int i = 0; i < message.Count; i++)
			{
				LitJson.JsonData json = message[i];
				
				MailData md = new MailData();
				md.mail_id = (int)json["present_id"];
				md.message = (string)json["message"];
				md.reward_type = (int)json["reward_type"];
                md.reward_id = (int)json["reward_detail_id"];
                md.reward_count = json["reward_count"].ToInt();
                if (md.reward_type == 4)
                {
                    md.item_type = (int)json["item_type"];
                }
				md.create_time = ConvertTime.ToLocal(DateTime.Parse((string)json["create_time"]),ConvertTime.FORMAT.TIME_DATE_LONG);

				Data.MailTop.data.mail_history_list.Add(md);
			}

			return state;
		}

		/// <summary>
		///  リクエストデータ
		/// </summary>
		public class MailTopTaskParam : BaseParam
		{
			public int page;
        }
	}

}
