/*
 * Builds the step-by-step animation for a card's normal attack. First the attacker flashes and
 * spins, then the attack effect loads, and finally an effect travels from the attacker toward the
 * target. During recovery the constructor returns before registering anything, so the sequence is
 * empty. When the SHOW_BATTLE_EFFECT preference reads false, the card's own master-data effect,
 * sound, timing and movement are used; otherwise the fixed constants below are used. The local
 * effectBattle is shared between two steps: the load step fills it in, and the delayed setup step
 * reads it. That is why the load step must come before the setup step.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>カード攻撃（通常攻撃）Vfx</summary>
public class AttackVfx : SequentialVfxPlayer
{
    /// <summary>
    /// Fixed effect, sound, engine, movement and timing used in place of the card's own attack data
    /// when the preference check selects the fixed set.
    /// </summary>
    private const string INSTANT_ATTACK_EFFECT_PATH = "btl_common_attack_1";
    private const string INSTANT_ATTACK_EFFECT_SE = "se_btl_common_attack_1";
    private const EffectMgr.EngineType INSTANT_ATTACK_EFFECT_ENGINETYPE = EffectMgr.EngineType.SHURIKEN;
    private const EffectMgr.MoveType INSTANT_ATTACK_MOVE_TYPE = EffectMgr.MoveType.DIRECT;
    /// <summary>
    /// This also serves as the delay before the spin and before the color fade back to white, so
    /// all three start after the same 0.1 seconds.
    /// </summary>
    private const float INSTANT_ATTACK_TIME = 0.1f;

    /// <summary>カード攻撃（通常攻撃）Vfxのコンストラクタ</summary>
    /// <param name="attackCardView">攻撃側のView</param>
    /// <param name="attackTargetCardView">攻撃対象のView</param>
    /// <param name="isPlayer">プレイヤーの攻撃か</param>
    public AttackVfx(
        BattleCardView attackCardView,
        BattleCardView attackTargetCardView,
        bool isPlayer,
        Wizard.Battle.Resource.IBattleResourceMgr resourceMgr
    )
    {
        // When returning here, no steps are registered and the sequence has nothing to play.
        if (BattleMgrBase.GetIns().IsRecovery)
        {
            // 再チェック時
            return;
        }

        // This stays null until the load step's callback assigns the loaded effect.
        EffectBattle effectBattle = null;

        this.Register<InstantVfx>(InstantVfx.Create(() =>
        {
            this.PlayAttackColorFlash(attackCardView);
            // iTween RotateBy counts whole turns, so y = 1 is one full local turn over 0.5
            // seconds, starting after the 0.1-second delay.
            iTween.RotateBy(attackCardView.CardWrapObject, iTween.Hash("y", 1f, "time", 0.5f, "delay", INSTANT_ATTACK_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        }));

        CardMaster.CardParameter baseParams = attackCardView.CardInfo.BaseParameter;

        string effectPath;
        string sePath;
        float attackTime;
        EffectMgr.EngineType engineType;
        EffectMgr.MoveType moveType;
        // 簡易演出設定
        if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT))
        {
            effectPath = baseParams.AtkEffectPath;
            sePath = baseParams.AtkSe;
            attackTime = baseParams.AtkTime;
            engineType = baseParams.AtkEffectEnginType;
            moveType = baseParams.AtkMoveType;
        }
        else
        {
            effectPath = INSTANT_ATTACK_EFFECT_PATH;
            sePath = INSTANT_ATTACK_EFFECT_SE;
            attackTime = INSTANT_ATTACK_TIME;
            engineType = INSTANT_ATTACK_EFFECT_ENGINETYPE;
            moveType = INSTANT_ATTACK_MOVE_TYPE;
        }

        // This loads the chosen effect and sound, then hands the loaded instance to the callback,
        // which stores it in effectBattle.
        this.Register<SkillBase.WaitEffectLoadVfx>(new SkillBase.WaitEffectLoadVfx(effectPath, engineType, sePath, resourceMgr, eb => effectBattle = eb));
        // DelaySetupVfx builds the attack effect only when this step is reached, so it sees the
        // effectBattle assigned by the load step above rather than the initial null.
        this.Register<DelaySetupVfx>(new DelaySetupVfx(() =>
        {
            return new AttackEffectBattleVfx(
                effectBattle,
                attackCardView,
                attackCardView.CardWrapObject.transform.position,
                resourceMgr,
                () => attackTargetCardView.CardWrapObject.transform.position,
                moveType,
                0f,
                attackTime,
                isPlayer
            );
        }));
    }

    /// <summary>攻撃色表示Vfx再生</summary>
    /// <param name="attackCardView">攻撃側のView</param>
    private void PlayAttackColorFlash(BattleCardView attackCardView)
    {
        var targetWrapObj = attackCardView.GetCardMeshGameObject();
        // This starts the shared attack effect at the attacker's wrap position, alongside the
        // color change below.
        GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_ATTACK_1, attackCardView.CardWrapObject.transform.position, null);

        // A time of 0 snaps the card mesh straight to a yellow tint.
        iTween.ColorTo(targetWrapObj, iTween.Hash("color", new Color(1.0f, 1.0f, 0.25f, 1.0f), "time", 0.0f));
        // After the common 0.1-second delay, the tint fades back to white over 0.2 seconds.
        iTween.ColorTo(targetWrapObj, iTween.Hash("color", Color.white, "time", 0.2f, "delay", INSTANT_ATTACK_TIME));
    }
}
