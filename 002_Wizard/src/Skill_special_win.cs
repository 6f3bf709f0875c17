/*
 * Plays a special win for each target card's own player. For each target it flags the opposing
 * player's Class card as destroyed by skill and queues the battle manager's PlaySpecialWin effect.
 * A highlight on those Class cards and the owner's activation voice play together before the
 * queued effects. In forecast mode nothing happens. During recovery the whole effect is also
 * stored on the network battle manager.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

public class Skill_special_win : SkillBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="skillPrm"></param>
    /// <param name="option"></param>
    public Skill_special_win(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    /// <summary>
    /// 完全攻撃 開始処理
    /// </summary>
    /// <param name="parameter">発動したスキル、ダメージ量、対象カードを含むパラメータ</param>
    /// <returns>ビジュアルエフェクト</returns>
    public override VfxBase Start(CallParameter parameter)
    {
        // シミュレータの場合は、バトルを集計で解決してかまわないので、ここでは何もしない
        if (BattleMgrBase.IsForecast)
        {
            return NullVfx.GetInstance();
        }

        SequentialVfxPlayer sulVfx = SequentialVfxPlayer.Create();
        IEnumerable<BattleCardBase> cards = parameter.targetCards;
        foreach (BattleCardBase card in parameter.targetCards)
        {
            // カードの破壊フラグ
            card.OpponentBattlePlayer.Class.FlagCardAsDestroyedBySkill();

            // バトルプレイヤーに登録したい
            sulVfx.Register(card.SelfBattlePlayer._battleMgr.PlaySpecialWin(card.SelfBattlePlayer));
        }

        // Built from the same targets, so it holds one opposing Class card per target, with
        // duplicates when several targets share a side.
        List<BattleCardBase> destroycardList = new List<BattleCardBase>();
        foreach (BattleCardBase card in cards)
        {
            destroycardList.Add(card.OpponentBattlePlayer.Class);
        }

        //完全攻撃のハイライト
        var vfx = ParallelVfxPlayer.Create(
            CreateSkillEffect(SkillPrm.resourceMgr, destroycardList),
            CreateSkillActivationVoiceVfx(SkillPrm.ownerCard)
        );
        // During recovery the manager is cast to NetworkBattleManagerBase and given its own
        // sequential player built from the same two parts.
        if (BattleMgrBase.GetIns().IsRecovery)
        {
            //完全攻撃の破壊演出を含めたVFX;
            var wholeVfx = SequentialVfxPlayer.Create(vfx, sulVfx);
            //バトルプレイヤーにこのVFXを登録しておく;
            NetworkBattleManagerBase battleMgr = (NetworkBattleManagerBase)BattleMgrBase.GetIns();
            battleMgr._specialWinVfx = wholeVfx;
        }

        // A new sequential player wraps the same highlight and win effects for the caller.
        return SequentialVfxPlayer.Create(vfx, sulVfx);
    }
}
