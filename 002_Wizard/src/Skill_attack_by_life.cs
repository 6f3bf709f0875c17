/*
 * Gives each target card the attack-by-life state, playing the skill effect first and then every
 * card's state VFX in parallel. Each target is tracked in a list. When a target loses its one-time
 * skills, its handler drops it from the list and force-removes the state. Stop therefore deprives
 * only the cards still tracked, then empties the list.
 */
using CardDataListAccess;
using System.Collections.Generic;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// SkillBase の実装クラス
/// </summary>
public class Skill_attack_by_life : SkillBase
{
    private readonly List<BattleCardBase> m_targetCardList = new List<BattleCardBase>();

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm">スキルパラメータ</param>
    /// <param name="option"></param>
    public Skill_attack_by_life(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

	#endregion

    #region パブリックメソッド

    /// <summary>
    /// 発動初回のみ必要な各種処理をここで記述する
    /// 映像の再生が必要な場合はVFXクラスのインスタンスを返す
    /// </summary>
    public override VfxBase Start(CallParameter parameter)
    {
        var vfxParallel = ParallelVfxPlayer.Create();
        foreach (var card in parameter.targetCards)
        {
            // The returned VFX is collected now but only runs after the skill effect, in the
            // sequence built below.
            var vfxBase = card.SkillApplyInformation.GiveAttackByLife();

            var targetCard = card;
            targetCard.OnLoseSkillOneTime += delegate
            {
                m_targetCardList.Remove(targetCard);
                // This handler uses the forced removal, not the DepriveAttackByLife that Stop
                // uses.
                return targetCard.SkillApplyInformation.FourceDepriveAttackByLife();
            };

            m_targetCardList.Add(card);

            vfxParallel.Register(vfxBase);
        }
        var vfxSequential = SequentialVfxPlayer.Create();
        vfxSequential.Register(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        vfxSequential.Register(vfxParallel);
        return (vfxSequential);
    }

    public override VfxBase Stop()
    {
        // The VFX from base.Stop is discarded, and only the deprive VFX are returned.
        base.Stop();
        var processor = ParallelVfxPlayer.Create();
        foreach (var card in m_targetCardList)
        {
            var vfxBase = card.SkillApplyInformation.DepriveAttackByLife();
            processor.Register(vfxBase);
        }
        m_targetCardList.Clear();
        return (processor);
    }

	#endregion
}
