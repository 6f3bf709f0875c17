using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Resumes a battle from its record file: the record's setup tells who went first, the seed and
	/// the stage; the subclass replays the recorded operations.
	/// </summary>
	public abstract class RecoveryManagerBase : IRecoveryManager
	{
		protected readonly RecoveryOperationInfo _operationInfo;
		protected bool _needUpdate = false;

		protected Action StartRecoveryEvent;
		protected Action EndDataRecoveryEvent;
		protected Action EndRecoveryEvent;

		public event Action OnEndRecovery
		{
			add { EndRecoveryEvent += value; }
			remove { EndRecoveryEvent -= value; }
		}

		/// <summary>A resumed battle could not be rebuilt; what it would send is held back.</summary>
		public static bool failedRecoveryFlag { get; private set; }

		protected RecoveryManagerBase(string filePath)
		{
			failedRecoveryFlag = false;
			StartRecoveryEvent += () =>
			{
				BattleMgrBase.GetIns().IsRecovery = true;
				var recoveryVfxMgr = BattleMgrBase.GetIns().VfxMgr as RecoveryVfxMgr;
				if (recoveryVfxMgr != null)
				{
					recoveryVfxMgr.StartDataRecovery();
				}
			};
			if (File.Exists(filePath))
			{
				_operationInfo = new RecoveryOperationInfo(RecoveryOperationInfo.ReadRecoveryFile(filePath));
				FileTime = File.GetLastWriteTime(filePath);
			}
			else
			{
				_operationInfo = new RecoveryOperationInfo(null);
			}
		}

		private DateTime FileTime { get; set; }

		public int RandomSeed
		{
			get { return _operationInfo.SetupInfo.RandomSeed; }
		}

		public bool HasMulliganInfo
		{
			get { return _operationInfo.SetupInfo.HasMulligan; }
		}

		/// <summary>The data manager gets the recorded sides and enemy AI levels back, as the battle's selection set them, and the deck chosen, as the battle screen stored it.</summary>
		public void Setup()
		{
			RecoveryOperationInfo.RecoverySetupInfo setup = _operationInfo.SetupInfo;
			if (setup.Condition == null)
			{
				return;
			}
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
			dataMgr.SetPlayerCharaId(setup.Condition.PlayerInfo.CharaId);
			dataMgr.SetCurrentDeckData(setup.Condition.PlayerInfo.DeckCardInfos.Select(i => i.CardId.Value).ToList());
			dataMgr.SetEnemyCharaId(setup.Condition.EnemyInfo.CharaId);
			dataMgr.SetCurrentEnemyDeckDataFromAIDeck(dataMgr.GetEnemyClassId(), setup.EnemyAIDeckLevel, setup.EnemyAILevel, setup.EnemyAIMaxLife);
			dataMgr.SetCurrentEnemyDeckData(CreateEnemyDeckIDList(setup.Condition.EnemyInfo));
			dataMgr.PracticeDifficultyDegreeId = setup.PracticeDegreeId;
			dataMgr.SetSelectDefDeck(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK));
			dataMgr.SetSelectDeckId(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID));
		}

		public abstract VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

		public abstract VfxBase UpdateRecovery();

		public virtual void RecoveryBeforeMulligan()
		{
		}

		public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>The enemy deck the resumed battle is built with.</summary>
		protected abstract List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo);

		/// <summary>The replay of recorded data is over: effects show again.</summary>
		protected void EndDataRecovery()
		{
			_needUpdate = false;
			BattleMgrBase.GetIns().IsRecovery = false;
			var recoveryVfxMgr = BattleMgrBase.GetIns().VfxMgr as RecoveryVfxMgr;
			if (recoveryVfxMgr != null)
			{
				recoveryVfxMgr.EndDataRecovery();
			}
			if (EndDataRecoveryEvent != null)
			{
				EndDataRecoveryEvent();
			}
		}

		/// <summary>The turn-start panel of the resumed turn is not shown again; the turn goes on.</summary>
		protected void RecoveryTurnStartPanel()
		{
			BattleMgrBase.GetIns().WriteLog("Recovery resumes the turn " + BattleMgrBase.GetIns().TurnCount);
		}

		/// <summary>Both leaders go back to their idle pose.</summary>
		protected void ResetLeaderAnimation(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			foreach (BattlePlayerBase side in new BattlePlayerBase[] { battlePlayer, battleEnemy })
			{
				if (side.Emotion != null && side.Emotion.Enable)
				{
					BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(side.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.NONE, 0f));
				}
			}
		}

		/// <summary>Writes the resumed board to the battle's log.</summary>
		protected void Dump(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
		{
			BattleMgrBase.GetIns().WriteLog(string.Format("Recovered: player life {0}, {1} in hand, {2} in play; enemy life {3}, {4} in hand, {5} in play",
				battlePlayer.Class.Life, battlePlayer.HandCardList.Count, battlePlayer.InPlayCards.Count,
				battleEnemy.Class.Life, battleEnemy.HandCardList.Count, battleEnemy.InPlayCards.Count));
		}

		/// <summary>Tells the player the battle could not be resumed; it is ended.</summary>
		public static void OpenRecoveryFailedDialog()
		{
			failedRecoveryFlag = true;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
			dialog.SetText(Data.SystemText.Get("Error_0012"), false);
			dialog.AddButton(DialogBase.ButtonType.OK, true, null);
			dialog.SetFadeButtonEnabled(false);
		}
	}
}
