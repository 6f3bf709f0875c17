/*
 * Parses one card row, given as a string array, into read-only fields using a cursor that walks
 * the columns. Next, NextInt and NextFloat each consume one column and advance _index, so the
 * order of assignments in the constructor is the column order; moving or adding one line shifts
 * every later field. SplitList turns a list column into its entries.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// One row of the card master (card/card_master). Columns are read in the fixed order below;
	/// list columns hold their entries separated by '|' ("" is an empty list). Names, texts and
	/// voices are not in the row: CardMaster takes them from the text masters by card id.
	/// </summary>
	public class Card
	{
		public readonly int card_id;
		public readonly int foil_card_id;
		public readonly int normal_card_id;
		public readonly int base_card_id;
		public readonly int card_set_id;
		public readonly int char_type;
		public readonly int clan;
		public readonly int tribe;
		public readonly int cost;
		public readonly int atk;
		public readonly int life;
		public readonly int evo_atk;
		public readonly int evo_life;
		public readonly int rarity;
		public readonly int get_red_ether;
		public readonly int use_red_ether;
		public readonly bool is_foil;
		public readonly bool is_prize_card;
		public readonly string skill;
		public readonly string skill_timing;
		public readonly string skill_condition;
		public readonly string skill_target;
		public readonly string skill_option;
		public readonly string skill_preprocess;
		public readonly string summon_token_id;
		public readonly string atk_effect_path;
		public readonly int atk_effect_engine_type;
		public readonly int atk_move_type;
		public readonly string atk_se;
		public readonly float atk_time;
		public readonly string summon_effect_path;
		public readonly string summon_se_path;
		public readonly string destroy_effect_path;
		public readonly string skill_effect_path;
		public readonly string skill_se;
		public readonly string evo_se_path;
		public readonly string evo_skill_effect_path;
		public readonly string evo_skill_se;
		public readonly string play_voice;
		public readonly string evo_voice;
		public readonly string atk_voice;
		public readonly string destroy_voice;
		public readonly string skill_voice;

		/// <summary>
		/// The column cursor: it starts at 0 for each Card and only Next advances it.
		/// </summary>
		private int _index;

		public Card(string[] rec)
		{
			card_id = NextInt(rec);
			foil_card_id = NextInt(rec);
			normal_card_id = NextInt(rec);
			base_card_id = NextInt(rec);
			card_set_id = NextInt(rec);
			char_type = NextInt(rec);
			clan = NextInt(rec);
			tribe = NextInt(rec);
			cost = NextInt(rec);
			atk = NextInt(rec);
			life = NextInt(rec);
			evo_atk = NextInt(rec);
			evo_life = NextInt(rec);
			rarity = NextInt(rec);
			get_red_ether = NextInt(rec);
			use_red_ether = NextInt(rec);
			// Any nonzero value reads as true: "2" gives true, and "" gives 0 and so false.
			is_foil = NextInt(rec) != 0;
			is_prize_card = NextInt(rec) != 0;
			skill = Next(rec);
			skill_timing = Next(rec);
			skill_condition = Next(rec);
			skill_target = Next(rec);
			skill_option = Next(rec);
			skill_preprocess = Next(rec);
			summon_token_id = Next(rec);
			atk_effect_path = Next(rec);
			atk_effect_engine_type = NextInt(rec);
			atk_move_type = NextInt(rec);
			atk_se = Next(rec);
			// Parsed with the invariant culture, so "0.5" means one half whatever the device
			// locale.
			atk_time = NextFloat(rec);
			summon_effect_path = Next(rec);
			summon_se_path = Next(rec);
			destroy_effect_path = Next(rec);
			skill_effect_path = Next(rec);
			skill_se = Next(rec);
			evo_se_path = Next(rec);
			evo_skill_effect_path = Next(rec);
			evo_skill_se = Next(rec);
			play_voice = Next(rec);
			evo_voice = Next(rec);
			atk_voice = Next(rec);
			destroy_voice = Next(rec);
			skill_voice = Next(rec);
		}

		/// <summary>
		/// Missing trailing columns read as empty.
		/// </summary>
		private string Next(string[] rec)
		{
			// Past the end of the row Next returns "" but still advances, so a short row fills
			// every later field with "" or 0. Values are trimmed, so " 12 " reads as 12.
			string value = (_index < rec.Length) ? rec[_index] : string.Empty;
			_index++;
			return (value ?? string.Empty).Trim();
		}

		private int NextInt(string[] rec)
		{
			string value = Next(rec);
			// An empty column reads as 0; text that is not a number makes int.Parse throw, and the
			// whole row then fails.
			return value.Length == 0 ? 0 : int.Parse(value);
		}

		private float NextFloat(string[] rec)
		{
			string value = Next(rec);
			return value.Length == 0 ? 0f : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Splits a list column at '|'; an empty column gives an empty array.
		/// </summary>
		public static string[] SplitList(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return new string[0];
			}
			// Entries are not trimmed, and "a||b" gives three entries with an empty middle one.
			return value.Split('|');
		}
	}
}
