/*
 * Carries the ranking period bounds as unparsed strings, a self flag and id, and a list of
 * RankingList entries.
 */
using System.Collections.Generic;

public class RankingInfoDetail
{
    public bool is_has_self;

    public int self_id;

    public string ranking_start_time;

    public string ranking_end_time;

    public List<RankingList> ranking_list;
}
