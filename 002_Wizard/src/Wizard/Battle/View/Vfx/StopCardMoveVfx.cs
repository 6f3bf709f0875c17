/*
 * Ends a drag. It puts the card back at its stored local position and rotation, turns off the
 * drag-move effect, stops the slide sound and clears the card's moving state, all in a single Play
 * call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StopCardMoveVfx : VfxBase
    {
        private BattleCardBase m_card;
        private Vector3 m_pos;
        private Quaternion m_rot;

        public StopCardMoveVfx(BattleCardBase targetCard, Vector3 BasePos, Quaternion BaseRot)
        {
            m_card = targetCard;
            m_pos = BasePos;
            m_rot = BaseRot;
        }

        public override void Play()
        {
            /*
             * 基本位置にカードを戻す
             */
            CardBackToHand();

            /*
             * ドラッグ移動演出を停止する
             */
            StopMoveEffect();

            /*
             * 移動音の停止
             */
            StopMoveSound();

            /*
             * ドラックの状態を解除する
             */
            m_card.SetOnMove(false);

            IsEnd = true;
        }

        private void CardBackToHand()
        {
            // Both values are applied as local values, so BasePos and BaseRot must be given in the
            // card's parent space.
            m_card.GameObject.transform.localPosition = m_pos;
            m_card.GameObject.transform.localRotation = m_rot;
        }

        private void StopMoveSound()
        {
            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            // Stops the loop that StartCardMoveVfx started when its flag was set.
            soundMgr.StopSe(Se.TYPE.SYS_DRAG_SLIDE, 0);
        }

        private void StopMoveEffect()
        {
            // The player is fetched from the battle manager instead of from the card.
            BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.CardMoveEffectSwitch(false);
        }
    }
}
