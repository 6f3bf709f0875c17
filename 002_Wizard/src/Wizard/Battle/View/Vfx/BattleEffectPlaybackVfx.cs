/*
 * Loads and instantiates one battle effect, then plays whatever animation the caller builds from
 * it. The sequence runs the load step, then a wait that ends when the load callback fires. Inside
 * that callback, the caller's animation is appended so that it plays after the wait.
 */
namespace Wizard.Battle.View.Vfx
{
    using System;

    using UnityEngine;
	using Cute;

    /// <summary>バトルエフェクト再生Vfx</summary>
    /// <remarks>バトルエフェクト1つの生成・再生・解放まで行います。</remarks>
    public class BattleEffectPlaybackVfx : SequentialVfxPlayer
    {
        public BattleEffectPlaybackVfx(string effectPath, EffectMgr.EngineType engineType, string sePath, Func<EffectBattle, VfxBase> loadEndCallback)
        {
            var vfx = new WaitCallbackVfx();

            var loadingVfx = BattleMgrBase.GetIns().BattleResourceMgr.LoadAndCreateEffectBattleInstance(effectPath, engineType, sePath, eb =>
            {
                VfxBase baseVfx = loadEndCallback.Call(eb);
                vfx.Callback();
                // The animation is registered during playback, after the wait step, so it runs as
                // the next step of this sequence.
                this.Register<VfxBase>(baseVfx);
            });

            this.Register<VfxBase>(loadingVfx);
            this.Register<WaitCallbackVfx>(vfx);
        }
    }
}
