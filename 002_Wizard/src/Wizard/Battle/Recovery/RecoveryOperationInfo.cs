/*
 * Turns a saved battle record (JSON) into what is needed to replay it: start settings in
 * SetupInfo, and operations as commands in ActionCommands. A missing key reads as 0, or is left at
 * its default, and unknown operations are dropped. Each command finds its cards only when it runs,
 * by looking up names such as "p12" in the live battle. This means the commands must run in record
 * order, against a battle set up from the same record.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using Wizard.Battle.Operation;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// A battle record read back: its setup (who went first, the seed, the stage, the player's
	/// mulligan) and its operations as commands to replay.
	/// </summary>
	public class RecoveryOperationInfo
	{
		/// <summary>What the record says of the battle's start.</summary>
		public class RecoverySetupInfo
		{
			public DataMgr.BattleType BattleType;
			public int RandomSeed;
			public int BackGroundId;
			public bool DidPlayerGoFirst;
			public bool HasMulligan;
			public List<int> PlayerMulliganReplaceCards = new List<int>();
			public int EnemyAILevel;
			public int EnemyAIDeckLevel;
			public int EnemyAIMaxLife;
			public int PracticeDegreeId;
			public BattleConditionInfo Condition;
		}

		public RecoveryOperationInfo(JsonData recordData)
		{
			SetupInfo = new RecoverySetupInfo();
			var commands = new List<IOperationCommand>();
			ActionCommands = commands;
			// A null record still gives an empty setup and an empty command list, never null.
			if (recordData == null)
			{
				return;
			}
			if (recordData.ContainsKey("setup"))
			{
				JsonData setup = recordData["setup"];
				SetupInfo.BattleType = (DataMgr.BattleType)GetInt(setup, "battle_type");
				SetupInfo.RandomSeed = GetInt(setup, "random_seed");
				SetupInfo.BackGroundId = GetInt(setup, "background_id");
				// Only the value 1 means the player went first; a missing key reads as 0, which
				// means the enemy did.
				SetupInfo.DidPlayerGoFirst = GetInt(setup, "start_turn_is_player") == 1;
				SetupInfo.EnemyAILevel = GetInt(setup, "enemy_ai_level");
				SetupInfo.EnemyAIDeckLevel = GetInt(setup, "enemy_ai_deck_level");
				SetupInfo.EnemyAIMaxLife = GetInt(setup, "enemy_ai_max_life");
				SetupInfo.PracticeDegreeId = GetInt(setup, "practice_degree_id");
				// The battle condition is read only when both the player and enemy entries are
				// present, and stays null otherwise.
				if (setup.ContainsKey("player") && setup.ContainsKey("enemy"))
				{
					SetupInfo.Condition = new BattleConditionInfo(setup, false);
				}
				// The key alone sets HasMulligan, so an empty array still counts as a mulligan
				// with no cards replaced.
				if (setup.ContainsKey("player_mulligan"))
				{
					SetupInfo.HasMulligan = true;
					JsonData mulligan = setup["player_mulligan"];
					for (int i = 0; i < mulligan.Count; i++)
					{
						SetupInfo.PlayerMulliganReplaceCards.Add(mulligan[i].ToInt());
					}
				}
			}
			if (recordData.ContainsKey("operations"))
			{
				JsonData operations = recordData["operations"];
				for (int i = 0; i < operations.Count; i++)
				{
					// The commands are built here but run later, so each card lookup reflects the
					// battle state at that moment.
					IOperationCommand command = CreateCommand(operations[i]);
					if (command != null)
					{
						commands.Add(command);
					}
				}
			}
		}

		public RecoverySetupInfo SetupInfo { get; private set; }

		public IEnumerable<IOperationCommand> ActionCommands { get; private set; }

		/// <summary>The record file's JSON.</summary>
		public static JsonData ReadRecoveryFile(string filePath)
		{
			// The whole file is read and parsed at once; a missing file or bad JSON throws.
			return JsonMapper.ToObject(File.ReadAllText(filePath));
		}

		private static int GetInt(JsonData data, string key)
		{
			return data.ContainsKey(key) ? data[key].ToInt() : 0;
		}

		/// <summary>One recorded operation as a command (cards named "p12" / "e3").</summary>
		private static IOperationCommand CreateCommand(JsonData operation)
		{
			// Missing fields become empty strings, so an operation without "index" fails its card
			// lookup and does nothing.
			string name = operation.ContainsKey("operation") ? operation["operation"].ToString() : string.Empty;
			string index = operation.ContainsKey("index") ? operation["index"].ToString() : string.Empty;
			string target = operation.ContainsKey("target") ? operation["target"].ToString() : string.Empty;
			var skillTargets = new List<string>();
			if (operation.ContainsKey("skill_target"))
			{
				for (int i = 0; i < operation["skill_target"].Count; i++)
				{
					skillTargets.Add(operation["skill_target"][i].ToString());
				}
			}
			switch (name)
			{
				case "turn_end":
					// The side whose turn ends comes from the index prefix: "p..." means the
					// player, anything else means the enemy.
					return new TurnEndOperationCommand(index.StartsWith("p"));
				case "play":
					return new InstantOperationCommand(() =>
					{
						BattleMgrBase mgr = BattleMgrBase.GetIns();
						BattleCardBase card = FindCard(mgr, index);
						if (card != null)
						{
							// The card is set up first and then played, both queued in that order
							// as sequential effects. Skill targets that cannot be found are left
							// out.
							mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.InitSetCard(card, card.IsPlayer, false));
							mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(card, card.IsPlayer, FindCards(mgr, skillTargets)));
						}
					});
				case "attack":
					return new InstantOperationCommand(() =>
					{
						BattleMgrBase mgr = BattleMgrBase.GetIns();
						BattleCardBase card = FindCard(mgr, index);
						BattleCardBase targetCard = FindCard(mgr, target);
						// The attack is queued only when both the attacker and its target are
						// found.
						if (card != null && targetCard != null)
						{
							mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(card, targetCard, card.IsPlayer));
						}
					});
				case "evolve":
					return new InstantOperationCommand(() =>
					{
						BattleMgrBase mgr = BattleMgrBase.GetIns();
						BattleCardBase card = FindCard(mgr, index);
						if (card != null)
						{
							mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(card, card.IsPlayer, FindCards(mgr, skillTargets)));
						}
					});
				default:
					return null;
			}
		}

		/// <summary>A card by its record name: "p" or "e" and its index.</summary>
		public static BattleCardBase FindCard(BattleMgrBase mgr, string indexName)
		{
			if (string.IsNullOrEmpty(indexName))
			{
				return null;
			}
			// Any first letter other than 'p' means the enemy side, and the rest must be an
			// integer: "e3" is enemy card 3, while "e" or "ex" gives null.
			bool isPlayer = indexName[0] == 'p';
			int index;
			if (!int.TryParse(indexName.Substring(1), out index))
			{
				return null;
			}
			BattlePlayerBase side = mgr.GetBattlePlayer(isPlayer);
			// The class card is checked first, then hand, in play and deck, in that order, and the
			// first card whose index matches is returned. Cards in other zones are not found.
			if (side.Class != null && side.Class.Index == index)
			{
				return side.Class;
			}
			foreach (var zone in new[] { side.HandCardList, side.InPlayCards, side.DeckCardList })
			{
				BattleCardBase card = zone.Find(c => c.Index == index);
				if (card != null)
				{
					return card;
				}
			}
			return null;
		}

		/// <summary>
		/// Names that resolve to no card are dropped, so the list can be shorter than the names
		/// given.
		/// </summary>
		private static List<BattleCardBase> FindCards(BattleMgrBase mgr, List<string> indexNames)
		{
			var cards = new List<BattleCardBase>();
			foreach (string name in indexNames)
			{
				BattleCardBase card = FindCard(mgr, name);
				if (card != null)
				{
					cards.Add(card);
				}
			}
			return cards;
		}
	}
}
