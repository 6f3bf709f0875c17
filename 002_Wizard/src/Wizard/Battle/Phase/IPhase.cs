/*
 * Defines battle phases and the factory that makes them. A phase returns effects from Setup and
 * Teardown, and Update returns effects paired with a phase, which the caller can use to move on.
 */
using System;
using UniRx;
using Wizard.Battle.Network;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// バトルのゲームフロー、状態遷移を管理するクラス
    /// </summary>
    public interface IPhase
    {
        VfxBase Setup();

        // 演出の終了を柔軟に扱いたいので、Setup直後に第一回目のUpdateを呼び出す
        // この時もしVfxを返せばそれは演出の終了を示す
        VfxWith<IPhase> Update(float dt);

        VfxBase Teardown();

        void Pause();
    }

    public interface IPhaseCreator
    {
        IPhase CreateFirstPhase();

        IPhase CreateOpeningPhase();

        IPhase CreateMulliganPhase();

        IPhase CreateMainPhase();

        /// <summary>
        /// The result phase is the only one built with an argument, the winning side.
        /// </summary>
        IResultPhase CreateResultPhase(bool winnerIsPlayer);
    }

    public interface IResultPhase : IPhase
    {
        /// <summary>
        /// リザルトフェーズのセットアップが終了したタイミング
        /// </summary>
        event Action OnSetupEnd;
    }
}
