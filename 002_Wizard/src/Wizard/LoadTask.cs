/*
 * Parses the load reply into a brand-new LoadDetail assigned to Data.Load.data, and copies some
 * parts into other shared stores: PlayerStaticData, the data manager's favorite card list and
 * class parameters, Data.ArenaActiveList and the Data.User connect times. Parse lets base.Parse
 * check the reply, then allocates every list and sub-object before filling them section by section
 * from ResponseData["data"]. ParseLoginBonusInfo runs only when the reply carries
 * daily_login_bonus. Because Data.Load.data is replaced, everything from an earlier load is
 * dropped, and tasks that later write into its sub-objects, such as user_crystal_count, depend on
 * this task having run first.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Wizard
{
    public class LoadTask : BaseTask
	{
		//-------------------------------------
		// 取得する要素キー
		//-------------------------------------
		private const string ARENA_INFO_KEY = "arena_info";

		public LoadTask() : base()
        {
            type = ApiType.Type.Load;
        }

        /// <summary>
        /// Load sends no request fields; SetParameter only assigns an empty LoadTaskParam to
        /// Params.
        /// </summary>
        public void SetParameter()
        {
            LoadTaskParam p = new LoadTaskParam();
			
            Params = p;
        }

        protected override int Parse()
        {

            int state = base.Parse();

            // A non-OK state returns before Data.Load.data is replaced, so a failed load leaves
            // the previous data in place.
            if (state != (int)DataMgrBase.State.OK)
            {
                return state;
            }


            LoadDetail detail = null;
            // detail and Data.Load.data refer to the same new object; the sections below use
            // either name for it.
            detail = Data.Load.data = new LoadDetail();

            // Each sub-object and list is created here because the sections below add into them or
            // set their fields rather than assign them. A section whose source array is empty
            // leaves its list empty, not null.
            Data.Load.data.user_info = new UserInfo();
			
			Data.Load.data.user_crystal_count = new UserCrystalCount();

            Data.Load.data.user_tutorial = new UserTutorial();

			// 称号：取得済み称号IDリスト
			Data.Load.data.acquired_emblem_list = new List<int>();

			// 二つ名：取得済み二つ名IDリスト
			Data.Load.data.acquired_degree_list = new List<int>();

			// スキン：取得済みスキンIDリスト
			Data.Load.data._acquiredSkinList = new List<int>();

			// 袖表示：取得済み袖IDリスト
			Data.Load.data.user_sleeve_list = new List<int>();

            // Userカードリスト(ロード用)
            Data.Load.data.user_card_list = new List<UserCard>();
            Data.Load.data.user_config = new UserConfig();

            Data.Load.data.default_deck_list = new List<DefaultDeck>();
            Data.Load.data.user_rank = new UserRank();
            Data.Load.data.user_promotion_match = new UserPromotionMatch();
            Data.Load.data.rank_info_list = new List<RankInfo>();
            Data.Load.data.class_chara_exp_list = new List<ClassCharaExp>();
            Data.Load.data.loading_exclusion_card_list = new List<int>();

			//********************************************************************
			//
			// ユーザ情報取得 (user_info)
			//
			//********************************************************************
			UserInfo user = Data.Load.data.user_info;
			LitJson.JsonData user_info			= ResponseData["data"]["user_info"];
			// name and birth are read as text; birth is stored in birth_day unchanged.
			user.name							= user_info["name"].ToString();
			user.birth_day						= user_info["birth"].ToString();
			user.selected_emblem_id				= user_info["selected_emblem_id"].ToInt();
			user.selected_degree_id				= user_info["selected_degree_id"].ToInt();
			LitJson.JsonData country_code_json	= user_info["country_code"];
			// A missing or null country_code becomes an empty string instead of failing on
			// ToString.
			user.country_code					= country_code_json==null ? string.Empty : country_code_json.ToString();
			// Only the integer 1 makes the user official; 0 or any other value sets false.
			PlayerStaticData.IsOfficialUser		= (user_info["is_official"].ToInt() == 1); //パートナー認定フラグ

			//********************************************************************
			//
			// ユーザー通貨情報取得 (user_crystal_count)
			//
			//********************************************************************
			Data.Load.data.user_crystal_count.SetUserCrystalCount( ResponseData["data"]["user_crystal_count"] );
            
			// arena_info is optional. When it is absent, Data.ArenaActiveList is not touched and
			// keeps whatever it held before this load.
			if (ResponseData["data"].Keys.Contains(ARENA_INFO_KEY))
			{
				//********************************************************************
				//
				// アリーナ周りの制御情報を設定します。
				//
				//********************************************************************
				Data.ArenaActiveList = new ArenaActiveList(ResponseData["data"][ARENA_INFO_KEY]);
			}

			//********************************************************************
			//
			//　チュートリアルの進行情報 (user_tutorial)
			//
			//********************************************************************
			Data.Load.data.user_tutorial.tutorial_step = ResponseData["data"]["user_tutorial"]["tutorial_step"].ToInt();

			//********************************************************************
			//
			// ユーザ保有デッキ情報    (user_deck_list)
			//
			//********************************************************************
			Data.Load.data.user_deck_list               = ResponseData["data"]["user_deck_list"];

			//********************************************************************
			//
			//　称号 (user_emblem_list)
			//
			//********************************************************************
			detail._defaultEmblemId = ResponseData["data"]["default_setting"]["default_emblem_id"].ToInt();
			// The default emblem ID is stored separately from the acquired list. The list holds
			// only the IDs in user_emblem_list, in reply order.
			LitJson.JsonData user_emblem_list	= ResponseData["data"]["user_emblem_list"];
			for (int index = 0; index < user_emblem_list.Count; index++)
			{
				// The explicit (int) conversion on LitJson data expects an integer JSON value.
				detail.acquired_emblem_list.Add((int)user_emblem_list[index]["emblem_id"]);
			}

			//********************************************************************
			//
			//　二つ名 (user_degree_list)
			//
			//********************************************************************
			detail._defaultDegreeId = ResponseData["data"]["default_setting"]["default_degree_id"].ToInt();
			// Degrees follow the same pattern as emblems: a separate default ID, plus the listed
			// degree IDs in reply order.
			LitJson.JsonData user_degree_list	= ResponseData["data"]["user_degree_list"];
			for (int index = 0; index < user_degree_list.Count; index++)
			{
				detail.acquired_degree_list.Add((int)user_degree_list[index]["degree_id"]);
			}

			//********************************************************************
			//
			// スキン (user_leader_skin_list)
			//
			//********************************************************************
			LitJson.JsonData user_skin_list	= ResponseData["data"]["user_leader_skin_list"];
			for (int index = 0; index < user_skin_list.Count; index++)
			{
				LitJson.JsonData skinData = user_skin_list[index];
				// Only skins flagged is_owned are recorded. Entries with is_owned false are
				// skipped, so this list can be shorter than user_leader_skin_list.
				if ( skinData["is_owned"].ToBoolean() )
				{
					detail._acquiredSkinList.Add(skinData["leader_skin_id"].ToInt() );
				}
			}
			
			//********************************************************************
			//
			//　袖 (user_sleeve_list)
			//
			//********************************************************************
			LitJson.JsonData user_sleeve_list = ResponseData["data"]["user_sleeve_list"];
			for (int index = 0; index < user_sleeve_list.Count; index++)
			{
				LitJson.JsonData json = user_sleeve_list[index];
				Data.Load.data.user_sleeve_list.Add((int)json["sleeve_id"]);
			}

            //********************************************************************
            //
            // ユーザカード情報    (user_card_list)
            //
            //********************************************************************
            LitJson.JsonData user_card_list = ResponseData["data"]["user_card_list"];
            // FavoriteCardList belongs to the data manager and is not recreated here. Protected
            // cards are appended to whatever it already holds.
            List<int> favoriteCardList = GameMgr.GetIns().GetDataMgrIns().FavoriteCardList;
            for (int index = 0; index < user_card_list.Count; index++)
            {
                LitJson.JsonData json = user_card_list[index];
                UserCard card = new UserCard();
                int cardId = card.card_id = (int)json["card_id"];
                card.number = (int)json["number"];
                // Any nonzero is_protected marks the card as a favorite. The UserCard itself keeps
                // only the id and the count.
                if( json["is_protected"].ToInt() != 0 )
                {
                    favoriteCardList.Add( cardId );
                }
                Data.Load.data.user_card_list.Add(card);
            }

            //********************************************************************
            //
            // アークランク情報取得 (user_class_list , user_rank_match_list)
            //
            //********************************************************************
            LitJson.JsonData user_class_list = ResponseData["data"]["user_class_list"];
            LitJson.JsonData user_rank_match_list = ResponseData["data"]["user_rank_match_list"];
            // Class and rank-match lists go straight to the data manager as raw JSON rather than
            // into LoadDetail.
            GameMgr.GetIns().GetDataMgrIns().SetClassPrm(user_class_list, user_rank_match_list);

            //********************************************************************
            //
            // デフォルトデッキ情報    (default_deck_list)
            //
            //********************************************************************
            LitJson.JsonData def_deck = ResponseData["data"]["default_deck_list"];
            for (int index = 0; index < def_deck.Count; index++)
            {
                LitJson.JsonData json = def_deck[index];
                DefaultDeck defDeck = new DefaultDeck();
                defDeck.class_chara_id = (int)json["class_id"];
                LitJson.JsonData idArray = json["card_id_array"];
                // The array is sized to the reply's card_id_array. For example, 40 IDs give a
                // 40-element array, and an empty JSON array gives length 0.
                int[] cardIdArray = new int[idArray.Count];
                for (int i = 0; i < idArray.Count; i++)
                {
                    cardIdArray[i] = idArray[i].ToInt();

                }

                defDeck.card_id_array = cardIdArray;

                // is_complete_deck and is_available_deck are kept as raw integers, not converted
                // to bools.
                defDeck.is_complete_deck = (int)json["is_complete_deck"];

                defDeck.is_available_deck = (int)json["is_available_deck"];

                Data.Load.data.default_deck_list.Add(defDeck);
            }

            //********************************************************************
            //
            //アークランク情報取得 / ユーザーランク情報(user_rank)
            //
            //********************************************************************
            if (ResponseData["data"]["user_rank"] != null)
            {
                // When user_rank is null, this whole block is skipped and the new UserRank keeps
                // its constructor defaults. The two match totals come from top-level data keys,
                // not from inside user_rank.
                Data.Load.data.user_rank.rank = ResponseData["data"]["user_rank"]["rank"].ToInt();
                Data.Load.data.user_rank.rank_name = ResponseData["data"]["user_rank"]["rank_name"].ToString();
                Data.Load.data.user_rank.rank_match_total_count = ResponseData["data"]["user_rank_match_total_count"].ToInt();
                Data.Load.data.user_rank.rank_match_total_win_count = ResponseData["data"]["user_rank_match_total_win"].ToInt();
                Data.Load.data.user_rank.battle_point = ResponseData["data"]["user_rank"]["battle_point"].ToInt();
                Data.Load.data.user_rank.master_point = ResponseData["data"]["user_rank"]["master_point"].ToInt();
                Data.Load.data.user_rank.until_next_rank_point = ResponseData["data"]["user_rank"]["until_next_rank_point"].ToInt();
                Data.Load.data.user_rank.next_rank_necessary_point = ResponseData["data"]["user_rank"]["next_rank_necessary_point"].ToInt();
                Data.Load.data.user_rank.successive_win_number = ResponseData["data"]["user_rank"]["successive_win_number"].ToInt();
                Data.Load.data.user_rank.is_promotion = ResponseData["data"]["user_rank"]["is_promotion"].ToInt();
                // Any nonzero value counts as true for both master flags.
                Data.Load.data.user_rank.is_master_rank = ResponseData["data"]["user_rank"]["is_master_rank"].ToInt() == 0 ? false : true;
                Data.Load.data.user_rank.is_grand_master_rank = ResponseData["data"]["user_rank"]["is_grand_master_rank"].ToInt() == 0 ? false : true;

                if (Data.Load.data.user_rank.is_master_rank == true)
                {
                    // For master-rank users, availability starts false and becomes true if either
                    // grand master point key is present. For example, a reply with only
                    // current_grand_master_point still sets it true while targetMasterPoint is not
                    // written. Non-master users skip this block, so the flag is not written here.
                    Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = false;

                    if (ResponseData["data"]["user_rank"].Keys.Contains("target_grand_master_point"))
                    {
                        Data.Load.data.user_rank.grandMasterData.targetMasterPoint = ResponseData["data"]["user_rank"]["target_grand_master_point"].ToInt();
                        Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = true;
                    }

                    if (ResponseData["data"]["user_rank"].Keys.Contains("current_grand_master_point"))
                    {
                        Data.Load.data.user_rank.grandMasterData.currentMasterPoint = ResponseData["data"]["user_rank"]["current_grand_master_point"].ToInt();
                        Data.Load.data.user_rank.grandMasterData.IsGrandMasterAvailability = true;
                    }
                }
            }


            //********************************************************************
            //
            // ユーザプロモーションマッチ情報取得 (user_promotion_match)
            //
            //********************************************************************
            if (ResponseData["data"]["user_promotion_match"] != null)
            {
                // Skipped when user_promotion_match is null, which leaves the new
                // UserPromotionMatch at its defaults.
                Data.Load.data.user_promotion_match.match_count = ResponseData["data"]["user_promotion_match"]["match_count"].ToInt();
                Data.Load.data.user_promotion_match.battle_result = ResponseData["data"]["user_promotion_match"]["battle_result"].ToInt();
                Data.Load.data.user_promotion_match.win = ResponseData["data"]["user_promotion_match"]["win"].ToInt();
                Data.Load.data.user_promotion_match.lose = ResponseData["data"]["user_promotion_match"]["lose"].ToInt();
                // Unlike user_rank.is_promotion, which is kept as an int, this flag is read with
                // ToBoolean.
                Data.Load.data.user_promotion_match.is_promotion = ResponseData["data"]["user_promotion_match"]["is_promotion"].ToBoolean();
            }

            //********************************************************************
            //
            // ランク情報取得 (rank_info)
            //
            //********************************************************************
            LitJson.JsonData rank_info = ResponseData["data"]["rank_info"];
            for (int index = 0; index < rank_info.Count; index++)
            {
                LitJson.JsonData json = rank_info[index];
                RankInfo rankInfo = new RankInfo();
                // Each RankInfo copies one rank's point, match, win and reset-lose thresholds; the
                // list keeps reply order.
                rankInfo.RankId = json["rank_id"].ToInt();
                rankInfo.rank_name = json["rank_name"].ToString();
                rankInfo.necessary_point = json["necessary_point"].ToInt();
                rankInfo.accumulate_point = json["accumulate_point"].ToInt();
                rankInfo.match_count = json["match_count"].ToInt();
                rankInfo.necessary_win = json["necessary_win"].ToInt();
                rankInfo.reset_lose = json["reset_lose"].ToInt();
                Data.Load.data.rank_info_list.Add(rankInfo);
            }


            //********************************************************************
            //
            // アークチャレンジ情報取得 (class_exp)
            //
            //********************************************************************
            LitJson.JsonData EXP_list = ResponseData["data"]["class_exp"];
            for (int i = 0; i < EXP_list.Count; ++i)
            {
                LitJson.JsonData json = EXP_list[i];
                ClassCharaExp exp = new ClassCharaExp();
                // One ClassCharaExp per class_exp entry, in reply order, holding the level's
                // necessary and accumulated experience.
                exp.level = json["level"].ToInt();
                exp.necessary_exp = json["necessary_exp"].ToInt();
                exp.accumulate_exp = json["accumulate_exp"].ToInt();
                Data.Load.data.class_chara_exp_list.Add(exp);
            }

            //--------------------------------------
            // ゲーム用リソース読込除外カードリスト
            //--------------------------------------
            LitJson.JsonData expCards = ResponseData["data"]["loading_exclusion_card_list"];
            for (int i = 0; i < expCards.Count; ++i)
            {
                // Each element is turned into text and parsed with Convert.ToInt32, so both
                // numeric and numeric-string JSON values are accepted. Text that is not an integer
                // throws FormatException.
                Data.Load.data.loading_exclusion_card_list.Add(System.Convert.ToInt32(expCards[i].ToString()));
            }


            //--------------------------------------
            // バトル復帰ステータス
            //--------------------------------------
            Data.Load.data.battle_recovery_status = ResponseData["data"]["battle_recovery_status"].ToInt();

            //--------------------------------------
            // ログインボーナス情報
            //--------------------------------------
            if (ResponseData["data"].Keys.Contains("daily_login_bonus"))
            {
                // Without daily_login_bonus, the three bonus fields keep the values a new
                // LoadDetail gives them.
                ParseLoginBonusInfo(ResponseData["data"]["daily_login_bonus"]);
            }


            // サーバー時間から比較サーバー時間を取得
            Wizard.Data.User.ConnectTime = ConvertTime.UnixTimeToDateTime(ResponseData["data_headers"]["servertime"].ToInt());
            // Server time and the local realtimeSinceStartup are captured together. Real time
            // elapsed since this reply can later be measured against the server time.
            Wizard.Data.User.ConnectSinceStartUp = Time.realtimeSinceStartup;


            return state;
        }

        /// <summary>
        /// ログインボーナス情報をパースします
        /// </summary>
        /// <param name="info"></param>
        private void ParseLoginBonusInfo(LitJson.JsonData info)
        {
            // A null info object leaves all three bonus fields unchanged.
            if (info == null)
            {
                return;
            }

            // [通常ログインボーナス]
			string specifier = "normal";
            // A section is parsed only when its key exists, its value is not null and it has at
            // least one element, so an empty section is treated like a missing one.
            if (info.Keys.Contains(specifier) && info[specifier] != null && info[specifier].Count > 0)
            {
                Data.Load.data._normalLoginBonusData = new UI.LoginBonus.NormalData(info[specifier]);
            }

            // [累計ログインボーナス]
			specifier = "total";
			// The same three checks guard the total and campaign sections. Each fills its own
			// field, so one section's absence does not affect the others.
			if (info.Keys.Contains(specifier) && info[specifier] != null && info[specifier].Count > 0)
            {
                Data.Load.data._continuousLoginBonusData = new UI.LoginBonus.ContinuousData(info[specifier]);
            }

            // [スペシャルログインボーナス]
			specifier = "campaign";
			if (info.Keys.Contains(specifier) && info[specifier] != null && info[specifier].Count > 0)
            {
                Data.Load.data._specialLoginBonusData = new UI.LoginBonus.SpecialData(info[specifier]);
            }
        }


		/// <summary>
		///  リクエストデータ
		/// </summary>
		public class LoadTaskParam : BaseParam
		{
            public LoadTaskParam() : base()
            { }
		}
	}

}
