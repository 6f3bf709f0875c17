/*
 * Provides shared steps for evolve animations. One step updates the evolved card's attack and
 * health numbers in parallel. Another spawns a particle effect at the EP icon, tints it, flies it
 * along a randomly bent curve onto the card, and then waits. The EP icon lookup supplies the spawn
 * point for the trail.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 《進化》演出(新版)
    /// </summary>
    public abstract class EvolveVfxBase : SequentialVfxPlayer
    {
        /// <summary>
        /// 進化体のスキル効果
        /// </summary>
        protected VfxBase RefreshAttackAndHealthAfterEvolve(BattleCardBase evolvedCard)
        {
            // スキル変化反映（全数字）
            return ParallelVfxPlayer.Create(
                // 攻撃力
                new RefreshAttackVfx(evolvedCard.BattleCardView, evolvedCard.Atk, evolvedCard.MaxAtk,
                    evolvedCard.BaseAtk, forceUpdate: true),
                // 体力
                new RefreshHealthVfx(evolvedCard.BattleCardView, evolvedCard.Life, evolvedCard.MaxLife,
                    evolvedCard.BaseMaxLife));
        }

        /// <summary>
        /// 進化体演出用の移動エフェクト生成
        /// </summary>
        protected VfxBase CreateEvolveTrailEffect(BattleCardBase evolvedCard)
        {
            return SequentialVfxPlayer.Create(
                // 進化体演出用の移動エフェクト生成
                InstantVfx.Create(() =>
                {
                    // The trail takes the skill color when any "not consumed" EP modifier held by
                    // the card owner's class matches this card, and the normal color otherwise.
                    Color evolveTrailColor = evolvedCard.SelfBattlePlayer.Class.SkillApplyInformation.NotConsumEpModifierInfoList.Any(s => s.CheckNotConsumedCard(evolvedCard)) ? Global.EVOLVE_TRAIL_COLOR_SKILL : Global.EVOLVE_TRAIL_COLOR_NORMAL;

                    Vector3 epPanelPos = GetEpPanelPosition(evolvedCard);
                    
                    // Random.value lies in 0 to 1, so the angle falls anywhere from 0 to 360
                    // degrees.
                    float deg = UnityEngine.Random.value * 360f;
                    
                    GameObject exGameObj = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_SET_4, epPanelPos).GetGameObjIns();
                    MotionUtils.ChangeParticleSystemColor(exGameObj, evolveTrailColor);

                    // The control point lies on a unit circle around the world origin, so the
                    // curve bends a different way each time; for example, 90 degrees gives (0, 1,
                    // 0).
                    Vector3 controlPos = Vector3.zero + new Vector3(Mathf.Cos(deg / 180f * Mathf.PI), Mathf.Sin(deg / 180f * Mathf.PI), 0f);
                    // The curve starts at the spawned effect's position, which is the EP icon, and
                    // ends at the card view's position.
                    Vector3[] path = MotionUtils.GetBezierQuad(exGameObj.transform.position, controlPos, evolvedCard.BattleCardView.Transform.position);

                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BATTLE_EVOLVE);
                    // The move takes 0.4 seconds, and the 0.5 second wait that follows lets the
                    // trail land before the next step in the sequence runs.
                    iTween.MoveTo(exGameObj, iTween.Hash("path", path, "time", 0.4f, "easetype",
                        iTween.EaseType.easeInQuad));
                }),
                WaitVfx.Create(0.5f));
        }

        /// <summary>
        /// 《EP》の位置を取得
        /// </summary>
        protected Vector3 GetEpPanelPosition(BattleCardBase evolvedCard)
        {
            return evolvedCard.SelfBattlePlayer.BattleView.EpPanel.transform.FindChild("EpIcon").gameObject.transform.position;
        }
    }
}
