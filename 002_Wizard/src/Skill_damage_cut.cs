/*
 * Applies a damage-reduction buff to the target cards and removes it again when the skill stops or
 * a card loses its skills. The option's cut amount takes priority: the clipping value is used only
 * when no positive cut amount is given, so one instance handles one kind of reduction. Start gives
 * the effect through ProcessGiveAndDeprive, which records each target in the container list and
 * hooks a one-time handler on that card. Stop undoes the effect for every entry still in the list.
 * A card whose handler has already fired has left the list, so it is not deprived twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「ダメージ軽減」処理.  
/// </summary>
public class Skill_damage_cut : SkillBase {

    /// <summary>
    /// One entry per target that received the buff, pairing the card with its buff info; Stop and
    /// the lose-skill handlers both remove from it.
    /// </summary>
    private readonly List<BuffInfoContainer> _buffinfoContainer = new List<BuffInfoContainer>();
    private int _cutAmount;                             // ダメージカット量
    private int _cutClippingMax;                        // ダメージカットクリッピング値

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Skill_damage_cut(SkillParameter skillPrm, string option)
        : base(skillPrm, option) {
    }

    /// <summary>
    /// スキル効果を開始する.
    /// </summary>
    public override VfxBase Start(CallParameter parameter) {
        // A missing cut_amount reads as 0, which means no flat reduction; a missing cut_clipping
        // reads as int.MaxValue, which means no clipping.
        _cutAmount = this.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.cut_amount, 0);
        _cutClippingMax = this.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.cut_clipping, int.MaxValue);

        VfxBase attackVfx = NullVfx.GetInstance();
        // With cut_amount 2 and cut_clipping 5, only the flat cut of 2 is given, because the
        // clipping branch is an else.
        if (_cutAmount > 0) {
            // 攻撃軽減の処理
            attackVfx = this.ProcessGiveAndDeprive(parameter, c => c.SkillApplyInformation.GiveDamageCut(_cutAmount),
                                                             c => c.SkillApplyInformation.FourceDepriveDamageCut());
        }
        else if (_cutClippingMax != int.MaxValue) {
            // ｸﾘｯﾋﾟﾝｸﾞ軽減の処理
            attackVfx = this.ProcessGiveAndDeprive(parameter, c => c.SkillApplyInformation.GiveDamageMaxClipping(_cutClippingMax),
                                                             c => c.SkillApplyInformation.ForceDepriveDamageMaxClipping());

            // ﾊﾞﾄﾙﾛｸﾞ追加.
            if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) {
                // The log records the clipping value itself, for example 5, against every target.
                BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.DamageMaxClipping, _cutClippingMax);
            }
        }

        // スキルエフェクト
        return SequentialVfxPlayer.Create(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards), attackVfx); ;
    }

    /// <summary>
    /// スキル効果を終了する.
    /// </summary>
    public override VfxBase Stop() {
        // バフアイコン追加解除.
        base.Stop();

        // The undo mirrors the branch taken in Start, passing the same stored value back so each
        // card's reduction is removed by exactly the amount that was given.
        ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();
        if (_cutAmount > 0) {
            // ﾀﾞﾒｰｼﾞ軽減
            for (int i=0; i < _buffinfoContainer.Count; i++)
            {
                var c = _buffinfoContainer[i];
                vfxPlayer.Register(c._targetCard.SkillApplyInformation.DepriveDamageCut(_cutAmount));
                // The card's buff icon entry is removed together with the effect, so the displayed
                // buff matches the remaining reduction.
                c._targetCard.RemoveBuffInfo(c._buffInfo);
            }   
        }
        else if (_cutClippingMax > 0) {
            // ｸﾘｯﾋﾟﾝｸﾞ軽減
            for (int i=0; i < _buffinfoContainer.Count; i++)
            {
                var c = _buffinfoContainer[i];
                vfxPlayer.Register(c._targetCard.SkillApplyInformation.DepriveDamageMaxClipping(_cutClippingMax));
                c._targetCard.RemoveBuffInfo(c._buffInfo);
            }
        }

        // Clearing after the loop leaves the instance with no targets, so a later Stop deprives
        // nothing.
        _buffinfoContainer.Clear();
        return vfxPlayer;
    }

    /// <summary>
    /// スキル効果を反映する(即時).  
    /// AI向け.  
    /// </summary>
    public override void Apply(AIVirtualCard card) {
        // ﾀﾞﾒｰｼﾞ軽減.
        int damageCutAmount = this.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.cut_amount, 0);
        // For the AI the flat cut is added onto the virtual card's existing cut, so two skills
        // giving 1 and 2 leave a total of 3.
        card.damageCutAmount += damageCutAmount;
        // ｸﾘｯﾋﾟﾝｸﾞ軽減.
        int damageMaxClipping = this.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.cut_clipping, int.MaxValue);
        if (damageMaxClipping != int.MaxValue) {
            // The smaller cap wins: a card already clipped at 3 keeps 3 when this skill offers 5,
            // and drops to 2 when it offers 2.
            card.damageMaxClipping = Mathf.Min(card.damageMaxClipping, damageMaxClipping);
        }
    }

    /// <summary>
    /// 付与するﾊﾞﾌの効果名称を返す.
    /// </summary>
    /// <returns></returns>
    private string GetBuffText() {
        // In a virtual battle no buff text is built, and the empty string is passed to
        // AddBuffInfoIfNeeded.
        if (this.SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) {
            return string.Empty;
        }

        if (_cutAmount > 0) {
            return BattleLogUtility.BuildTextDamageCut(_cutAmount);
        }
        else if (_cutClippingMax > 0) {
            return BattleLogUtility.BuildTextGain(SkillGainType.DamageMaxClipping, this.SkillPrm.ownerCard, _cutClippingMax);
        }

        return string.Empty;
    }

    #region 共通仕様のメソッド.
    /// <summary>
    /// ﾀｰｹﾞｯﾄﾘｽﾄに渡されたｶｰﾄﾞに効果を付与し、  
    /// ﾌｨｰﾙﾄﾞから外れたときの剥奪処理を登録する.  
    /// </summary>
    private VfxBase ProcessGiveAndDeprive(CallParameter parameter, Func<BattleCardBase, VfxBase> giveFunc, Func<BattleCardBase, VfxBase> depriveFuncOnRemoveFromInPlay) {
        // The text is computed once, before the loop, so every target gets the same label.
        string text = GetBuffText();
        BuffInfo buff = null;

        // 付与
        ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();
        foreach (BattleCardBase c in parameter.targetCards) {
            BattleCardBase targetCard = c;
            VfxBase vfx = giveFunc(c);

            buff = this.AddBuffInfoIfNeeded(targetCard, text);

            // フィールドから外れたときに、バトル終了時と同じ処理を実行する.
            var contant = new BuffInfoContainer(targetCard, buff);
            _buffinfoContainer.Add(contant);
            // The handler reads the buff from its own container rather than from the shared buff
            // variable, which is overwritten on each loop pass. It also removes the container, so
            // a later Stop skips this card, and returns the forced-deprive effects for playback.
            targetCard.OnLoseSkillOneTime += () => {
                                                    targetCard.RemoveBuffInfo(contant._buffInfo);
                                                    _buffinfoContainer.Remove(contant);
                                                    return depriveFuncOnRemoveFromInPlay(targetCard);
                                                };
            vfxPlayer.Register(vfx);
        }

        // Give effects for all targets are registered in parallel; the caller plays them after the
        // skill effect.
        return vfxPlayer;
    }
    #endregion
}
