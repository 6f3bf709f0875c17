using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Writes a battle's record to a file as it goes, so the battle can be resumed after the
	/// application ended: its setup and each operation ("operations"). Cards are named by side
	/// and index ("p12", "e3").
	/// </summary>
	public abstract class OperationRecorderBase
	{
		protected readonly string _filePath;
		protected List<JsonData> _operationJsonDataList = new List<JsonData>();

		protected OperationRecorderBase(string filePath)
		{
			_filePath = filePath;
			Directory.CreateDirectory(RecordDirectoryPath);
		}

		/// <summary>The folder of the battle records.</summary>
		public static string RecordDirectoryPath
		{
			get { return Application.persistentDataPath + "/BattleRecord/"; }
		}

		public abstract void RecordBattleType(DataMgr.BattleType battleType);
		public abstract void RecordRandomSeed(int randomSeed);
		public abstract void RecordBackGroundId(int backGroundId);
		public abstract void RecordClass(string playerName, int clanType);
		public abstract void RecordSleeve(string playerName, int sleeveId);
		public abstract void RecordEmote(string playerName, string emoteId);
		public abstract void RecordChara(string playerName, int charaId);
		public abstract void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds);
		public abstract void RecordEnemyAILevel(int level);
		public abstract void RecordEnemyAIMaxLife(int life);
		public abstract void RecordEnemyAIDeckLevel(int level);
		public abstract void RecordStartTurnIsPlayer(bool startTurnIsPlayer);
		public abstract void RecordPracticeDifficultyDegreeId(int degreeId);
		public abstract void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
		public abstract void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
		public abstract void RecordPlay(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards);
		public abstract VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard);
		public abstract void RecordEvolve(BattleCardBase card, IEnumerable<BattleCardBase> selectedCards);
		public abstract void RecordTurnEnd();
		public abstract void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards);

		/// <summary>Writes the whole record as it stands.</summary>
		protected abstract void WriteJsonData();

		protected void WriteJsonDataToFile(JsonData data)
		{
			File.WriteAllText(_filePath, data.ToJson());
		}

		/// <summary>A card's name in the record: "p" or "e" and its index.</summary>
		public static string CardToIndexName(BattleCardBase card)
		{
			return (card.IsPlayer ? "p" : "e") + card.Index;
		}

		/// <summary>Adds the picked cards of an operation ("skill_target"), when there are any.</summary>
		protected void WriteSkillTargetInfoToJson(IEnumerable<BattleCardBase> selectedCards, JsonData operationLog)
		{
			if (selectedCards == null)
			{
				return;
			}
			JsonData targets = new JsonData();
			targets.SetJsonType(JsonType.Array);
			foreach (BattleCardBase card in selectedCards)
			{
				targets.Add(CardToIndexName(card));
			}
			if (targets.Count > 0)
			{
				operationLog["skill_target"] = targets;
			}
		}
	}
}
