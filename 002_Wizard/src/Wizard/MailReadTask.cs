/*
 * Sends present IDs with a state value to the server. On a reply of 1, it rebuilds the
 * received-reward summary and both present lists, and refreshes the currency totals and the
 * unreceived-present flag. It also moves MailTopTask back to page 1 and replaces
 * Data.MailTop.data, so the mail top paging restarts from what this reply returned.
 */
using System.Collections.Generic;
using System;
using Tellalin.Extensions;

namespace Wizard
{
	//--------------------------------------
	// メール一覧
	//--------------------------------------
	public class MailReadTask : BaseTask
	{
        public const int MAIL_READ = 1;
        public const int MAIL_DELETE = 3;

        public MailReadTask(int state) : base()
		{
			type = ApiType.Type.MailRead;
		}

        public void SetParameter(string[] present_id_array, int state )
		{
			MailReadTaskParam p = new MailReadTaskParam();

            p.present_id_array = present_id_array;
            p.state = state;

			Params = p;
		}

		protected override int Parse ()
		{
			int state = base.Parse();
			// Any result other than 1 from base.Parse returns early with Data.ReadMail and
			// Data.MailTop untouched.
			if (state != 1)
			{
				return state;
			}

			//--------------------------------------
			// 受け取ったプレゼント一覧
			//--------------------------------------
			Data.ReadMail.data = new ReadMailDetail();
			Data.ReadMail.data.total_recieve_count_list = new List<ReceivedReward>();

            //--------------------------------------
            // メールトップの1ページ目に戻す。
            //--------------------------------------
            GameMgr.GetIns().GetMailTopTask().SetToFirstPage();

			//--------------------------------------
			// コメント一覧
			//--------------------------------------
			Data.MailTop.data = new MailDataDetail();
			// Both mail lists are replaced, not merged. MailTopTask was set to page 1 just above,
			// so its next SetParameterToNextPage asks for page 2 and appends to these lists.
			Data.MailTop.data.mail_data_list = new List<MailData>();
			Data.MailTop.data.mail_history_list = new List<MailData>();

			// 受け取ったプレゼント一覧
			LitJson.JsonData received = ResponseData["data"]["total_receive_count_list"];
			for(int i =  0; i < received.Count; i++)
			{
                LitJson.JsonData data = received[i];

                ReceivedReward ReceivedReward = new ReceivedReward(data);
                Data.ReadMail.data.total_recieve_count_list.Add(ReceivedReward);
			}

            //--------------------------------------
            // ユーザー通貨情報取得
            //--------------------------------------
			LitJson.JsonData user_crystal_count 			= ResponseData["data"]["user_crystal_count"];
            // Writes into the existing user_crystal_count object that LoadTask creates.
            Data.Load.data.user_crystal_count.total_crystal	= user_crystal_count["total_crystal"].ToInt();
            Data.Load.data.user_crystal_count.red_ether		= user_crystal_count["red_ether"].ToInt();
            Data.Load.data.user_crystal_count.rupy			= user_crystal_count["rupy"].ToInt();

            //--------------------------------------
            // 未受取のプレゼント有無
            //--------------------------------------
            Data.ReadMail.data.is_unreceived_present = ResponseData["data"]["is_unreceived_present"].ToBoolean();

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
                // Only reward_type 4 reads item_type; for other types, item_type keeps its
                // default.
                if (md.reward_type == 4)
                {
                    md.item_type = (int)json["item_type"];
                }
				// create_time is parsed with DateTime.Parse, then passed through
				// ConvertTime.ToLocal with the TIME_DATE_LONG format.
				md.create_time = ConvertTime.ToLocal(DateTime.Parse((string)json["create_time"]),ConvertTime.FORMAT.TIME_DATE_LONG);

				//プレゼント期限
				md.limit_type		= (int)json["present_limit_type"];
				// Expiry data: limit_type is read as an int and reward_limit_time as a long.
				md.reward_limit_time= json["reward_limit_time"].ToLong();

				Data.MailTop.data.mail_data_list.Add(md);
			}

			 // History entries fill the same fields except the present limit, so their limit_type
			 // and reward_limit_time stay at defaults.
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
		/// リクエストデータ
		/// </summary>
		public class MailReadTaskParam : BaseParam
		{
			public string[] present_id_array;
			public int state;
        }
    }

}
