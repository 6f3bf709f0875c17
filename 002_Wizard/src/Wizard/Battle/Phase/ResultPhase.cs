/*
 * The last phase of a battle. Setup returns an instant effect that logs the outcome, opens the
 * result screen unless the battle runs headless, and then raises OnSetupEnd. Update never names a
 * next phase, so the battle stays here, and Teardown and Pause do nothing.
 */
using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The battle is over: the result screen shows the outcome and reports it.
	/// </summary>
	public class ResultPhase : IResultPhase
	{
		private const string RESULT_PREFAB = "Prefab/UI/BattleResultNew";

		protected readonly BattleMgrBase _battleMgr;
		protected readonly bool _isWin;

		public event Action OnSetupEnd;

		public ResultPhase(BattleMgrBase battleMgr, bool winnerIsPlayer)
		{
			_battleMgr = battleMgr;
			_isWin = winnerIsPlayer;
		}

		public virtual VfxBase Setup()
		{
			return InstantVfx.Create(() =>
			{
				_battleMgr.WriteLog(_isWin ? "Result: win" : "Result: lose");
				if (!_battleMgr.IsHeadless)
				{
					ShowResult();
				}
				// OnSetupEnd is raised even in a headless battle, after the result has been
				// logged.
				if (OnSetupEnd != null)
				{
					OnSetupEnd();
				}
			});
		}

		/// <summary>
		/// Opens the result screen, which reports the battle to the server.
		/// </summary>
		protected virtual void ShowResult()
		{
			// The result control is built from the prefab only the first time and kept on the
			// battle manager, so later results reuse it.
			if (_battleMgr.m_BattleResultControl == null)
			{
				GameMgr.PrefabMgrIns().Load(RESULT_PREFAB);
				var prefab = GameMgr.PrefabMgrIns().Get(RESULT_PREFAB);
				var parent = _battleMgr.m_BtlUIContainer;
				// The screen is placed under the battle UI container when there is one; otherwise
				// it is created at the scene root.
				var obj = parent != null ? NGUITools.AddChild(parent, prefab) : UnityEngine.Object.Instantiate(prefab) as GameObject;
				_battleMgr.m_BattleResultControl = obj.GetComponent<BattleResultNewControl>();
			}
			_battleMgr.m_BattleResultControl.gameObject.SetActive(true);
			_battleMgr.m_BattleResultControl.StartUI(_isWin, _battleMgr.m_BattleCamera);
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			// A null next phase means the phase machine never leaves the result phase.
			return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
		}

		public virtual VfxBase Teardown()
		{
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}
	}
}
