/*
 * Keeps a JSON record of a battle against the AI and rewrites the whole file after every change.
 * Setup values go into _setup, either as top-level keys or inside per-side objects that Side
 * creates on demand. Operations are appended to the base class's _operationJsonDataList.
 * WriteJsonData puts both under "setup" and "operations" and hands the result to
 * WriteJsonDataToFile, so the file always reflects the latest call.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The record of a battle against the enemy AI: "setup" (kind, seed, stage, who goes first,
	/// classes, leaders, sleeves, decks under "player"/"enemy", the AI's levels, the player's
	/// mulligan) and "operations" of both sides.
	/// </summary>
	public class SingleBattleOperationRecorder : OperationRecorderBase
	{
		/// <summary>
		/// The one setup object every Record call writes into; each snapshot refers to it, so the
		/// next write carries every change made to it so far.
		/// </summary>
		private readonly JsonData _setup = new JsonData();

		public SingleBattleOperationRecorder(string filePath) : base(filePath)
		{
			// Typed as an object up front so it is a JSON object even before any key is set.
			_setup.SetJsonType(JsonType.Object);
			// Writes at once, so the file exists with an empty setup and no operations before the
			// first record call.
			WriteJsonData();
		}

		/// <summary>
		/// Returns the object under the given side name, creating an empty one the first time;
		/// later calls for the same name share and extend that object.
		/// </summary>
		private JsonData Side(string playerName)
		{
			if (!_setup.ContainsKey(playerName))
			{
				JsonData side = new JsonData();
				side.SetJsonType(JsonType.Object);
				_setup[playerName] = side;
			}
			return _setup[playerName];
		}

		/// <summary>
		/// A second call with the same key overwrites the earlier value; every call rewrites the
		/// file.
		/// </summary>
		private void SetSetup(string key, JsonData value)
		{
			_setup[key] = value;
			WriteJsonData();
		}

		public override void RecordBattleType(DataMgr.BattleType battleType) { SetSetup("battle_type", (int)battleType); }
		public override void RecordRandomSeed(int randomSeed) { SetSetup("random_seed", randomSeed); }
		public override void RecordBackGroundId(int backGroundId) { SetSetup("background_id", backGroundId); }
		public override void RecordEnemyAILevel(int level) { SetSetup("enemy_ai_level", level); }
		public override void RecordEnemyAIMaxLife(int life) { SetSetup("enemy_ai_max_life", life); }
		public override void RecordEnemyAIDeckLevel(int level) { SetSetup("enemy_ai_deck_level", level); }
		/// <summary>
		/// Stored as 1 or 0 rather than as a JSON boolean.
		/// </summary>
		public override void RecordStartTurnIsPlayer(bool startTurnIsPlayer) { SetSetup("start_turn_is_player", startTurnIsPlayer ? 1 : 0); }
		public override void RecordPracticeDifficultyDegreeId(int degreeId) { SetSetup("practice_degree_id", degreeId); }

		/// <summary>
		/// Class, sleeve, emote and chara all go into the side object; calling again for the same
		/// side replaces the value.
		/// </summary>
		public override void RecordClass(string playerName, int clanType)
		{
			Side(playerName)["class"] = clanType;
			WriteJsonData();
		}

		public override void RecordSleeve(string playerName, int sleeveId)
		{
			Side(playerName)["sleeve"] = sleeveId;
			WriteJsonData();
		}

		public override void RecordEmote(string playerName, string emoteId)
		{
			Side(playerName)["emote"] = emoteId;
			WriteJsonData();
		}

		public override void RecordChara(string playerName, int charaId)
		{
			Side(playerName)["chara"] = charaId;
			WriteJsonData();
		}

		/// <summary>The deck in its first order, each card as {"card_id"}.</summary>
		public override void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds)
		{
			// Built fresh on each call, so a second call for the same side replaces the deck
			// rather than appending. Example: cards 100, 100, 200 give
			// [{"card_id":100},{"card_id":100},{"card_id":200}].
			JsonData deck = new JsonData();
			deck.SetJsonType(JsonType.Array);
			foreach (int cardId in cardIds)
			{
				JsonData card = new JsonData();
				card["card_id"] = cardId;
				deck.Add(card);
			}
			Side(playerName)["deck"] = deck;
			WriteJsonData();
		}

		public override void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
			JsonData indexes = new JsonData();
			indexes.SetJsonType(JsonType.Array);
			foreach (BattleCardBase card in replaceCards)
			{
				// Only the Index of each card sent back is kept; cards with Index 2 and 5 give
				// [2,5].
				indexes.Add(card.Index);
			}
			SetSetup("player_mulligan", indexes);
		}

		public override void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
		}

		public override void RecordPlay(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
		{
			// Starts from {"operation":"play","index":...}; WriteSkillTargetInfoToJson then adds
			// the selected cards to the same log before it is stored.
			JsonData log = Operation("play", card);
			WriteSkillTargetInfoToJson(selectedCards, log);
			Add(log);
		}

		public override VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			JsonData log = Operation("attack", attackCard);
			// The target is named the same way as the attacker, through CardToIndexName.
			log["target"] = CardToIndexName(targetCard);
			Add(log);
			// Recording has nothing to show, so the shared empty step is returned.
			return NullVfx.GetInstance();
		}

		public override void RecordEvolve(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
		{
			JsonData log = Operation("evolve", card);
			WriteSkillTargetInfoToJson(selectedCards, log);
			Add(log);
		}

		public override void RecordTurnEnd()
		{
			// A turn end names no card, so it is built here rather than through Operation.
			JsonData log = new JsonData();
			log["operation"] = "turn_end";
			Add(log);
		}

		public override void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
		{
		}

		/// <summary>
		/// The common shape of a card operation: its name plus the acting card under "index".
		/// </summary>
		private static JsonData Operation(string name, BattleCardBase card)
		{
			JsonData log = new JsonData();
			log["operation"] = name;
			log["index"] = CardToIndexName(card);
			return log;
		}

		/// <summary>
		/// Each operation triggers a full re-serialization of the setup and every operation
		/// recorded so far.
		/// </summary>
		private void Add(JsonData log)
		{
			_operationJsonDataList.Add(log);
			WriteJsonData();
		}

		protected override void WriteJsonData()
		{
			// A new container is built per write; operations are copied into a fresh array in the
			// order they were added.
			JsonData data = new JsonData();
			data["setup"] = _setup;
			JsonData operations = new JsonData();
			operations.SetJsonType(JsonType.Array);
			foreach (JsonData log in _operationJsonDataList)
			{
				operations.Add(log);
			}
			data["operations"] = operations;
			WriteJsonDataToFile(data);
		}
	}
}
