/*
 * Spreads the opponent's drawn cards in a row by running each card's Draw toward its own x offset
 * in parallel, then clears every card's on-draw flag; in recovery nothing is registered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// カードを引く演出
/// </summary>
namespace Wizard.Battle.View.Vfx
{
    public class OpponentDrawCardVfx : SequentialVfxPlayer
    {
        public OpponentDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }

            Register(MoveSpinVfx(drawCards));
            Register(InstantVfx.Create(() =>
            {
                foreach (var card in  drawCards)
                {
                    card.SetOnDraw(false);
                }
            } ));
        }

        /// <summary>
        /// カード1枚ずつ横一列で移動させ、重なり合う。
        /// </summary>
        /// <param name="drawCards">手札に加えるカード群</param>
        /// <returns></returns>
        private VfxBase MoveSpinVfx(IEnumerable<BattleCardBase> drawCards)
        {
            float cardRef = 800f;
            // Rootは中央にあるのでオフセットを取らないとXが-400 ~ 400になる
            float offset;
            ParallelVfxPlayer randomDraw = ParallelVfxPlayer.Create();
            int drawCount = drawCards.Count();
            for (int i = 0; i < drawCount; i++)
            {
                //カードの横位置のオフセットを設定
                offset = ((cardRef / (float) drawCount) * i + ((cardRef / (float) drawCards.Count())) * 0.5f - (cardRef * 0.5f)) * (0.5f + drawCards.Count() * 0.1f);
                //つどオフセットを調整
                //カード1枚ずつ横一列で移動させ、重なり合う。
                randomDraw.Register(drawCards.ToList()[i].Draw(new Vector3(offset, 0, 0)));
            }
            return randomDraw;
        }
    }
}
