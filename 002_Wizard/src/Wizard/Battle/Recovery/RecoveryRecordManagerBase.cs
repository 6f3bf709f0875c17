using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Keeps the record of a battle that can be resumed after the application ended: the battle's
	/// kind (recovery_battle.json) and, through the subclass's recorder, its setup and operations.
	/// </summary>
	public abstract class RecoveryRecordManagerBase : IRecoveryRecordManager
	{
		public const string SINGLE_RECORD_FILE = "recovery_single.json";
		public const string NETWORK_RECORD_FILE = "recovery_network.json";
		private const string BATTLE_RECORD_FILE = "recovery_battle.json";

		protected OperationRecorderBase _recorder;
		private List<BattleCardBase> _lastSkillTargets = new List<BattleCardBase>();

		/// <summary>The recorder of this battle's operations.</summary>
		protected abstract OperationRecorderBase CreateRecorder();

		public virtual void SetupRecording(BattleMgrBase battleMgr, DataMgr.BattleType battleType, int randomSeed, int backGroundId)
		{
			Directory.CreateDirectory(OperationRecorderBase.RecordDirectoryPath);
			JsonData battle = new JsonData();
			battle["battle_type"] = (int)battleType;
			File.WriteAllText(OperationRecorderBase.RecordDirectoryPath + BATTLE_RECORD_FILE, battle.ToJson());

			_recorder = CreateRecorder();
			_recorder.RecordBattleType(battleType);
			_recorder.RecordRandomSeed(randomSeed);
			_recorder.RecordBackGroundId(backGroundId);
			_recorder.RecordStartTurnIsPlayer(!battleMgr.m_FirstFlg);
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			_recorder.RecordEnemyAILevel(dataMgr.m_EnemyAILogicLevel);
			_recorder.RecordEnemyAIDeckLevel(dataMgr.m_EnemyAIDeckLevel);
			_recorder.RecordEnemyAIMaxLife(dataMgr.m_EnemyAIMaxLife);
			_recorder.RecordPracticeDifficultyDegreeId(dataMgr.PracticeDifficultyDegreeId);
			foreach (BattlePlayerBase side in new BattlePlayerBase[] { battleMgr.BattlePlayer, battleMgr.BattleEnemy })
			{
				string name = side.IsPlayer ? "player" : "enemy";
				_recorder.RecordClass(name, side.IsPlayer ? dataMgr.GetPlayerClassId() : dataMgr.GetEnemyClassId());
				_recorder.RecordChara(name, side.IsPlayer ? dataMgr.GetPlayerCharaId() : dataMgr.GetEnemyCharaId());
				_recorder.RecordDeck(name, side.IsPlayer ? 'p' : 'e', side.DeckCardList.OrderBy(c => c.Index).Select(c => c.CardId));
			}

			battleMgr.OperateMgr.OnSetCardExecuted += card =>
			{
				_recorder.RecordPlay(card, _lastSkillTargets);
				_lastSkillTargets = new List<BattleCardBase>();
				return NullVfx.GetInstance();
			};
			battleMgr.OperateMgr.OnAttackExecuted += (attacker, target, isDone) => isDone ? _recorder.RecordAttack(attacker, target) : NullVfx.GetInstance();
			battleMgr.OperateMgr.OnEvolve += card =>
			{
				_recorder.RecordEvolve(card, _lastSkillTargets);
				_lastSkillTargets = new List<BattleCardBase>();
			};
			battleMgr.OperateMgr.OnTurnEnd += isPlayer => _recorder.RecordTurnEnd();
		}

		public void RecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
		{
			_lastSkillTargets = targetCards == null ? new List<BattleCardBase>() : targetCards.ToList();
			if (_recorder != null)
			{
				_recorder.RecordSkillTargets(_lastSkillTargets);
			}
		}

		/// <summary>The cards a side gave back in its mulligan.</summary>
		public void RecordMulligan(bool isPlayer, IList<BattleCardBase> changeCards, IList<int> afterIndexes)
		{
			if (isPlayer)
			{
				_recorder.RecordPlayerMulliganReplaceCards(changeCards, afterIndexes);
			}
			else
			{
				_recorder.RecordEnemyMulliganReplaceCards(changeCards, afterIndexes);
			}
		}

		/// <summary>
		/// Removes the battle's operation records (nothing is left to resume). The battle's kind
		/// stays until the next battle: a network battle given up at the title is reconnected to be
		/// retired after this.
		/// </summary>
		public static void DeleteRecoveryFile()
		{
			foreach (string file in new[] { SINGLE_RECORD_FILE, NETWORK_RECORD_FILE })
			{
				string path = OperationRecorderBase.RecordDirectoryPath + file;
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}

		/// <summary>A battle against the enemy AI was left unfinished.</summary>
		public static bool IsExistsSingleRecoveryFile()
		{
			return File.Exists(OperationRecorderBase.RecordDirectoryPath + SINGLE_RECORD_FILE);
		}

		/// <summary>The kind of the battle to resume, as its record tells it.</summary>
		public static DataMgr.BattleType GetRecoveryBattleType()
		{
			string path = OperationRecorderBase.RecordDirectoryPath + BATTLE_RECORD_FILE;
			if (!File.Exists(path))
			{
				return default(DataMgr.BattleType);
			}
			JsonData battle = RecoveryOperationInfo.ReadRecoveryFile(path);
			return (DataMgr.BattleType)battle["battle_type"].ToInt();
		}
	}
}
