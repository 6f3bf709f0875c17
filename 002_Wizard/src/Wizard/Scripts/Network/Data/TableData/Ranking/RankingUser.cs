/*
 * Builds one ranking entry from a parsed JSON object by reading each snake_case key into the
 * matching field; country_code is the only key treated as optional.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
    /// <summary>One player on a ranking: place, score and the profile parts shown beside them.</summary>
    public class RankingUser
    {
        public long viewerId;

        public string name = string.Empty;

        public int rankingRank;

        public int score;

        public int rank;

        public int emblemId;

        public int degreeId;

        public string countryCode = string.Empty;

        public RankingUser(JsonData data)
        {
            viewerId = data["viewer_id"].ToLong();
            name = data["name"].ToString();
            rankingRank = data["ranking_rank"].ToInt();
            score = data["score"].ToInt();
            rank = data["rank"].ToInt();
            emblemId = data["emblem_id"].ToInt();
            degreeId = data["degree_id"].ToInt();
            // The answer may lack country_code or carry null there, and either case leaves the
            // empty string instead of calling ToString on it.
            countryCode = (data.Keys.Contains("country_code") && data["country_code"] != null) ? data["country_code"].ToString() : string.Empty;
        }
    }
}
