using System;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// What the battle and its effects see of a card's view.
	/// </summary>
	public interface IBattleCardView
	{
		AttackSelectControl.AttackPair CurrentAttackPairCardIsInvolvedIn { get; }
		bool IsCardInvolvedInAttack { get; }
		IReadOnlyBattleCardInfo CardInfo { get; }
		BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; }
		IReadOnlyVoiceInfo VoiceInfo { get; }
		GameObject GameObject { get; }
		GameObject CardWrapObject { get; }
		Transform Transform { get; }
		CardTemplate CardTemplate { get; }
		BoxCollider Collider { get; }
		BattleCardIconAnimations BattleCardIconAnimations { get; }
		Func<bool> GetIsOnMove { get; }
		bool IsNullView { get; }
		Vector3 ForecastIconPosition { get; }
		Vector3 ForecastIconScale { get; }
		float OriginalRootYPosition { get; }
		bool InPlayModelActive { get; set; }
		BattleCamera m_BattleCamera { get; }
		BackGroundBase m_BackGround { get; }
		GameObject _handParameterInfo { get; }
		GameObject _attackFinished { get; }
		HandParameter HandParam { get; }

		void InitializeAttachedObjectDictionary();
		void InitializeVoiceInfo(int cardID);
		void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills);
		VfxBase LoadResource();
		VfxBase UnloadResource();
		void ResetTemplate();
		bool HasChild(string objectName);
		GameObject GetChild(string objectName);
		void AttachChild(string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false);
		void ReserveAttachChild(string objectName);
		bool HasReservedAttachChild(string objectName);
		GameObject DetachChild(string objectName);
		void DestroyChild(string objectName);
		void UpdateMovability();
		void HideCanPlayEffect();
		void UpdateInPlayCanAttackEffect(bool isCardUnableToAttackClass);
		void ShowInPlayFrameEffect(bool enable);
		void ShowInHandFrameEffect(bool enable);
		void ForceHideAttackIcon();
		GameObject GetCardMeshGameObject();
		GameObject GetInPlayFrameEffect();
		VfxBase ResetCardView(CardMaster.CardParameter baseParameter);
		void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false);
		void UpdateOffence(int offence);
		void UpdateLife(int life);
		void UpdateCost(int cost);
		void UpdateCostWithoutFixedUse(int cost);
		void InitCostViewAnim();
		void SetCostLabelEnable(bool isEnable);
		void SetTillingAndOffset(Vector2 tilling, Vector2 offset);
		void SetVoiceFileCueName(string cueName);
		void PlayVoice(string voiceName);
		void StopVoice();
		VfxBase RecoveryInPlay();
		VfxBase RecoveryInHand();
		VfxBase ShowHandCardInfo(bool isRecovery = false);
		void HideHandCardInfo();
		VfxBase ShowAttackFinished();
		VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection);
		VfxBase ShowBattleCardIcon();
		VfxBase HideBattleCardIcon();
		VfxBase AddBattleCardIcon(string iconType, string iconFileName);
		VfxBase DeleteBattleCardIcon(string iconType);
		void HideAttackFinished();
		VfxBase LoadEvolveFrameEffect();
		void InitHandParameter();
		void UpdateCostViewStrategy(bool isForceUpdate = false);
		void InitHandParameterIconPos(HandParameter.IconLayout layout);
	}
}
