/*
 * Plays the opponent's mulligan draw. First the card meshes are hidden. Each card is then
 * deactivated, placed at the local position of the enemy card holder and turned about Y. Next all
 * cards are activated and moved and rotated into a row, and finally each card's on-draw flag is
 * cleared. These steps run in order because this is a sequential player, while the cards inside
 * the move step animate in parallel; during recovery the cards snap into place instead of
 * tweening.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// マリガン用、相手のカードを引く演出
/// </summary>
namespace Wizard.Battle.View.Vfx
{
    public class OpponentMulliganDrawCardVfx : SequentialVfxPlayer
    {
        //カードの一枚あたりのSort方向のオフセット
        const float CARD_SORT_OFFSET = 220;
        const float FIRST_CARD_POSITION_X = 180;
        const float CARD_POSITION_Y = 500;
        const float CARD_POSITION_Z = -50;
        static readonly Vector3 CARD_ROTATION = new Vector3(10, -180, 0);

        public OpponentMulliganDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            Register(HandViewBase.CreateHideCardMeshesVfx(drawCards));
            Register(InstantVfx.Create(() =>
                CardDrawPrepare(drawCards)
            ));
            Register(MoveSpinVfx(drawCards));
            Register(InstantVfx.Create(() =>
            {
                foreach (var card in drawCards)
                {
                    card.SetOnDraw(false);
                }
            } ));
        }

        private void CardDrawPrepare(IEnumerable<BattleCardBase> drawCards)
        {
            foreach (var card in drawCards)
            {
                card.GameObject.SetActive(false);
                card.GameObject.GetComponent<CardTemplate>().CardWrapObjTemp.SetActive(true);
                card.GameObject.transform.localPosition = BattleMgrBase.GetIns().m_ECardHolder.transform.localPosition;
                // The Y angle reuses FIRST_CARD_POSITION_X, so every card starts turned 180
                // degrees before it rotates to CARD_ROTATION.
                card.GameObject.transform.rotation = Quaternion.Euler(new Vector3(0,FIRST_CARD_POSITION_X,0));
            }
        }

        private VfxBase MoveSpinVfx(IEnumerable<BattleCardBase> drawCards)
        {
            ParallelVfxPlayer randomDraw = ParallelVfxPlayer.Create();
            int c = 0;
            foreach (var card in drawCards)
            {
                //カードのゲームオブジェクト
                Vector3 position = new Vector3(FIRST_CARD_POSITION_X + c * CARD_SORT_OFFSET, CARD_POSITION_Y, CARD_POSITION_Z);
                GameObject cardObject = card.BattleCardView.GameObject;
                //カード座標設定
                randomDraw.Register(InstantVfx.Create(() =>
                {
                    // Activation happens when this step plays, after CardDrawPrepare has
                    // deactivated card.GameObject.
                    cardObject.SetActive(true);
                    if (BattleMgrBase.GetIns().IsRecovery)
                    {
                        // In recovery the final local position and rotation are set at once, so
                        // nothing depends on a tween.
                        cardObject.transform.localPosition = position;
                        cardObject.transform.localRotation = Quaternion.Euler(CARD_ROTATION);
                    }
                    else
                    {
                        // Both tweens work in local space over 0.4 s with the same ease, so
                        // position and rotation arrive together.
                        iTween.MoveTo(cardObject, iTween.Hash(
                            "position", position,
                            "time", 0.4f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutCirc
                        ));
                        //カード角度指定
                        iTween.RotateTo(cardObject, iTween.Hash(
                            "rotation", CARD_ROTATION,
                            "time", 0.4f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutCirc
                        ));
                    }
                }));
                c++;
            }
            return randomDraw;
        }
    }
}
