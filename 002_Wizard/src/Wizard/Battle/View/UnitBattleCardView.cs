/*
 * Card view for unit cards. It loads, in parallel, the base view's resources, the card material
 * (applied to the card mesh once loaded), the attack effect with its sound, an optional evolution
 * sound, and one effect per evolution skill. Unloading mirrors the effect loads by lowering the
 * reference count of the attack effect and of each evolution skill effect. This happens only when
 * resources were loaded. Attack and life values are written to both the evolved and the normal
 * labels. The attack-finished marker is created once on first use and then only shown or hidden.
 */
namespace Wizard.Battle.View
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UI;
    using Battle.View.Vfx;
	using Cute;
	using ResourcesManager = Cute.ResourcesManager;

    /// <summary>表示ビュー</summary>
    public class UnitBattleCardView : BattleCardView
    {
        public UnitBattleCardView(BuildInfo buildInfo)
        : base(buildInfo)
        {
        }

        /// <summary>
        /// The cardID argument is ignored; the voice info is keyed by the card's own CardId.
        /// </summary>
        public override void InitializeVoiceInfo(int cardID)
        {
            this.VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfo(this.CardInfo.CardId);
        }

        /// <summary>再表示時とか用に準備のために非同期でリソースをロード開始するVfx</summary>
        public override VfxBase LoadResource()
        {
            VfxBase baseVfx = base.LoadResource();

            // The loads do not depend on each other, so they run in parallel, and the whole step
            // ends when all of them end.
            var vfxPlayer = ParallelVfxPlayer.Create();
            vfxPlayer.Register<VfxBase>(baseVfx);

            CardMaster.CardParameter baseParams = this.CardInfo.BaseParameter;

            // カードメッシュロード
            var vfx1 = this._resourceMgr.LoadAsset(baseParams.NormalCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, () =>
            {
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(
                    baseParams.NormalCardId,
                    Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial,
                    false);
                cardMaterial.shader = Shader.Find(cardMaterial.shader.name); // こうしないとシェーダが切り替わらないバグがでる

                // CardObj is looked up inside the callback, when the load completes.
                var parentObj = this.GameObject.transform.FindChild("CardObj");
                UnitCardCreator.SetupUnitCardMaterialToCardMesh(parentObj, baseParams, cardMaterial);
            });
            vfxPlayer.Register<VfxBase>(vfx1);

            // キャラ攻撃Effectロード
            var effectPath = baseParams.AtkEffectPath;
            var assetBundlePath = ResourcesManager.GetAssetTypePath(
                effectPath,
				Cute.ResourcesManager.AssetLoadPathType.Effect2D,
                true
            );
            var vfx3 = this._resourceMgr.LoadEffectBattle(
                assetBundlePath,
                effectPath,
                baseParams.AtkSe
            );
            vfxPlayer.Register<VfxBase>(vfx3);

            // Only the first entry of EvolSePath is loaded, as "s/" + name + ".acb". An empty
            // array skips this step.
            if (0 < baseParams.EvolSePath.Length)
            {
                //進化SE読み込み
                var vfx4 = this._resourceMgr.LoadAsset("s/" + baseParams.EvolSePath[0] + ".acb");
                vfxPlayer.Register<VfxBase>(vfx4);
            }

            // EvoSkillSe is indexed with the same i, so it must hold at least as many entries as
            // EvoSkillEffectPath.
            for (int i = 0, length = baseParams.EvoSkillEffectPath.Length; i < length; ++i)
            {
                var evoPath = baseParams.EvoSkillEffectPath[i];
                var evoAssetBundlePath = ResourcesManager.GetAssetTypePath(
                    evoPath,
					Cute.ResourcesManager.AssetLoadPathType.Effect2D,
                    true
                );
                var sePath = baseParams.EvoSkillSe[i];
                var vfx5 = this._resourceMgr.LoadEffectBattle(
                    evoAssetBundlePath,
                    evoPath,
                    sePath
                );
                vfxPlayer.Register<VfxBase>(vfx5);
            }

            return vfxPlayer;
        }

        public override VfxBase UnloadResource()
        {
            VfxBase baseVfx = base.UnloadResource();

            // ロードを行っていない場合は無視
            if (!this.IsLoadResorces)
            {
                return baseVfx;
            }

            var vfxPlayer = ParallelVfxPlayer.Create();
            vfxPlayer.Register<VfxBase>(baseVfx);

            CardMaster.CardParameter baseParams = this.CardInfo.BaseParameter;

            // キャラ攻撃Effect開放
            var vfx3 = this._resourceMgr.DecrementEffectBattleRefCount(baseParams.AtkEffectPath);
            vfxPlayer.Register<VfxBase>(vfx3);

            // This loop walks the same EvoSkillEffectPath array as the load loop, so each loaded
            // evolution effect gets one decrement.
            for (int i = 0, length = baseParams.EvoSkillEffectPath.Length; i < length; ++i)
            {
                var evoPath = baseParams.EvoSkillEffectPath[i];
                var vfx4 = this._resourceMgr.DecrementEffectBattleRefCount(evoPath);
                vfxPlayer.Register<VfxBase>(vfx4);
            }

            return vfxPlayer;
        }

        public override void ForceHideAttackIcon()
        {
            // The icon animations may be absent, in which case nothing happens.
            if (this.BattleCardIconAnimations != null)
            {
                this.BattleCardIconAnimations.StopAttackEffect();
            }
        }

        public override GameObject GetInPlayFrameEffect()
        {
            // The evolved frame is chosen when the evolved field mesh is active; otherwise the
            // normal frame is used.
            GameObject frameEffect = this.CardTemplate.FieldEvolMeshTemp.gameObject.activeSelf ? this.CardTemplate.FrameEffectEvolve : this.CardTemplate.FrameEffectNormal;
            return frameEffect;
        }

        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
            // The base class always gets false for isRecovery. On recovery, this override writes
            // the hand labels itself, then updates the field labels through the overrides below.
            base.UpdateParameterView(offence, life, cost, name, isOnField, false);
            if (isRecovery)
            {
                this._handParameter._attackLabel.text = offence.ToString();
                this._handParameter._lifeLabel.text = life.ToString();
                this._handParameter._costLabel.text = cost.ToString();
            }
            this.UpdateOffence(offence);
            this.UpdateLife(life);
            this.UpdateCost(cost);
        }

        public override void UpdateOffence(int offence)
        {
            // The offence value goes to both the evolved and the normal attack labels so they stay
            // in sync whichever mesh is shown.
            this.CardTemplate.AtkLabelTemp.text = offence.ToString();
            this.CardTemplate.NormalAtkLabelTemp.text = offence.ToString();
        }

        public override void UpdateLife(int life)
        {
            // The life value goes to both the evolved and the normal life labels.
            this.CardTemplate.LifeLabelTemp.text = life.ToString();
            this.CardTemplate.NormalLifeLabelTemp.text = life.ToString();
        }

        public override void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
        {
            // The same tiling and offset go to material slot 1 of both the NormalField and
            // EvolField renderers. In Unity, reading renderer.materials gives per-renderer
            // material instances, so shared materials are left unchanged.
            Transform cardObj = this.GameObject.transform.FindChild("CardObj");
            var renderer = cardObj.transform.FindChild("NormalField").GetComponent<MeshRenderer>();
            var evolRenderer = cardObj.transform.FindChild("EvolField").GetComponent<MeshRenderer>();
            renderer.materials[1].mainTextureScale = tilling;
            renderer.materials[1].mainTextureOffset = offset;
            evolRenderer.materials[1].mainTextureScale = tilling;
            evolRenderer.materials[1].mainTextureOffset = offset;
        }

        public override VfxBase ShowAttackFinished()
        {
            // The marker appears only for the player's own cards; for the opponent an empty
            // animation is returned.
            if (!this.CardInfo.IsPlayer)
            {
                return NullVfx.GetInstance();
            }

            Action action = () =>
            {
                // The marker is created on first use and reused after that, so later calls only
                // activate it.
                if (this._attackFinished == null)
                {
                    var instantiatedObject = new List<GameObject>();
                    // The prefab is loaded before Get is called for the same path.
                    GameMgr.PrefabMgrIns().Load("UI/Battle/AttackFinished");
                    this._attackFinished = GameObject.Instantiate(GameMgr.PrefabMgrIns().Get("UI/Battle/AttackFinished")) as GameObject;
                    instantiatedObject.Add(this._attackFinished);
                    UIManager.GetInstance().AttachAtlas(instantiatedObject, true);
                    // After the marker is attached, its local transform is reset to a -0.1 z
                    // offset with no rotation and unit scale.
                    this.AttachChild("AttackFinished", this._attackFinished, false);

                    this._attackFinished.transform.localPosition = new Vector3(0, 0, -0.1f);
                    this._attackFinished.transform.localEulerAngles = Vector3.zero;
                    this._attackFinished.transform.localScale = new Vector3(1, 1, 1);
                }
                this._attackFinished.SetActive(true);
            };

            return InstantVfx.Create(action);
        }

        public override void HideAttackFinished()
        {
            // If the marker was never created, this does nothing.
            if (this._attackFinished != null)
            {
                this._attackFinished.SetActive(false);
            }
        }

        /// <summary>
        /// Restores the attack and life labels to the given base values with white text and their
        /// default outline colors, and sets the cost, before the base reset runs.
        /// </summary>
        public override VfxBase ResetCardView(CardMaster.CardParameter baseParameter)
        {
            this.UpdateCostWithoutFixedUse(baseParameter.Cost);
            this.UpdateOffence(baseParameter.Atk);
            this.CardTemplate.AtkLabelTemp.color = Color.white;
            this.CardTemplate.NormalAtkLabelTemp.color = Color.white;
            this.CardTemplate.AtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            this.CardTemplate.NormalAtkLabelTemp.effectColor = Global.CARD_LABEL_FRAME_ATTACK_COLOR;
            this.UpdateLife(baseParameter.Life);
            this.CardTemplate.LifeLabelTemp.color = Color.white;
            this.CardTemplate.NormalLifeLabelTemp.color = Color.white;
            this.CardTemplate.LifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;
            this.CardTemplate.NormalLifeLabelTemp.effectColor = Global.CARD_LABEL_FRAME_HEALTH_COLOR;
            return base.ResetCardView(baseParameter);
        }
    }
}
