/*
 * Copies the fields of the server's finish answer into a match finish detail. Each key is read
 * only when present, so an absent key keeps the detail's earlier value. The two reward lists are
 * always replaced, and they end up empty when their key is missing or null. Only when the detail
 * is a RankMatchFinishDetail does ProcessingRankMatch add the rank fields, taking the player's
 * stored points as the values before the battle.
 */
using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// Fills a match finish detail from the server's finish answer ("data"): the battle result,
/// class experience and level, achieved info, victory rewards, battle point reward messages and,
/// for a rank match, the points, rank, streak and promotion match.
/// </summary>
public class BattleFinishResponsProcessing
{
	public void Processing(JsonData responseData, MatchFinishBase detail)
	{
		// The whole answer is kept on the detail. Everything below reads its "data" object, which
		// must exist.
		detail._responseData = responseData;
		JsonData data = responseData["data"];
		if (data.Keys.Contains("battle_result"))
		{
			// The integer is cast to the enum without any range check.
			detail.battleResult = (BattleMgrBase.BATTLE_RESULT_TYPE)data["battle_result"].ToInt();
		}
		if (data.Keys.Contains("get_class_experience"))
		{
			detail.get_class_chara_experience = data["get_class_experience"].ToInt();
		}
		if (data.Keys.Contains("class_experience"))
		{
			detail.class_chara_experience = data["class_experience"].ToInt();
		}
		if (data.Keys.Contains("class_level"))
		{
			detail.class_chara_level = data["class_level"].ToInt();
		}
		if (data.Keys.Contains("achieved_info") && data["achieved_info"] != null && data["achieved_info"].GetJsonType() == JsonType.Object)
		{
			detail.AchievedInfo.Read(data["achieved_info"]);
		}
		// Built anew on every call, so a reused detail never keeps rewards from an earlier match.
		detail._victoryRewards = new List<ReceivedReward>();
		if (data.Keys.Contains("victory_rewards") && data["victory_rewards"] != null)
		{
			for (int i = 0; i < data["victory_rewards"].Count; i++)
			{
				detail._victoryRewards.Add(new ReceivedReward(data["victory_rewards"][i]));
			}
		}
		// Also replaced on every call, for the same reason as the rewards.
		detail.totalBpRewardMessages = new List<string>();
		if (data.Keys.Contains("total_bp_reward_messages") && data["total_bp_reward_messages"] != null)
		{
			for (int j = 0; j < data["total_bp_reward_messages"].Count; j++)
			{
				detail.totalBpRewardMessages.Add(data["total_bp_reward_messages"][j].ToString());
			}
		}
		RankMatchFinishDetail rankMatchFinishDetail = detail as RankMatchFinishDetail;
		if (rankMatchFinishDetail != null)
		{
			ProcessingRankMatch(data, rankMatchFinishDetail);
		}
	}

	private void ProcessingRankMatch(JsonData data, RankMatchFinishDetail detail)
	{
		// The before values come from PlayerStaticData, so this must run before those stored
		// values are overwritten with the new ones.
		detail.before_battle_point = PlayerStaticData.UserBattlePoint;
		detail.before_master_point = PlayerStaticData.UserMasterPoint;
		// A missing key falls back to the stored value, so before and after match and the change
		// is zero. For example, a stored 1000 and a battle_point of 1200 give a gain of 200.
		detail.after_battle_point = data.Keys.Contains("battle_point") ? data["battle_point"].ToInt() : PlayerStaticData.UserBattlePoint;
		detail.after_master_point = data.Keys.Contains("master_point") ? data["master_point"].ToInt() : PlayerStaticData.UserMasterPoint;
		detail.user_rank = data.Keys.Contains("user_rank") ? data["user_rank"].ToInt() : PlayerStaticData.UserRank;
		if (data.Keys.Contains("successive_win_number"))
		{
			detail.successive_win_number = data["successive_win_number"].ToInt();
		}
		if (data.Keys.Contains("successive_win_bonus"))
		{
			detail.successive_win_bonus = data["successive_win_bonus"].ToInt();
		}
		if (data.Keys.Contains("user_rank_total_match_count"))
		{
			detail.user_rank_total_match_count = data["user_rank_total_match_count"].ToInt();
		}
		if (data.Keys.Contains("user_rank_total_win_count"))
		{
			detail.user_rank_total_win_count = data["user_rank_total_win_count"].ToInt();
		}
		if (data.Keys.Contains("user_promotion_match") && data["user_promotion_match"] != null)
		{
			JsonData jsonData = data["user_promotion_match"];
			// The five fields are read without key checks, so a promotion object must carry all of
			// them.
			detail.user_promotion_match.match_count = jsonData["match_count"].ToInt();
			detail.user_promotion_match.battle_result = jsonData["battle_result"].ToInt();
			detail.user_promotion_match.win = jsonData["win"].ToInt();
			detail.user_promotion_match.lose = jsonData["lose"].ToInt();
			detail.user_promotion_match.is_promotion = jsonData["is_promotion"].ToBoolean();
		}
	}
}
