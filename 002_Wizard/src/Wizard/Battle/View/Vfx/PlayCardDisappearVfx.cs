/*
 * Builds the sequence for a played card leaving view. The card object is hidden, a unit or field
 * mask step runs, and the card's tweens are stopped. Outside recovery, a card-set effect and a
 * drop sound play, the voice resource is loaded and the voice plays. The voice id and voice are
 * read when the constructor runs.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class PlayCardDisappearVfx : SequentialVfxPlayer
    {
        public PlayCardDisappearVfx(IBattleCardView view)
        {
            var CardObj = view.GameObject;
            //カードを非表示にする
            Register(InstantVfx.Create(() => { CardObj.SetActive(false); }));
            //ユニット・フィールドのマスク演出
            if (view.CardInfo.IsUnit)
            {
                Register(new NormalUnitMaskCardInPlayVfx(view));
            }
            else if (view.CardInfo.IsField)
            {
                Register(new FieldMaskCardInPlayVfx(view));
            }

            Register(InstantVfx.Create(() =>
           {
               //iTweenを止める
               iTween.Stop(view.GameObject);
           }));
            if (BattleMgrBase.GetIns().IsRecovery == false)
            {
                Register(InstantVfx.Create(() =>
                {
                    //エフェクトを再生する
                    var transform = view.Transform;
                    var obj = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_SET_2, transform.position, transform.rotation).GetGameObjIns();
                    bool is_spell = (view.CardInfo.IsPlayer == false && view.CardInfo.IsSpell);
                    // Opponent spells put the effect on layer 31, and every other card puts it on
                    // layer 10.
                    int layer = is_spell ? 31 : 10;
                    MotionUtils.SetLayerAll(obj, layer);
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SUMMON_CARD_DROP);
                }));
                var voiceId = view.VoiceInfo.VoiceId;
                if (!string.IsNullOrEmpty(voiceId))
                {
                    // Only a null or empty voice id skips the load step; the voice itself is
                    // checked separately below.
                    Register(new WaitLoadVoiceResourceVfx(view, voiceId));
                }
                var voice = view.VoiceInfo.GetPlayVoice(view.PlayerInfoPair, view.CardInfo.IsExecutedFixedUseCost).Voice;
                if (!string.IsNullOrEmpty(voice))
                {
                    Register(new PlayCRISoundVfx(view, voice));
                }
            }
        }
    }
}
