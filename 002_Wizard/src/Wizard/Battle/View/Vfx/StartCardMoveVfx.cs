/*
 * Begins dragging a card. It turns on the drag-move effect and sets its visibility from the flag.
 * It plays the pickup sound and, if the flag is set, the looping slide sound. It then refreshes
 * hand playability, marks the card as moving, and places the marker at the card slightly offset in
 * Z. CardMoveVfx later moves the marker and modulates the slide sound; StopCardMoveVfx turns both
 * off.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StartCardMoveVfx : VfxBase
    {
        /// <summary>
        /// Z offset between the card and the marker effect, also used by CardMoveVfx.
        /// </summary>
        public const float EFFECT_POS_Z = 0.025f;
        private readonly BattleCardBase _card;
        private readonly BattlePlayer _battlePlayer;
        private readonly bool _isEffectAndSoundOn;

        public StartCardMoveVfx(BattleCardBase targetCard, BattlePlayer battlePlayer, bool isEffectAndSoundOn)
        {
            _card = targetCard;
            _battlePlayer = battlePlayer;
            _isEffectAndSoundOn = isEffectAndSoundOn;
        }

        public override void Play()
        {
            /** ドラッグしているカードにドラッグ移動演出を開始します */
            StartMoveEffect();
            // The flag given at construction is passed straight to HideModeEffect.
            ChangeMoveEffectVisibility();
            
            /** カーソル移動音を再生します */
            StartMoveSound();
            
            /** 手札カードのプレイ可否表示を更新します */
            SummonAttackEffectOff();
            
            /** ドラッグ状態にする */
            _card.SetOnMove(true);

            /** ポジション移動 */
            GameObject effectObj = _battlePlayer.PlayerBattleView.CardMoveEffect;

            // With no marker object, only the positioning is skipped; the rest of the drag setup
            // still happens.
            if (effectObj != null)
            {
                Vector3 position = _card.transform.position;
                position.z += EFFECT_POS_Z;
                effectObj.transform.position = position;
            }

            IsEnd = true;
        }

        private void SummonAttackEffectOff()
        {
            // Passes true here, where CemeteryChangeVfx passes false.
            _battlePlayer.UpdateHandCardsPlayability(true);
        }

        private void StartMoveEffect()
        {
            _battlePlayer.PlayerBattleView.CardMoveEffectSwitch(true);
        }

        private void ChangeMoveEffectVisibility()
        {
            _battlePlayer.PlayerBattleView.HideModeEffect(_isEffectAndSoundOn);
        }

        private void StartMoveSound()
        {
            SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            soundMgr.PlaySe(Se.TYPE.SYS_DRAG_CARD);
            // The slide loop plays only when the flag is true; CardMoveVfx sets its "Speed", and
            // StopCardMoveVfx stops it.
            if (_isEffectAndSoundOn == true)
            {
                soundMgr.PlayLoopSe(Se.TYPE.SYS_DRAG_SLIDE);
            }
        }
    }
}
