/*
 * Card view for spell cards. Resources load in a fixed order: the base view's resources, the
 * spell's card material, the rarity material, and then a final step that applies these materials
 * to every LOD of the Skill object. Offence and life updates do nothing for this view, and a
 * parameter refresh shows only the cost. The order is needed because the final step looks up
 * materials that only exist once the earlier load steps have finished.
 */
namespace Wizard.Battle.View
{
    using UnityEngine;
    using UI;
    using Battle.View.Vfx;
	using Cute;
	using ResourcesManager = Cute.ResourcesManager;

    /// <summary>スペルカード表示ビュー</summary>
    public class SpellBattleCardView : BattleCardView
    {
        public SpellBattleCardView(BuildInfo buildInfo)
        : base(buildInfo)
        {
        }

        public override void InitializeVoiceInfo(int cardID)
        {
            // The cardID argument is ignored; the voice info is keyed by the card's own CardId.
            this.VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfo(this.CardInfo.CardId);
        }

        /// <summary>再表示時とか用に準備のために非同期でリソースをロード開始するVfx</summary>
        public override VfxBase LoadResource()
        {
            VfxBase baseVfx = base.LoadResource();

            // The steps are sequential rather than parallel because the last step reads materials
            // loaded by the steps before it.
            var vfxPlayer = SequentialVfxPlayer.Create();
            vfxPlayer.Register<VfxBase>(baseVfx);

            var baseParams = this.CardInfo.BaseParameter;

            // The CardObj child is looked up when LoadResource is called, not when the final step
            // plays.
            var parentObj = this.GameObject.transform.FindChild("CardObj");

            var cardMaterialResourceName = baseParams.NormalCardId.ToString();
            var materialPath = ResourcesManager.GetAssetTypePath(
                cardMaterialResourceName,
				Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial,
                false
            );
            vfxPlayer.Register<WaitLoadResourceVfx>(new WaitLoadResourceVfx(new[] { materialPath }));
            vfxPlayer.Register<VfxBase>(this._resourceMgr.LoadRerityMaterial(true, true, baseParams.Rarity));

            vfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                var cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(baseParams.NormalCardId,
                    Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial,
                    false);
                cardMaterial.shader = Shader.Find(cardMaterial.shader.name); // こうしないとシェーダが切り替わらないバグがでる

                var skillObj = parentObj.FindChild("Skill");
                var skillLodGroup = skillObj.GetComponent<LODGroup>();
                // This sets layer 10 on the Skill object and its children.
                UIManager.GetInstance().SetLayerRecursive(skillObj, 10);

                // カードの反射ありは描画もひと手間加えているので、Unity上でカードのマテリアルの切替しても反映されないので、
                // カード背面のマテリアルをセットで切り替える.
                var rerityMaterial = this._resourceMgr.GetRerityMaterial(true, true, baseParams.Rarity);
                BattleCardView.SetupMaterialSelfShader(rerityMaterial);

                // The array order of rarity material, card material and class icon material
                // decides which material goes to which material slot of the renderer.
                var materials = new[] { rerityMaterial, cardMaterial, CardCreatorBase.getSharedClassIconMaterial(baseParams.Clan) };

                var lods = skillLodGroup.GetLODs();
                foreach (var lod in lods)
                {
                    // Only the first renderer of each LOD receives the materials.
                    lod.renderers[0].sharedMaterials = materials;
                }
            }));
            return vfxPlayer;
        }

        public override VfxBase UnloadResource()
        {
            VfxBase vfx = base.UnloadResource();
            return vfx;
        }

        /// <summary>
        /// Spell cards show no in-play frame effect, so both enabling and disabling do nothing.
        /// </summary>
        public override void ShowInPlayFrameEffect(bool enable)
        {
        }

        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
            // The base class always gets false for isRecovery. On recovery, this override writes
            // the hand cost label itself and then updates the cost.
            base.UpdateParameterView(offence, life, cost, name, isOnField, false);
            if (isRecovery)
            {
                this._handParameter._costLabel.text = cost.ToString();
            }
            this.UpdateCost(cost);
        }

        public override void UpdateOffence(int offence)
        {
        }

        public override void UpdateLife(int life)
        {
        }
    }
}
