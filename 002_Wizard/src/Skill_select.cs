using Wizard.Battle.View.Vfx;

public class Skill_select : SkillBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_select(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// 対象選択
    /// Parameter.target_cardsに何も入っていないとスキル発動しないので
    /// これを選択したが、何も選択できなかったら発動していない状態になる。
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    /// <filter>対象がないと発動しない</filter>
    public override VfxBase Start(CallParameter parameter)
    {
        // Changes no card state and returns no effect, so there is nothing for a Stop override to
        // undo.
        return NullVfx.GetInstance();
    }
}
