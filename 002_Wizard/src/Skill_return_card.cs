/*
 * Returns each target card to its owner's hand. The targets are split by side, and each side's
 * list is stored on its battle player. Each card then goes through its own player's card
 * management with the RETURN action, and these effects play together. A return animation follows
 * for cards not destroyed by skill. Outside virtual battles, the log records cards now in hand and
 * cards that died. The AI path simply sends the virtual card to hand.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_return_card : SkillBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_return_card(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// はねかえす開始処理
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // 味方・敵でグループ分け
        List<BattleCardBase> returnSelfList     = parameter.targetCards.Where(c => c.IsPlayer).ToList();
        // IsPlayer decides the side, so each card lands in the list that belongs to its own
        // player.
        List<BattleCardBase> returnOpponentList = parameter.targetCards.Where(c => !c.IsPlayer).ToList();
        // ##### 空撃ち対策の重要な処理なので、絶対に省かない #####
        SkillPrm.ownerCard.SelfBattlePlayer.ReturnList = returnSelfList;
        // Both players are set on every call, with an empty list for a side that has no targets,
        // so no player keeps a list from an earlier call.
        SkillPrm.ownerCard.OpponentBattlePlayer.ReturnList = returnOpponentList;

        ParallelVfxPlayer cardExtintionVfx = ParallelVfxPlayer.Create();

        // バトルプレイヤーに登録
        List<BattleCardBase> targetCards = new List<BattleCardBase>(returnSelfList.Count + returnOpponentList.Count);
        targetCards.AddRange(returnSelfList);
        targetCards.AddRange(returnOpponentList);

        // Own-side cards go through card management before opponent cards, in the order the list
        // was filled.
        for (int i = 0; i < targetCards.Count(); i++)
        {
            // カードのBattlePlayerABに登録
            // Vfx登録
            cardExtintionVfx.Register(
                targetCards[i].SelfBattlePlayer.CardManagement(
                    targetCards[i],
                    parameter.skillProcessor,
                    BattlePlayerBase.CARD_MANAGEMENT.RETURN
                    )
                );
        }

        // Vfx生成
        // 破壊でないカードを対象にする。
        List<BattleCardBase> returnSelfFilteredList = returnSelfList.Where(c => !c.isDestroyedBySkill).ToList();
        // Cards flagged as destroyed by skill are left out of the return animation, though they
        // still went through card management above.
        List<BattleCardBase> returnOpponentFilteredList = returnOpponentList.Where(c => !c.isDestroyedBySkill).ToList();
        ReturnCardVfx returnCardVfx = new ReturnCardVfx(returnSelfFilteredList, returnOpponentFilteredList, SkillPrm.resourceMgr);

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle)
        {
            // These filters run after card management, so they see each card's state after the
            // return: in hand, dead, or with banishDestroy set.
            BattleLogManager.GetInstance().AddLogSkillReturnCard(parameter.targetCards.Where(s => s.IsInHand).ToList(), this);
            BattleLogManager.GetInstance().AddLogSkillDeath(parameter.targetCards.Where(s => s.IsDead || s.deathTypes.banishDestroy == true).ToList(), this);
        }

        // All card management effects finish before the return animation starts.
        VfxBase returnVfxBase = SequentialVfxPlayer.Create(
            cardExtintionVfx,
            returnCardVfx
            );

        return returnVfxBase;
    }

    /// <summary>
    /// For AI simulation the virtual card goes straight to hand, with no side split, log or
    /// effects.
    /// </summary>
    public override void Apply(AIVirtualCard card)
    {
        card.ReturnToHand();
    }

}
