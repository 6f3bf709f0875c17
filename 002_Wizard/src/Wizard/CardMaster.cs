using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// Card parameters by card id, built from the loaded card master (Data.Master.CardList) and the
	/// card text masters. Rebuilt when the master is reloaded.
	/// </summary>
	public class CardMaster
	{
		/// <summary>Line break marker in the skill texts; shown as a new line.</summary>
		private const string TEXT_LINE_BREAK = "<br>";
		private const string EVO_TEXT_SUFFIX = "_evo";

		private static CardMaster _instance;

		private readonly List<Card> _source;
		private readonly Dictionary<int, CardParameter> _parameters = new Dictionary<int, CardParameter>();

		/// <summary>
		/// A card's master values with its texts looked up.
		/// </summary>
		public class CardParameter
		{
			public int CardId { get; private set; }
			public int BaseCardId { get; private set; }
			public int NormalCardId { get; private set; }
			public int FoilCardId { get; private set; }
			public bool IsFoil { get; private set; }
			public bool IsPrizeCard { get; private set; }
			/// <summary>The card set (the card set text master's id).</summary>
			public string CardSetId { get; private set; }
			public string CardName { get; private set; }
			public CardBasePrm.CharaType CharType { get; private set; }
			public CardBasePrm.ClanType Clan { get; private set; }
			public CardBasePrm.TribeType Tribe { get; private set; }
			public string TribeName { get; private set; }
			public int Cost { get; private set; }
			public int Atk { get; private set; }
			public int Life { get; private set; }
			public int EvoAtk { get; private set; }
			public int EvoLife { get; private set; }
			public int Rarity { get; private set; }
			public int GetRedEther { get; private set; }
			public int UseRedEther { get; private set; }

			/// <summary>Skill text of the card (NGUI markup kept).</summary>
			public string SkillDisc { get; private set; }
			/// <summary>Skill text after evolving.</summary>
			public string EvoSkillDisc { get; private set; }
			/// <summary>SkillDisc with the master's line markers turned into new lines.</summary>
			public string ConvertedSkillDisc { get; private set; }
			public string ConvertedEvoSkillDisc { get; private set; }
			/// <summary>Flavour text.</summary>
			public string Description { get; private set; }
			public string EvoDescription { get; private set; }
			/// <summary>The voice line shown in the card detail.</summary>
			public string CardVoice { get; private set; }

			/// <summary>Skill columns as the master holds them; the battle's skill builder parses them.</summary>
			public string Skill { get; private set; }
			public string SkillTiming { get; private set; }
			public string SkillCondition { get; private set; }
			public string SkillTarget { get; private set; }
			public string SkillOption { get; private set; }
			public string SkillPreprocess { get; private set; }
			/// <summary>Card ids of the tokens this card can summon.</summary>
			public int[] SummonTokenId { get; private set; }

			public string AtkEffectPath { get; private set; }
			public EffectMgr.EngineType AtkEffectEnginType { get; private set; }
			public EffectMgr.MoveType AtkMoveType { get; private set; }
			public string AtkSe { get; private set; }
			public float AtkTime { get; private set; }
			public string SummonEffectPath { get; private set; }
			public string SummonSePath { get; private set; }
			public string DestroyEffectPath { get; private set; }
			/// <summary>Skill effects; SkillSe has one entry per path.</summary>
			public string[] SkillEffectPath { get; private set; }
			public string[] SkillSe { get; private set; }
			public string[] EvolSePath { get; private set; }
			/// <summary>Evolve skill effects; EvoSkillSe has one entry per path.</summary>
			public string[] EvoSkillEffectPath { get; private set; }
			public string[] EvoSkillSe { get; private set; }

			/// <summary>Voice strings ("voice_id[,voice_id...]", normal and evolved parts split at "//").</summary>
			public string PlayVoice { get; private set; }
			public string EvoVoice { get; private set; }
			public string AtkVoice { get; private set; }
			public string DestroyVoice { get; private set; }
			public string SkillVoice { get; private set; }

			public CardParameter(Card card, Master master)
			{
				CardId = card.card_id;
				BaseCardId = card.base_card_id != 0 ? card.base_card_id : card.card_id;
				NormalCardId = card.normal_card_id != 0 ? card.normal_card_id : card.card_id;
				FoilCardId = card.foil_card_id;
				IsFoil = card.is_foil;
				IsPrizeCard = card.is_prize_card;
				CardSetId = card.card_set_id.ToString();
				CharType = (CardBasePrm.CharaType)card.char_type;
				Clan = (CardBasePrm.ClanType)card.clan;
				Tribe = (CardBasePrm.TribeType)card.tribe;
				Cost = card.cost;
				Atk = card.atk;
				Life = card.life;
				EvoAtk = card.evo_atk;
				EvoLife = card.evo_life;
				Rarity = card.rarity;
				GetRedEther = card.get_red_ether;
				UseRedEther = card.use_red_ether;

				// Foil and other alternate prints share the texts of their base card.
				string textKey = BaseCardId.ToString();
				CardName = Lookup(master.CardNameDic, textKey);
				TribeName = Lookup(master.TribeNameDic, card.tribe.ToString());
				SkillDisc = Lookup(master.SkillDescDic, textKey);
				EvoSkillDisc = Lookup(master.SkillDescDic, textKey + EVO_TEXT_SUFFIX);
				ConvertedSkillDisc = SkillDisc.Replace(TEXT_LINE_BREAK, "\n");
				ConvertedEvoSkillDisc = EvoSkillDisc.Replace(TEXT_LINE_BREAK, "\n");
				Description = Lookup(master.FlavourTextDic, textKey);
				EvoDescription = Lookup(master.FlavourTextDic, textKey + EVO_TEXT_SUFFIX);
				CardVoice = Lookup(master.CardVoiceTextDic, textKey);

				Skill = card.skill;
				SkillTiming = card.skill_timing;
				SkillCondition = card.skill_condition;
				SkillTarget = card.skill_target;
				SkillOption = card.skill_option;
				SkillPreprocess = card.skill_preprocess;
				SummonTokenId = Card.SplitList(card.summon_token_id).Select(int.Parse).ToArray();

				AtkEffectPath = card.atk_effect_path;
				AtkEffectEnginType = (EffectMgr.EngineType)card.atk_effect_engine_type;
				AtkMoveType = (EffectMgr.MoveType)card.atk_move_type;
				AtkSe = card.atk_se;
				AtkTime = card.atk_time;
				SummonEffectPath = card.summon_effect_path;
				SummonSePath = card.summon_se_path;
				DestroyEffectPath = card.destroy_effect_path;
				SkillEffectPath = Card.SplitList(card.skill_effect_path);
				SkillSe = PadTo(Card.SplitList(card.skill_se), SkillEffectPath.Length);
				EvolSePath = Card.SplitList(card.evo_se_path);
				EvoSkillEffectPath = Card.SplitList(card.evo_skill_effect_path);
				EvoSkillSe = PadTo(Card.SplitList(card.evo_skill_se), EvoSkillEffectPath.Length);

				PlayVoice = card.play_voice;
				EvoVoice = card.evo_voice;
				AtkVoice = card.atk_voice;
				DestroyVoice = card.destroy_voice;
				SkillVoice = card.skill_voice;
			}

			/// <summary>
			/// A text missing from its table (or a table not loaded) reads as empty.
			/// </summary>
			private static string Lookup(IDictionary<string, string> dic, string key)
			{
				string value;
				if (dic != null && dic.TryGetValue(key, out value) && value != null)
				{
					return value;
				}
				return string.Empty;
			}

			/// <summary>
			/// The sound list is read by the effect list's index, so it is made at least as long.
			/// </summary>
			private static string[] PadTo(string[] values, int length)
			{
				if (values.Length >= length)
				{
					return values;
				}
				string[] padded = new string[length];
				for (int i = 0; i < length; i++)
				{
					padded[i] = i < values.Length ? values[i] : string.Empty;
				}
				return padded;
			}
		}

		private CardMaster(Master master)
		{
			_source = (master != null) ? master.CardList : null;
			if (_source == null)
			{
				return;
			}
			foreach (Card card in _source)
			{
				// The first row of an id wins.
				if (!_parameters.ContainsKey(card.card_id))
				{
					_parameters.Add(card.card_id, new CardParameter(card, master));
				}
			}
		}

		/// <summary>
		/// The instance for the current master; made again after the card master is reloaded.
		/// </summary>
		public static CardMaster GetInstance()
		{
			Master master = Data.Master;
			List<Card> list = (master != null) ? master.CardList : null;
			if (_instance == null || _instance._source != list)
			{
				_instance = new CardMaster(master);
			}
			return _instance;
		}

		/// <summary>
		/// Null when the id is not in the master.
		/// </summary>
		public CardParameter GetCardParameterFromId(int cardId)
		{
			CardParameter parameter;
			_parameters.TryGetValue(cardId, out parameter);
			return parameter;
		}

		/// <summary>
		/// Every card of the master, in master order.
		/// </summary>
		public IEnumerable<CardParameter> GetAllCardParameters()
		{
			if (_source == null)
			{
				return Enumerable.Empty<CardParameter>();
			}
			return _source.Select(card => _parameters[card.card_id]).Distinct();
		}
	}
}
