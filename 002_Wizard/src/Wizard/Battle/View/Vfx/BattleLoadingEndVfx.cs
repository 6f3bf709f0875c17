/*
 * When played, this switches the HUD scene to battle and asks the UI manager to ready the view.
 * Once the UI reports ready, it shows the battle container and ends.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    /// <summary>バトルに入った際のローディング終了時VFX</summary>
    public class BattleLoadingEndVfx : VfxBase
    {
        private readonly BattleMgrBase _battleMgr;

        public BattleLoadingEndVfx(BattleMgrBase battleMgr)
        {
            this._battleMgr = battleMgr;
        }

        public override void Play()
        {
            base.Play();
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Battle);

            // The animation ends only inside this callback, after the container has been shown.
            UIManager.GetInstance().OnReadyViewScene(true, () =>
            {
                // 表示する
                this._battleMgr.m_BtlContainer.SetActive(true);

                this.IsEnd = true;
            }, null);
        }
    }
}
