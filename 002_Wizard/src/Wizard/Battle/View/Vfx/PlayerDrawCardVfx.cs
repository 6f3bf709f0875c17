/*
 * Lays out a player's drawn cards on screen. PlayerDrawCardVfx sets each card's on-draw flag and
 * runs every card's Draw toward a position scaled by the screen aspect ratio. PlayerEndDrawVfx
 * passes the cards to their owner's MoveToHand and then clears the flag again. PlayerDrawCardVfx
 * registers nothing in recovery.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Wizard.Battle.View.Vfx
{
    public class PlayerDrawCardVfx : SequentialVfxPlayer     {
        /// <summary>引いたカードを上に持ってくる</summary>
        const float MAX_Z_POSITION_MULTIPLIER =7;
        public PlayerDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }

            if (drawCards != null)
            {
                foreach (var card in drawCards)
                {
                    // Set when this object is built, not when it plays.
                    card.SetOnDraw(true);
                }
            }

            Register(CardOpenVfx(drawCards));
        }

        private VfxBase CardOpenVfx(IEnumerable<BattleCardBase> drawCards)
        {
            if (drawCards == null)
            {
                return NullVfx.GetInstance();
            }

            float aspect = Screen.width / (float)Screen.height;
            var drawRange = aspect * 0.9f;
            SequentialVfxPlayer s = SequentialVfxPlayer.Create();

            ParallelVfxPlayer randomDraw = ParallelVfxPlayer.Create();
            var list = drawCards.ToList();
            var count = list.Count;
            for (int i = 0; i < count; i++)
            {
                // A single card uses a fixed offset. With more cards, x spreads across 90% of the
                // aspect, y rises 0.02 per card, and z grows with the count but stops at 7 cards.
                // At 16:9 (drawRange ≈ 1.6), two cards sit at x −0.28 and 0.28, y −0.21, z −1.0,
                // and seven or more cards get z −0.25.
                var position = count <= 1 ?
                    new Vector3(0.25f * drawRange, -0.23f * drawRange, -0.7f) :
                    new Vector3((drawRange / count * i + drawRange / count * 0.5f - drawRange * 0.5f) * (0.5f + count * 0.1f), count * 0.02f-0.25f, Mathf.Min((float)count, MAX_Z_POSITION_MULTIPLIER) * 0.15f - 1.3f);
                randomDraw.Register(list[i].Draw(position));
            }

            s.Register(randomDraw);
            return s;
        }
    }


    public class PlayerEndDrawVfx : SequentialVfxPlayer
    {
        public PlayerEndDrawVfx(IEnumerable<BattleCardBase> drawCards)
        {
            if (!drawCards.Any())
            {
                return;
            }
            var list = drawCards.ToList();
            //手札に加える演出
            Register(list.First().SelfBattlePlayer.MoveToHand(list));

            //開示を終える
            Register(InstantVfx.Create(() =>
            {
                foreach (var card in drawCards)
                {
                    card.SetOnDraw(false);
                }
            }));
        }
    }

}
