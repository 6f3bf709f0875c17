/*
 * Per-quest record with finish flag, play count, win and loss tallies and timestamps.
 */
using System;

public class UserQuest : HeaderData
{
	public int quest_id;
	public int chapter_id;
	public int is_finish;
	public int play_count;
	public int win;
	public int lose;
	public String create_time;
	public String update_time;
	public String delete_time;
	public String affected_rows;
}
