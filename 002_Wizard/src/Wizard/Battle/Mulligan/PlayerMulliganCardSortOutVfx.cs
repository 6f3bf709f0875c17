/*
 * Builds the opening mulligan animation for the player's first draws. One instant step reparents
 * every card under keepZone and puts it on Unity layer 10. A parallel group then moves each card
 * into the mulligan zone by its index, and adds a hand-move sound unless the battle is recovering.
 * Both parts are registered on this sequential player, so the reparenting finishes before any move
 * starts.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.Mulligan
{
    public class PlayerMulliganCardSortOutVfx : SequentialVfxPlayer
    {
        public PlayerMulliganCardSortOutVfx(GameObject keepZone, IList<BattleCardBase> firstDraws, MulliganInfoControl mulliganUI)
        {
            Register(ShiftParentVfx(keepZone, firstDraws));
            Register(SortOutCardVfx(keepZone, firstDraws, mulliganUI));
        }

        /// <summary>
        /// カードの親をマリガンゾーンに移す
        /// </summary>
        /// <param name="keepZone"></param>
        /// <param name="firstDraws"></param>
        /// <returns></returns>
        VfxBase ShiftParentVfx(GameObject keepZone, IList<BattleCardBase> firstDraws)
        {
            SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
            // The count is taken when the step is built, but firstDraws is indexed only when the
            // step plays, so the list must not shrink in between.
            int drawCount = firstDraws.Count;
            vfx.Register(InstantVfx.Create(() =>
            {
                //カードの数だけ繰り返す。
                for (int i = 0; i < drawCount; ++i)
                {
                    var card = firstDraws[i];
                    var go = card.BattleCardView.GameObject;
                    go.SetActive(false);
                    go.transform.parent = keepZone.transform;
                    MotionUtils.SetLayerAll(go, 10);
                    go.SetActive(true);
                }
            }));

            return vfx;
        }

        /// <summary>
        /// 整頓VFXを流す
        /// </summary>
        /// <param name="keepZone"></param>
        /// <param name="firstDraws"></param>
        /// <returns></returns>
        VfxBase SortOutCardVfx(GameObject keepZone, IList<BattleCardBase> firstDraws, MulliganInfoControl mulliganUI)
        {
            // Runs when the animation is built, not when it plays.
            LocalLog.AccumulateLastTraceLog("SortOutCardVfx");
            ParallelVfxPlayer p = ParallelVfxPlayer.Create();
            int drawCount = firstDraws.Count;
            
            for (int i = 0; i < drawCount; ++i)
            {
                // The loop index goes along with each card, so the order of firstDraws decides
                // which index each card is moved with.
                p.Register(MulliganViewBase.MoveCardToMulliganZone(firstDraws[i], keepZone, i,mulliganUI));
            }

            if (BattleMgrBase.GetIns().IsRecovery)
            {
                // In recovery the group holds only the moves, with no sound.
                return p;
            }
            //SEを鳴らす
            p.Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
            }));
            return p;
        }
    }
}
