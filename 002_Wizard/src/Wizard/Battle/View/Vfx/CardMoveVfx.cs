/*
 * Performs one drag-update step for a held card, finishing within a single Play call. It tilts the
 * card according to its offset from the target point and moves it halfway there. It then moves the
 * placement-marker effect to the target and sets the drag-slide sound's "Speed" from how far the
 * marker moved.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CardMoveVfx : VfxBase
    {
        /// <summary>
        /// 回転量の補正値。
        /// </summary>
        private const float CARD_ROT_X_COEFFICIENT = 100;
        private const float CARD_ROT_Y_COEFFICIENT = -100;
        private const float CARD_ROT_X_MIN = -15;
        private const float CARD_ROT_X_MAX = 15;
        private const float CARD_ROT_Y_MIN = -15;
        private const float CARD_ROT_Y_MAX = 15;

        private Vector3 oldPoint = Vector3.zero;

        private readonly IBattleCardView _cardView;
        private Vector3 _pos;
        
        public CardMoveVfx(IBattleCardView targetCardView, Vector3 pos)
        {
            _cardView = targetCardView;
            _pos = pos;
        }

        public override void Play()
        {
            /** カードを持ち上げ感を出すため、移動量に対応して回転移動させます */
            Transform trans = _cardView.GameObject.transform;

            // The offset is taken before the position changes, so both the tilt and the half step
            // use the full remaining distance. Repeated calls toward an offset of 1 move the card
            // 0.5, then 0.25, and so on.
            Vector3 move = _pos - trans.position;
            // For example, a move.y of 0.1 gives 10 degrees, and 0.2 gives 20, which is clamped to
            // 15. The Y tilt has the opposite sign: a move.x of 0.05 gives -5.
            float rotX = Mathf.Clamp(move.y * CARD_ROT_X_COEFFICIENT, CARD_ROT_X_MIN, CARD_ROT_X_MAX);
            float rotY = Mathf.Clamp(move.x * CARD_ROT_Y_COEFFICIENT, CARD_ROT_Y_MIN, CARD_ROT_Y_MAX);
            trans.rotation = Quaternion.Euler(rotX, rotY, 0);

            /** オブジェクトの座標から指定の座標へ、差分の0.5倍だけ移動させます */
            trans.position += move * 0.5f;

            /** 配置候補位置を表示させるエフェクトを指定座標へ移動させます */
            BattlePlayer battlePlayer = (BattlePlayer)((BattleCardBase)_cardView.CardInfo).SelfBattlePlayer;
            var effectObj = battlePlayer.PlayerBattleView.CardMoveEffect;
            if (effectObj != null)
            {
                // oldPoint holds the marker's previous local position. With no marker it keeps its
                // last value, which starts at zero.
                oldPoint = effectObj.transform.localPosition;
                effectObj.transform.localPosition = new Vector3(_pos.x, _pos.y, _cardView.GameObject.transform.position.z + StartCardMoveVfx.EFFECT_POS_Z);
            }

            /** ドラッグ移動音のパラメータを、カーソル移動量に応じて変化させます */
            var dist = Vector2.Distance(oldPoint, _pos);
            // Distance is measured in X and Y only. A distance of 0.05 gives a speed of 0.5, and
            // any distance of 0.1 or more gives 1.
            var speed = Mathf.Min(1f, dist * 10);

            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            soundMgr.SetAisac(Se.TYPE.SYS_DRAG_SLIDE, "Speed", speed);

            IsEnd = true;
        }
    }
}
