/*
 * Builds the sequence that moves one card the player drew from its reveal into the hand. A
 * preparation step reparents the card under the player's card place and then either gives it to
 * the hand view or destroys it. A 0.3 s wait, a hand-info view update and a draw effect follow,
 * and the last step clears the card's on-draw flag. Whether the card is in HandCardList is checked
 * when the constructor runs, not when the steps play. The nested ChangePlayerHandCardParentVfx
 * does the same reparenting as a standalone one-shot step.
 */
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 手札に加える演出
/// </summary>
public class PlayerDrawCardToHandVfx : SequentialVfxPlayer
{
    const float CARD_OPEN_WAIT_TIME = 0.3f;//カードが開示されてから手札に加えるまでの待機時間(s)
    readonly BattleCardBase m_card;

    public PlayerDrawCardToHandVfx(BattleCardBase drawCard)
    {
        // Assigned before the Register calls because Prepare and OnHand read m_card while they
        // build their steps.
        m_card = drawCard;

        Register(Prepare());
        Register(WaitVfx.Create(CARD_OPEN_WAIT_TIME));
        // Registered whether or not the card stayed in hand, so it also runs for a card that
        // Prepare chose to destroy.
        Register(drawCard.BattleCardView.ShowHandCardInfo(false));
        Register(OnHand());
        Register(InstantVfx.Create(() =>
        {
            m_card.SetOnDraw(false);

        }));
    }
    /// <summary>
    /// 引いたカードを手札に加える準備Vfx
    /// </summary>
    /// <returns></returns>
    VfxBase Prepare()
    {
        SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();

        //見えるようにし、親を手札の親に指定する。
        //カードの親を手札の親に変更する。
        vfx.Register(InstantVfx.Create(() =>
        {
            //プレイヤー手札の親を持ってくる
            GameObject pCardPlace = BattleMgrBase.GetIns().PCardPlace;

            m_card.GameObject.SetActive(false);//ちらつき対策
            //プレイヤー手札の親に格納
            m_card.GameObject.transform.parent = pCardPlace.transform;
            //レイヤー指定
            MotionUtils.SetLayerAll(m_card.GameObject, 10);
            //おまじない
            m_card.GameObject.SetActive(true);
        }));

        // ドローしたカードが手札にあれば手札に加え、そうでなければ破棄する
        if (m_card.SelfBattlePlayer.HandCardList.Any(c => c == m_card))
        {

            // The hand view and HandControl receive the same BattleCardView in this one step, so
            // view and logic are linked at the same moment; only the sound is skipped during
            // recovery.
            vfx.Register(InstantVfx.Create(() =>
            {
                //SEを鳴らす
                if (!BattleMgrBase.GetIns().IsRecovery)
                {
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SET_CARD_TO_HAND);
                }
                //手札に加えるVFXを起動
                m_card.SelfBattlePlayer.BattleView.HandView.AddCardToView(m_card.BattleCardView, 0.3f);
                //Logicでつなげる
                m_card.SelfBattlePlayer.HandControl.AttachCardView(m_card.BattleCardView);
            }));
            return vfx;
        }

        // Reached only when the card is not in HandCardList; the reparent step registered above
        // still runs before the destroy step.
        vfx.Register(m_card.DestroyInHand());
        return vfx;

    }
    /// <summary>
    /// カードを引いたとき
    /// </summary>
    /// <returns></returns>
    VfxBase OnHand()
    {

        if (m_card.SelfBattlePlayer.HandCardList.Any(c => c == m_card))
        {
            // The draw effect and the cost refresh are both skipped in recovery; the effect copies
            // the card's position and rotation as they are when this step plays.
            return InstantVfx.Create(() =>
            {
                if (!BattleMgrBase.GetIns().IsRecovery)
                {
                    var obj = GameMgr.EffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_DRAW_2, m_card.GameObject.transform.position, (GameObject)null).GetGameObjIns();
                    obj.transform.rotation = m_card.GameObject.transform.rotation;
                    if (m_card.HasSkillFixedUseCost)
                    {
                        m_card.BattleCardView.UpdateCost(m_card.Cost);
                    }
                }
            });
        }
        // A card that is not in hand gets the shared no-op step, so the constructor's sequence
        // keeps the same five steps.
        return NullVfx.GetInstance();
    }
    /// <summary>
    /// カードの親を変更する。
    /// </summary>
    public class ChangePlayerHandCardParentVfx : VfxBase
    {
        readonly BattleCardView m_view;
        public ChangePlayerHandCardParentVfx(BattleCardView view)
        {
            m_view = view;
        }

        public override void Play()
        {
            base.Play();

            m_view.GameObject.SetActive(false);//ちらつき対策
            //プレイヤー手札の親に格納
            m_view.GameObject.transform.parent = BattleMgrBase.GetIns().PCardPlace.transform;
            //レイヤー指定
            MotionUtils.SetLayerAll(m_view.GameObject, 10);
            //おまじない
            m_view.GameObject.SetActive(true);

            // Ends inside Play, with no per-frame work.
            IsEnd = true;
        }
    }
}
