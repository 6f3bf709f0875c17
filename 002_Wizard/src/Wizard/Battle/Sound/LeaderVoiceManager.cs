/*
 * Makes vfx steps for leader voices. Both methods give a NullVfx when there is no battle manager
 * or it is in recovery. The load step builds the path "v/vo_" + id + ".acb" and waits for loading
 * only when that path is not in the battle asset list. The play step wraps the PlayVoiceByKey call
 * in an instant vfx, so the voice plays when that vfx runs its callback, not when the method
 * returns.
 */
using System;

using Wizard.Battle.View.Vfx;
using Cute;

namespace Wizard.Battle.Sound
{
    public class LeaderVoiceManager
    {
        public VfxBase CreateLoadResouceVfx(string voiceId)
        {
            if (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            var path = "v/vo_"+voiceId+".acb";
            if (!ResourcesManager.BattleListAssetPathList.Contains(path))
            {
                return new WaitLoadResourceVfx(path, null);
            }

            return NullVfx.GetInstance();
        }

        public VfxBase CreatePlayVfx(string voiceId, bool forcePlay = false)
        {
            if (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            return InstantVfx.Create(
                () =>
                {
                    GameMgr.GetIns().GetSoundMgrIns().PlayVoiceByKey(voiceId, forcePlay);
                }
            );
        }
    }
}
