/*
 * A field card view whose GameObject is the shared dummy object and whose parameter, icon, frame
 * effect and voice setup calls do nothing; members it does not override, such as LoadResource,
 * keep the FieldBattleCardView behaviour.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public class NullFieldBattleCardView : FieldBattleCardView
    {
        public override GameObject GameObject { get { return VirtualCardDummyGameObject.GetInstance(); } }

        /// <summary>
        /// The FieldBattleCardView constructor still runs and sets playVoiceOnDeath to true.
        /// </summary>
        public NullFieldBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {

        }

        public override void UpdateMovability()
        {

        }

        public override void HideCanPlayEffect()
        {

        }

        public override void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
        {

        }

        public override void ShowInPlayFrameEffect(bool enable)
        {

        }

        public override void ShowInHandFrameEffect(bool enable)
        {

        }

        protected override void SetupVoiceObject()
        {
        }

        /// <summary>
        /// This override is empty, so no chant count removal vfx is queued and no cost label is
        /// touched.
        /// </summary>
        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
        }

        public override void UpdateOffence(int offence)
        {

        }

        public override void UpdateLife(int life)
        {

        }

        public override void UpdateCost(int cost)
        {

        }
        
    }
}
