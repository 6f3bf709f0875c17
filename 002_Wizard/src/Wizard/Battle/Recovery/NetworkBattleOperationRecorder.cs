/*
 * Records the local player's battle operations as JSON entries and rewrites the whole recovery
 * file after each one it records. On construction it either reloads the "operations" array from an
 * existing file into the inherited list or writes the file straight away. Mulligan, play, attack,
 * evolve and turn end each add an entry holding an operation name and a sequence number, and every
 * other record call does nothing. Plays, attacks and evolves by a non-player card are not
 * recorded.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.IO;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery {
	public class NetworkBattleOperationRecorder : OperationRecorderBase {

		public NetworkBattleOperationRecorder(string filePath) : base(filePath) {
			// When the file exists, its entries are loaded first, so later records are appended
			// after them and a resumed battle keeps its earlier operations.
			if (File.Exists(filePath)) {
				JsonData recoveryLogData = RecoveryOperationInfo.ReadRecoveryFile(filePath);
				SetOperationDataList(recoveryLogData);
			} else {
				WriteJsonData();
			}
		}

		public override void RecordBattleType(DataMgr.BattleType battleType) {
		}

		public override void RecordRandomSeed(int randomSeed) {
		}

		public override void RecordBackGroundId(int backGroundId) {
		}

		public override void RecordClass(string playerName, int clanType) {
		}

		public override void RecordSleeve(string playerName, int sleeveId) {
		}

		public override void RecordEmote(string playerName, string emoteId) {
		}

		public override void RecordChara(string playerName, int charaId) {
		}

		public override void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds) {
		}

		public override void RecordEnemyAILevel(int level) {
		}

		public override void RecordEnemyAIMaxLife(int life) {
		}

		public override void RecordEnemyAIDeckLevel(int level) {
		}

		public override void RecordStartTurnIsPlayer(bool startTurnIsPlayer) {
		}

		public override void RecordPracticeDifficultyDegreeId(int degreeId) {
		}

		public override void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards) {
			// Only the names of the replaced cards are logged, under "abandoned_cards".
			JsonData mulliganLog = new JsonData();
			JsonData abandonedCards = new JsonData();
			abandonedCards.SetJsonType(JsonType.Array);
			foreach (BattleCardBase replaceCard in replaceCards) {
				abandonedCards.Add(replaceCard.GetName());
			}

			mulliganLog["operation"] = "mulligan";
			mulliganLog["seq"] = GetCurrentSequenceNumber();
			mulliganLog["abandoned_cards"] = abandonedCards;
			_operationJsonDataList.Add(mulliganLog);

			WriteJsonData();
		}

		public override void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards) {
		}

		public override void RecordPlay(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards) {
			// Enemy plays are skipped, so the file holds only the local player's own actions.
			if (!card.IsPlayer) {
				return;
			}

			JsonData playLog = new JsonData();
			playLog["operation"] = "play";
			playLog["seq"] = GetCurrentSequenceNumber();
			playLog["index"] = CardToIndexName(card);
			WriteSkillTargetInfoToJson(selectedCards, playLog);
			_operationJsonDataList.Add(playLog);

			WriteJsonData();
		}

		public override VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard) {
			if (!attackCard.IsPlayer) {
				// The null effect is returned on both paths, so callers never get a visual effect
				// from this recorder, whether or not the attack was logged.
				return NullVfx.GetInstance();
			}

			JsonData attackLog = new JsonData();
			attackLog["operation"] = "attack";
			attackLog["seq"] = GetCurrentSequenceNumber();
			attackLog["index"] = CardToIndexName(attackCard);
			attackLog["target"] = CardToIndexName(targetCard);
			_operationJsonDataList.Add(attackLog);

			WriteJsonData();

			return NullVfx.GetInstance();
		}

		public override void RecordEvolve(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards) {
			if (!card.IsPlayer) {
				return;
			}

			JsonData evolveLog = new JsonData();
			evolveLog["operation"] = "evolve";
			evolveLog["seq"] = GetCurrentSequenceNumber();
			evolveLog["index"] = CardToIndexName(card);
			WriteSkillTargetInfoToJson(selectedCards, evolveLog);
			_operationJsonDataList.Add(evolveLog);

			WriteJsonData();
		}

		public override void RecordTurnEnd() {
			JsonData turnEndLog = new JsonData();
			turnEndLog["operation"] = "turn_end";
			turnEndLog["seq"] = GetCurrentSequenceNumber();
			_operationJsonDataList.Add(turnEndLog);

			WriteJsonData();
		}

		public override void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards) {
		}

		protected override void WriteJsonData() {
			// The full document is rebuilt from the list on every call, so the file is always a
			// complete snapshot, and each write grows with the number of operations logged.
			JsonData writeData = new JsonData();
			writeData["operations"] = new JsonData();
			writeData["operations"].SetJsonType(JsonType.Array);
			foreach (JsonData operationLog in _operationJsonDataList) {
				writeData["operations"].Add(operationLog);
			}

			WriteJsonDataToFile(writeData);
		}

		private void SetOperationDataList(JsonData recoveryLogData) {
			// Expects the "operations" array that WriteJsonData produces, and copies its entries
			// in their stored order.
			JsonData operations = recoveryLogData["operations"];
			for (int i = 0; i < operations.Count; i++) {
				_operationJsonDataList.Add(operations[i]);
			}
		}

		private int GetCurrentSequenceNumber() {
			// The stored value is one past the network battle's current number, so a current
			// number of 7 is logged as seq 8. With no network battle running, every entry gets 0.
			if (ToolboxGame.RealTimeNetworkBattle != null) {
				return ToolboxGame.RealTimeNetworkBattle.GetCurrentSequenceNumber() + 1;
			}

			return 0;
		}
	}
}
