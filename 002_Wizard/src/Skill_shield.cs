/*
 * Gives each target card a shield of the kind named by the type option, and takes it back on Stop
 * or when a card loses the skill. Start adds a container holding the card, its buff and the shield
 * kind to a list that Stop also uses. It also hooks a one-time lose-skill handler that removes the
 * buff, drops that container and forcibly removes the shield of that kind. Stop removes the shield
 * from each remaining container using its stored kind. The highlight plays before the shield
 * effects, which all run together.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

public class Skill_shield : SkillBase
{
    /// <summary>
    /// Buffinfoをコンテナとして保持するクラス。
    /// </summary>
    public class BuffInfoShieldContainer : BuffInfoContainer
    {
        /// <summary>
        /// 付与対象種別。
        /// </summary>
        public string _shieldType;

        /// <summary>
        /// イニシャライザ。
        /// </summary>
        /// <param name="targetCard">対象カード。</param>
        /// <param name="buffInfo">BuffInfo。</param>
        /// <param name="shieldType">付与対象種別。</param>
        public BuffInfoShieldContainer(BattleCardBase targetCard, BuffInfo buffInfo, string shieldType) : base(targetCard, buffInfo)
        {
            // Stored per card so that Stop removes exactly the kind that was given.
            _shieldType = shieldType;
        }
    }

    // 対象カードをリストとして保持する
    private readonly List<BuffInfoShieldContainer> _buffinfoContainer = new List<BuffInfoShieldContainer>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_shield(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// シールド 開始処理
    /// <para>ダメージを無効にする 通常攻撃には効果がない</para>
    /// <para>発動スキルがあったら貫通する</para>
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // シールドのタイプ
        string shield_type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all");
        // Without a type option the shield is "all" and is logged as ShieldAll. Any other type is
        // logged as ShieldSkill.
        SkillGainType gainType = shield_type == "all" ? SkillGainType.ShieldAll : SkillGainType.ShieldSkill;
        // The gain text uses the gain type chosen above; a virtual battle gets empty text.
        string textGain = SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle ? string.Empty : BattleLogUtility.BuildTextGain(gainType, SkillPrm.ownerCard);
        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        foreach (BattleCardBase card in parameter.targetCards)
        {
            // The same shield_type string goes to GiveShield, to the container and to the
            // handler's forced removal, so all three use the same kind.
            VfxBase shieldVfx = card.SkillApplyInformation.GiveShield(shield_type);

            BattleCardBase targetCard = card;
            BuffInfo buff = AddBuffInfoIfNeeded(card, textGain);
            BuffInfoShieldContainer contant = new BuffInfoShieldContainer(targetCard, buff, shield_type);
            _buffinfoContainer.Add(contant);
            // The handler captures targetCard, buff, contant and shield_type; removing contant
            // keeps Stop from reverting this card again.
            card.OnLoseSkillOneTime += () =>
            {
                targetCard.RemoveBuffInfo(buff);
                _buffinfoContainer.Remove(contant);
                return targetCard.SkillApplyInformation.FourceDepriveShield(shield_type);
            };

            // 並列にセット
            returnParallelVfxPlayer.Register(shieldVfx);
        }

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle)
        {
            // The log entry uses the same gain type as the buff text, so an "all" shield is logged
            // as ShieldAll in both places.
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, gainType);
        }

        // The highlight over all targets plays first, then every shield effect at once.
        VfxBase sequentialVfxPlayer = SequentialVfxPlayer.Create(
            CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards),
            returnParallelVfxPlayer
        );
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// シールド 終了処理
    /// </summary>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Stop()
    {
        base.Stop();
        ParallelVfxPlayer returnParallelVfxPlayer = ParallelVfxPlayer.Create();
        foreach (BuffInfoShieldContainer container in _buffinfoContainer)
        {
            // Uses the non-forced DepriveShield with the stored kind; containers already handled
            // by a lose-skill handler are no longer listed.
            VfxBase provVfx = container._targetCard.SkillApplyInformation.DepriveShield(container._shieldType);
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            returnParallelVfxPlayer.Register(provVfx);
        }
        // Clearing the list means a later Stop has nothing left to revert unless Start runs again.
        _buffinfoContainer.Clear();
        return returnParallelVfxPlayer;
    }
}
