/*
 * Builds the sequence that takes cards the opponent drew into the opponent's hand. With the open
 * option the cards are first spread out in the center and held for 0.3 s. Then, in one parallel
 * group, each card found in the opponent's HandCardList moves from the in-play view into the hand
 * view, and every other card is destroyed. After waiting inHandTime, the card meshes are hidden
 * and the hand is shuffled. Hand membership is checked when the constructor runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 相手がカードを引いて、手札に入るVFX
/// </summary>
namespace Wizard.Battle.View.Vfx
{
    public class OpponentDrawCardToHandVfx : SequentialVfxPlayer
    {
        //カードが開示されてから手札に加えるまでの待機時間(s)
        const float CARD_OPEN_WAIT_TIME = 0.3f;
        //開示カードの座標調整用(センタリング補正)
        const float CARD_SORT_OFFSET = 220;
        const float FIRST_CARD_POSITION_X = 180;
        const float CARD_POSITION_Y = 50;
        const float CARD_POSITION_Z = -50;
        static readonly Vector3 CARD_ROTATION = new Vector3(-10, 0, 0);
        const float CARD_MOVE_TIME = 0.2f;
        public OpponentDrawCardToHandVfx(IEnumerable<BattleCardBase> drawCards, float inHandTime, string option="")
        {
            var head = drawCards.FirstOrDefault();
            // With no cards nothing is registered and the sequence stays empty.
            if (head == null)
            {
                return;
            }
            // The owner of the first card is used for every card, and it must be a BattleEnemy or
            // the cast throws InvalidCastException.
            var enemy = (BattleEnemy)head.SelfBattlePlayer;
            ParallelVfxPlayer pv = ParallelVfxPlayer.Create();
            //カードを手札に加えているかどうかで挙動を分ける。

            //ドロー可能枚数がなかった場合(表には出て手札としての持ち出しは発生しない)
            foreach (var c in drawCards)
            {
                var drawCard = c;
                if (enemy.HandCardList.Any(c2 => c2 == drawCard))
                {
                    //VFX
                    pv.Register(InstantVfx.Create(() => {
                        //SEを鳴らす
                        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SET_CARD_TO_HAND);
                        //Viewの持ち出し
                        enemy.BattleEnemyView.InPlayView.RemoveCardFromView(drawCard.BattleCardView,0.1f);
                        // inHandTime is also the wait registered after the group, so the meshes
                        // are hidden and the hand shuffled only after that long.
                        enemy.BattleView.HandView.AddCardToView(drawCard.BattleCardView, inHandTime);
                        //Logicでつなげる
                        enemy.HandControl.AttachCardView(drawCard.BattleCardView);
                    }));
                    //状態更新
                    pv.Register(drawCard.BattleCardView.ShowHandCardInfo(false));

                }

                else
                {
                    // Cards not in HandCardList still go through DestroyInHand, in the same
                    // parallel group as the kept cards.
                    pv.Register(c.DestroyInHand());
                }
            }
            // The reveal layout and its wait come before the group only when
            // Skill_draw.IsOpenOption accepts option.
            if(Skill_draw.IsOpenOption(option)){
                Register(MoveOpenCenter(drawCards));
                Register(WaitVfx.Create(CARD_OPEN_WAIT_TIME));
            }
            Register(pv);
            Register(WaitVfx.Create(inHandTime));
            Register(HandViewBase.CreateHideCardMeshesVfx(drawCards));
            Register(enemy.BattleView.HandView.ShuffleHand());

        }

        /// <summary>
        /// 引いたカードを中央に持ってくるVfx
        /// </summary>
        /// <param name="drawCards"></param>
        /// <returns></returns>
        public VfxBase MoveOpenCenter(IEnumerable<BattleCardBase> drawCards)
        {
            ParallelVfxPlayer randomDraw = ParallelVfxPlayer.Create();
            int c = 0;//カード枚数カウンタ
            // Start x: odd counts begin at -220 and even counts at -110, then move a further 220
            // left for each step of (count - 1) / 2, an integer division. Two cards give -110 and
            // 110, three give -440, -220 and 0, and four give -330, -110, 110 and 330.
            float centerPos = drawCards.Count()%2 == 1 ? -CARD_SORT_OFFSET : -CARD_SORT_OFFSET*0.5f;
            centerPos = centerPos + (-CARD_SORT_OFFSET) * ((drawCards.Count() -1)/2);
            foreach (var card in drawCards)
            {
                //カードのゲームオブジェクト
                GameObject cardObject = card.BattleCardView.GameObject;

                //座標指定
                Vector3 openPos = new Vector3(centerPos + c * CARD_SORT_OFFSET, CARD_POSITION_Y, CARD_POSITION_Z);
                //カード座標設定
                randomDraw.Register(InstantVfx.Create(() =>
                {
                    // The move and rotation tweens both work in local space and last 0.2 s, which
                    // is shorter than the 0.3 s wait registered after this group.
                    iTween.MoveTo(cardObject, iTween.Hash(
                        "position", openPos,
                        "time", CARD_MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutCirc
                    ));
                    //カード角度指定
                    iTween.RotateTo(cardObject, iTween.Hash(
                        "rotation", CARD_ROTATION,
                        "time", CARD_MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutCirc
                    ));
                }));
                c++;
            }
            return randomDraw;
        }
    }
}
