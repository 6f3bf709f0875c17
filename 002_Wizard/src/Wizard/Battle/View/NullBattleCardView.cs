/*
 * A card view that does no drawing, voice or resource work: its visual updates are empty, its
 * resource and icon operations return NullVfx, and its GameObject is a shared dummy object. Voice
 * info is one static NullReadOnlyVoiceInfo, created by the first instance and handed to later ones
 * until ReleaseSharedDummy clears it.
 */
using UnityEngine;

using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public class NullBattleCardView : BattleCardView
    {
        /// <summary>
        /// Shared by all instances and created lazily by the constructor, not once per card.
        /// </summary>
        private static NullReadOnlyVoiceInfo _dummyVoice = null;

        /// <summary>
        /// Always returns the VirtualCardDummyGameObject instance and discards any assignment, so
        /// base code that sets the object has no effect.
        /// </summary>
        public override GameObject GameObject { get { return VirtualCardDummyGameObject.GetInstance(); } protected set { } }

        public static void ReleaseSharedDummy()
        {
            // After this call, the next constructed instance creates a fresh voice info, while
            // views that are already initialized keep the reference they were given.
            _dummyVoice = null;
        }

        public NullBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
			if ( _dummyVoice == null )
			{
				_dummyVoice = new NullReadOnlyVoiceInfo();
			}
        }

        protected override IHandCostView CreateHandCostView(HandCostViewType type)
        {
            // Uses the null cost view, so cost updates routed through it do nothing.
            return new HandCostViewNull();
        }

		/// <summary>
		/// 独自描画コンポーネントのクリア
		/// </summary>
		public override void InitializeAttachedObjectDictionary()
		{

		}

		/// <summary>
		/// 音声情報は削除しても管理しやすいように、不在でもオブジェクトだけは用意しておく
		/// </summary>
        public override void InitializeVoiceInfo(int cardID)
        {
			// The cardID is not used; every instance receives the same shared voice info object
			// that exists at call time.
			VoiceInfo = _dummyVoice;
        }

        public override void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
        {

        }

        public override VfxBase LoadResource()
        {
            // Returning NullVfx rather than null lets callers register the result in vfx sequences
            // as usual.
            return NullVfx.GetInstance();
        }

        public override VfxBase UnloadResource()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        public override void ResetTemplate()
        {

        }

        public override void UpdateMovability()
        {

        }

        public override void HideCanPlayEffect()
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

        protected override void SetupVoiceObject()
        {

        }

        public override void SetVoiceFileCueName(string cueName)
        {

        }

        public override void PlayVoice(string voiceName)
        {

        }

        public override void StopVoice()
        {

        }

        public override void ShowInPlayFrameEffect(bool enable)
        {

        }

        public override void ShowInHandFrameEffect(bool enable)
        {

        }

        public override VfxBase RecoveryInPlay()
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase RecoveryInHand()
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase AddBattleCardIcon(string iconType, string iconFileName)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase DeleteBattleCardIcon(string iconType)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase LoadEvolveFrameEffect()
        {
            return NullVfx.GetInstance();
        }
    }
}
