/*
 * Makes each target card's destruction and return to hand end in banishment while the skill is
 * active. Start raises two counters on each card and keeps the target list, and Stop lowers the
 * same two counters for those cards. No lose-skill hook is set, so the counts stay raised until
 * Stop runs.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

public class Skill_remove_by_banish : SkillBase
{
    /// <summary>
    /// 対象カード
    /// </summary>
    private List<BattleCardBase> _target;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_remove_by_banish(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// 破壊無効開始処理
    /// </summary>
    /// <param name="parameter">call parameter.</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // ToList makes a separate list, so Stop walks the cards chosen here even if the call
        // parameter's sequence changes later.
        _target = parameter.targetCards.ToList();

        for (int i = 0; i < _target.Count; i++)
        {
            BattleCardBase targetCard = _target[i];
            targetCard.SkillDestroyToBanishCount++;
            targetCard.SkillReturnToBanishCount++;
        }

        // 空のエフェクト
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// 破壊無効終了処理
    /// </summary>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Stop()
    {
        // Each decrement matches one increment from Start on the same card.
        for (int i = 0; i < _target.Count; i++)
        {
            BattleCardBase targetCard = _target[i];
            targetCard.SkillDestroyToBanishCount--;
            targetCard.SkillReturnToBanishCount--;
        }

        // ターゲットリストを空にする
        _target.Clear();

        // 空のエフェクト
        return NullVfx.GetInstance();
    }
}
