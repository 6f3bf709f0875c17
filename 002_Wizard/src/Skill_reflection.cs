/*
 * Grants reflection of a target kind, read from the skill option, to each target card, and takes
 * it back when the skill stops or when a single card loses the skill. Start records every grant in
 * a container list that Stop also uses. Start also hooks a one-time lose-skill handler per card
 * that removes that card's own entry, so Stop reverts only the cards still listed. With no target
 * option, nothing is granted and an empty effect is returned.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 反射を付与する
/// </summary>
public class Skill_reflection : SkillBase
{
    /// <summary>
    /// Buffinfoをコンテナとして保持するクラス。
    /// </summary>
    public class BuffInfoReflectionContainer : BuffInfoContainer
    {
        /// <summary>
        /// 反射対象種別。
        /// </summary>
        public string _reflectionTarget;

        /// <summary>
        /// イニシャライザ。
        /// </summary>
        /// <param name="targetCard">対象カード。</param>
        /// <param name="buffInfo">BuffInfo。</param>
        /// <param name="reflectionTarget">反射対象種別。</param>
        public BuffInfoReflectionContainer(BattleCardBase targetCard, BuffInfo buffInfo, string reflectionTarget) : base(targetCard, buffInfo)
        {
            // Kept so that Stop passes DepriveReflection the same kind that GiveReflection
            // received.
            _reflectionTarget = reflectionTarget;
        }
    }

    /// <summary>
    /// Holds every grant still in force from Start; entries leave through a card's lose-skill
    /// handler or when Stop clears the list.
    /// </summary>
    private readonly List<BuffInfoReflectionContainer> _buffInfoContainerList = new List<BuffInfoReflectionContainer>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_reflection(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// スキルの開始正順
    /// </summary>
    /// <param name="callParameter"></param>
    /// <returns></returns>
    public override VfxBase Start(CallParameter callParameter)
    {
        string reflectionTarget = OptionValue.GetString(SkillFilterCreator.ContentKeyword.target, string.Empty);

        var vfxPlayer = ParallelVfxPlayer.Create();

        // An option with no target key falls back to string.Empty, so no card gets reflection and
        // no effect plays.
        if (reflectionTarget == string.Empty)
        {
            return NullVfx.GetInstance();
        }

        foreach (var targetCard in callParameter.targetCards)
        {
            vfxPlayer.Register(targetCard.SkillApplyInformation.GiveReflection(reflectionTarget));
            // The buff gets empty gain text, unlike the rush, shield and sneak skills in this
            // document, which pass log text.
            var buff = AddBuffInfoIfNeeded(targetCard, string.Empty);
            BuffInfoReflectionContainer container = new BuffInfoReflectionContainer(targetCard, buff, reflectionTarget);
            _buffInfoContainerList.Add(container);
            // The handler uses the forced deprive call and drops this card's container, so a later
            // Stop does not revert the same card a second time.
            targetCard.OnLoseSkillOneTime += () =>
            {
                targetCard.RemoveBuffInfo(buff);
                _buffInfoContainerList.Remove(container);
                return targetCard.SkillApplyInformation.ForceDepriveReflection();
            };
        }

        // The skill highlight plays first, then all the reflection effects together.
        return SequentialVfxPlayer.Create(
            CreateSkillEffect(SkillPrm.resourceMgr, callParameter.targetCards),
            vfxPlayer
        );
    }

    /// <summary>
    /// スキルの終了
    /// </summary>
    /// <returns></returns>
    public override VfxBase Stop()
    {
        base.Stop();
        var vfxPlayer = ParallelVfxPlayer.Create();
        foreach (var i in _buffInfoContainerList)
        {
            // Uses the non-forced deprive with the recorded kind, while the lose-skill handler
            // uses ForceDepriveReflection.
            var v = i._targetCard.SkillApplyInformation.DepriveReflection(i._reflectionTarget);
            i._targetCard.RemoveBuffInfo(i._buffInfo);
            vfxPlayer.Register(v);
        }
        _buffInfoContainerList.Clear();
        return vfxPlayer;
    }
}
