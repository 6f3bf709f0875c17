/*
 * Builds the summon animations. Focus moves bring a card to the front of the camera, and
 * preparation attaches cards to the in-play view and leaves them inactive. An orb flies from the
 * card's position to its field slot, and the camera shake is scaled by cost. A summon unit plays
 * its side log and orb first, then the shake and the in-play animation together; the overflow
 * version uses an overflow in-play step instead. In recovery the focus moves, orb, shake and side
 * log are left out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class EnemySummonCardFocusVfx : SequentialVfxPlayer
    {   
        public EnemySummonCardFocusVfx(IBattleCardView cardView)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
            Register(new ShowCardNumberLabelVfx(cardView, true));
            Register(InstantVfx.Create(() =>
            {
                // Position, rotation and scale all tween for 0.5 s, and the 0.5 s wait after this
                // step keeps the sequence here until they are due to end. Only the x rotation
                // follows the battle camera; y and z go to 0.
                iTween.MoveTo(cardView.GameObject, iTween.Hash("position", new Vector3(0, -0.2f, -1), "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
                iTween.RotateTo(cardView.GameObject, iTween.Hash("rotation", new Vector3(cardView.m_BattleCamera.BattleCameraRot.x, 0, 0), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                iTween.ScaleTo(cardView.GameObject, iTween.Hash("scale", Global.CARD_BATTLE_SCALE,"time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_ENEMY_CARD_OPEN);

            }));
            Register(WaitVfx.Create(0.5f));
        }
    }

    public class PlayerSummonCardFocusVfx : SequentialVfxPlayer
    {
        public PlayerSummonCardFocusVfx(IBattleCardView cardView, float rotationAmount, float rearrangeTime)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
          
            Register(InstantVfx.Create(() =>
            {
                iTween.MoveTo(cardView.GameObject, iTween.Hash("position", new Vector3(0, -0.2f, -1), "time", rearrangeTime, "easetype", iTween.EaseType.easeOutExpo));
                // Unlike the enemy version, this adds rotationAmount to the local y angle instead
                // of setting it, and every tween and the wait use rearrangeTime.
                iTween.RotateAdd(cardView.GameObject, iTween.Hash("y", rotationAmount, "time", rearrangeTime, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                iTween.ScaleTo(cardView.GameObject, iTween.Hash("scale", Global.CARD_BATTLE_SCALE, "time", rearrangeTime, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

            }));
            Register(WaitVfx.Create(rearrangeTime));
        }
    }

    public class SummonCardPreperationVfx : SequentialVfxPlayer
    {
        public SummonCardPreperationVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
            {
                PrepareCardForSummon(pickCard);
                pickCard.BattleCardView.InitializeBattleCardIcon(pickCard, pickCard.Skills);
            }));
        }

        public SummonCardPreperationVfx(IEnumerable<BattleCardBase> summonedCards, IEnumerable<BattleCardBase> overflowCards)
        {
            Register(InstantVfx.Create(() =>
            {
                // Summoned cards are added to the in-play view in one batch. Overflow cards are
                // attached one by one and never get a slot in the view.
                PrepareCardsForSummon(summonedCards);
                foreach (var overflowCard in overflowCards)
                {
                    PrepareCardForSummon(overflowCard, isOverflow: true);
                }
            }));
        }

        private void PrepareCardForSummon(BattleCardBase pickCard, bool isOverflow = false)
        {
            AttachInPlayView(pickCard);

            pickCard.transform.localScale = new Vector3(1, 1, 1);
            
            // Overflow cards are attached and scaled, but they skip the hidden flag and the
            // in-play view slot.
            if(!isOverflow)
            {
                var bpBase = pickCard.SelfBattlePlayer;
                pickCard.BattleCardView.isHiddenFromInPlayView = true;
                bpBase.BattleView.InPlayView.AddCardToView(pickCard.BattleCardView, 0.1f);
            }
        }

        private void PrepareCardsForSummon(IEnumerable<BattleCardBase> cards)
        {
            // An empty input returns at once; without this check, First() below would throw.
            if (!cards.Any())
            {
                return;
            }

            foreach (var card in cards)
            {
                AttachInPlayView(card);
            }
            
            // The player view is taken from the first card and used for the whole batch.
            BattlePlayerViewBase battlePlayerView = cards.First().SelfBattlePlayer.BattleView;
            List<BattleCardView> cardViews = cards.Select(c => c.BattleCardView).ToList();

            // Each card is flagged hidden before the single AddCardsToView call, which uses the
            // same 0.1 as the single-card path.
            foreach (var card in cards)
            {
                card.BattleCardView.isHiddenFromInPlayView = true;
            }
            battlePlayerView.InPlayView.AddCardsToView(cardViews, 0.1f);
        }

        private void AttachInPlayView(BattleCardBase card)
        {
            var view = card.BattleCardView;
            view.Transform.localScale = Vector3.one;
            card.SelfBattlePlayer.BattleView.InPlayView.AttachCardView(view);

            view.Transform.rotation = Quaternion.identity;
            // ffcl 2016/06/13
            // 小さいサイズから大きいサイズになるカード同士が重なって
            // タッチ判定がズレる(最終モデルが1枚目より2枚目が大きいときにおきる)
            view.GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 召喚時、手札からオーブに変形させる演出
    /// </summary>
    public class SummonCardTransformToOrbVfx : SequentialVfxPlayer
    {   
        public SummonCardTransformToOrbVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
            {
                pickCard.BattleCardView.GameObject.transform.localScale = Vector3.one;

                // Orbに変える
                // 変身するペットの位置がずれないように、描画位置に配置する
                // 添付位置を修正 
                var tempPos = pickCard.BattleCardView.Transform.position;

                // The orb effect starts at the card's world position, read before anything moves,
                // so the orb appears where the card is drawn.
                GameObject orb = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_SET_3, tempPos).GetGameObjIns();

                // オーブを動かすパスを作成 
                var path = OrbMovePath(tempPos, pickCard, orb);

                //効果音を鳴らす
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_SUMMON_FALL);

                // The orb follows the path for 0.4 s, and the 0.4 s wait keeps the sequence on
                // this step until the move is due to end.
                iTween.MoveTo(orb, iTween.Hash("path", path, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad));

            }));

            Register(WaitVfx.Create(0.4f));
        }

        private Vector3[] OrbMovePath(Vector3 firstPos, BattleCardBase pickCard, GameObject orb)
        {

            //releaseの時だけカードインプレイが一つ前に移動してたからここで取得
            var destInPlayvec = pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView, true);

            //円周上にランダムに配置
            var angle = UnityEngine.Random.value * 360;
            // The control point sits one unit from the start on a random circle in the x-y plane;
            // for example, an angle of 90 gives firstPos + (0, 1, 0).
            var rand = firstPos + new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            // The curve runs from the orb's current position, through that control point, to the
            // in-play slot position.
            var path = MotionUtils.GetBezierQuad(orb.transform.position, rand, destInPlayvec, 10);

            return path;
        }

    }

    /// <summary>
    /// 召喚演出
    /// </summary>
    public class SummonUnitVfx : SequentialVfxPlayer
    {   public SummonUnitVfx(BattleCardBase pickCard, bool isToken, bool playVoice, Resource.IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
        {
            // Cards that are not tokens get a side log outside recovery. The skill text is read at
            // construction, not at play time, and the log is posted to the immediate manager with
            // the value 3.
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery)
            {
                var message = pickCard.GetCardSkillDesc(); //fftv3.09fix remove After inplay
                Register(InstantVfx.Create(() =>
                {
                    ImmediateVfxMgr.GetInstance().Register(new ShowSideLogVfx(pickCard, message, 3f));
                }));
            }

            var vfxPlayer = ParallelVfxPlayer.Create();

            //トークンを召喚する時はカード変形しない
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery)
            {
                // The orb step is registered on this sequence before the parallel group, so it
                // finishes before the shake and the in-play animation start together.
                Register(new SummonCardTransformToOrbVfx(pickCard));
                vfxPlayer.Register(new SummonCardShakeCameraVfx(pickCard));
            }

            // The in-play step is registered in every case, including tokens and recovery, and
            // carries the voice flag and the optional summon effect.
            var inPlayVfx = new SummonCardInPlayVfx(pickCard, playVoice, resourceMgr, summonEffect);
            vfxPlayer.Register(inPlayVfx);
            Register(vfxPlayer);
        }
    }

    //オーバーフロー用でINPLAYにはハンドしなくていいので特殊処理になる
    public class SummonUnitOverflowVfx : SequentialVfxPlayer
    {
        public SummonUnitOverflowVfx(BattleCardBase pickCard, int overflowIndex, bool isToken, Resource.IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
        {
            var paravfxPlayer = ParallelVfxPlayer.Create();

            // Scale is set at construction here, whereas in the summon unit the orb step resets it
            // when played.
            pickCard.BattleCardView.GameObject.transform.localScale = Vector3.one;

            //トークンを召喚する時はカード変形しない
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery)
            {
                Register(new SummonCardTransformToOrbVfx(pickCard));
                paravfxPlayer.Register(new SummonCardShakeCameraVfx(pickCard));
            }

            paravfxPlayer.Register(new SummonOverflowCardInPlayVfx(pickCard, overflowIndex, resourceMgr, summonEffect));
            Register(paravfxPlayer);
           
        }
    }

    /// <summary>
    /// 全体的にずれてるっぽいのでダメージエフェクトと呼応するときするように変更(よわまってる)
    /// </summary>
    public class SummonCardShakeCameraVfx : SequentialVfxPlayer
    {
        public SummonCardShakeCameraVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
            {
                //場に変換
                BattlePlayerBase battlePlayer;
                battlePlayer = pickCard.SelfBattlePlayer;
                var phes = battlePlayer.BattleView.InPlayView.GetPositionInView(pickCard.BattleCardView, true);
                // The field set effect starts at the card's in-play slot position.
                pickCard.BattleCardView.m_BackGround.StartFieldSetEffect(phes);
            }));

            // カメラ指定
            Register(pickCard.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * (GetShakeCameraCost(pickCard) * 0.03f), 0.3f, 0f));
            // Shake strength is the cost times 0.03 on every axis over 0.3 s, so cost 5 gives
            // (0.15, 0.15, 0.15) and cost 0 gives no shake. ShakeComplete follows after a further
            // 0.3 s wait.
            Register(SequentialVfxPlayer.Create(WaitVfx.Create(0.3f),pickCard.BattleCardView.m_BattleCamera.ShakeComplete()));
        }

        private int GetShakeCameraCost(BattleCardBase card)
        {
            // A fixed use cost is used when its condition holds; otherwise the base cost is used.
            if (card.CheckConditionFixedUseCost(false))
            {
                return card.FixedUseCost;
            }
            return card.BaseParameter.Cost;
        }
    }
}
