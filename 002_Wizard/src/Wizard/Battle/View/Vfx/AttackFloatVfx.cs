/*
 * Moves a card along z at the end and start of an attack. During recovery neither step registers
 * anything. The down step keeps a card that can still attack and is alive at z -0.29; otherwise it
 * returns the card to z 0. Either way it then waits 0.5 seconds, matching the tween. The up step
 * moves the card to z -0.0390625 over 0.04 seconds and waits 0.06 seconds.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class AttackFloatDownVfx : SequentialVfxPlayer
    {
        public AttackFloatDownVfx(BattleCardView targetCardView, int numberOfAttacksLeft, bool isTargetDead)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                // 再チェック時
                return;
            }

            // For example, with 1 attack left and the target alive, the card stays raised at
            // -0.29. With 0 attacks left, or a dead target, it goes back to 0.
            if (0 < numberOfAttacksLeft && !isTargetDead)
            {
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", -0.29f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            }
            else
            {
                this.Register<InstantVfx>(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            }

            // The wait matches the 0.5-second tween, so the next step starts once the move is
            // done.
            this.Register<WaitVfx>(WaitVfx.Create(0.5f));
        }
    }

    public class AttackFloatUpVfx : SequentialVfxPlayer
    {
        public AttackFloatUpVfx(BattleCardView targetCardView)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                // 再チェック時
                return;
            }

            this.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                iTween.MoveTo(targetCardView.GameObject, iTween.Hash("z", -0.0390625f, "time", 0.04f, "easetype", iTween.EaseType.easeInOutExpo));
            }));

            // The 0.06-second wait is a little longer than the 0.04-second tween.
            this.Register<WaitVfx>(WaitVfx.Create(0.06f));
        }
    }
}
