using UnityEngine;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The mulligan: the opening hands are drawn and shown for exchange; when the mulligan manager
	/// has completed, the turns begin.
	/// </summary>
	public abstract class MulliganPhaseBase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		protected IMulliganMgr _mulliganMgr;
		protected MulliganOperateControl _mulliganOperateControl;

		protected MulliganPhaseBase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		/// <summary>
		/// Sets the mulligan manager this phase drives.
		/// </summary>
		protected void Initialize(IMulliganMgr mulliganMgr)
		{
			_mulliganMgr = mulliganMgr;
			_battleMgr.m_MulliganMgr = mulliganMgr;
		}

		public virtual VfxBase Setup()
		{
			var vfx = SequentialVfxPlayer.Create();
			var mulliganInfo = _battleMgr.IsHeadless ? null : _battleMgr.m_MulliganInfo;
			vfx.Register(_mulliganMgr.InitMulligan(mulliganInfo, _battleMgr.BattlePlayer.PlayerBattleView));
			vfx.Register(_mulliganMgr.MulliganStartDraw(!_battleMgr.m_FirstFlg, new SkillProcessor()));
			if (!_battleMgr.IsHeadless && _mulliganMgr.PlayerMlgCtrl != null)
			{
				_mulliganOperateControl = CreateMulliganOperateControl();
				vfx.Register(InstantVfx.Create(ShowMulliganInfo));
			}
			return vfx;
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			// Once the exchange is done the cards are the hand's, though the first turn's start still plays in this phase.
			if (_mulliganOperateControl != null && !IsMulliganCompleted() && _battleMgr.TouchControl != null && _battleMgr.Camera != null)
			{
				// A press picks up the opening card under the pointer; the control moves it and puts it down.
				if (GameMgr.GetIns().GetInputMgrIns().IsDown())
				{
					Ray ray = _battleMgr.Camera.m_Camera.ScreenPointToRay(Input.mousePosition);
					_mulliganOperateControl.PickUpCard(_battleMgr.TouchControl.TouchCard(Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity)));
				}
				_battleMgr.VfxMgr.RegisterImmediateVfx(_mulliganOperateControl.Update(dt));
			}
			if (IsMulliganCompleted() && _battleMgr.VfxMgr.IsEnd)
			{
				return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMainPhase());
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), null);
		}

		protected virtual bool IsMulliganCompleted()
		{
			var mgr = _mulliganMgr as MulliganMgrBase;
			return mgr != null && mgr.IsCompleted;
		}

		public virtual VfxBase Teardown()
		{
			var info = _mulliganMgr.GetMulliganInfo();
			if (info != null)
			{
				return InstantVfx.Create(() => info.Hide());
			}
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}

		protected abstract MulliganOperateControl CreateMulliganOperateControl();

		protected abstract void ShowMulliganInfo();
	}

	/// <summary>
	/// The mulligan of a battle against the enemy AI.
	/// </summary>
	public class MulliganPhase : MulliganPhaseBase
	{
		public MulliganPhase(BattleMgrBase battleMgr)
			: base(battleMgr)
		{
			Initialize(new SingleMulliganMgr());
		}

		protected override MulliganOperateControl CreateMulliganOperateControl()
		{
			return new MulliganOperateControl(_mulliganMgr.PlayerMlgCtrl);
		}

		protected override void ShowMulliganInfo()
		{
			_mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Normal);
		}
	}
}
