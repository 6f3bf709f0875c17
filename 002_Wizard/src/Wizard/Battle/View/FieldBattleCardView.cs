/*
 * Draws a card that sits on the field: after the shared card resources load, it waits for the
 * card's spell card material and rarity material and then applies them to the field card mesh.
 * Parameter updates remove the chant count icon once the card is on the field and refresh only the
 * cost, while separate offence and life updates are ignored.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// フィールドのカード描画クラス
    /// </summary>
    public class FieldBattleCardView : BattleCardView
    {
        /// <summary>
        /// チャント回数アイコンのアクセサ
        /// </summary>
		public GameObject ChantCountIcon { get; set; }

        /// <summary>
        /// ボイス再生位置をフィールドのつもりでいるので、ONにしておく
        /// </summary>
		public FieldBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
			playVoiceOnDeath = true;
        }

        public override void InitializeVoiceInfo(int cardID)
        {
			// The lookup uses CardInfo.CardId; the cardID argument is not used.
			VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfo(CardInfo.CardId);
        }

        /// <summary>
        /// カードマテリアルとレアリティ枠を読み込み、フィールドカードのメッシュに設定する
        /// </summary>
        public override VfxBase LoadResource()
        {
            VfxBase coreVfx = base.LoadResource();

            // Order matters here: the material lookup in the final step runs only after the wait
            // step has loaded the asset, whose path is built from the same NormalCardId, load type
            // and flag.
            var seqPlayerVfx = SequentialVfxPlayer.Create();
            seqPlayerVfx.Register(coreVfx);

            var cardParam = CardInfo.BaseParameter;
            // This is resolved now and captured by the closure below, before any loading has
            // happened.
            var parentObj = GameObject.transform.FindChild("CardObj");

            var cardId = cardParam.NormalCardId.ToString();
            var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(cardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false);
            seqPlayerVfx.Register(new WaitLoadResourceVfx(new string[] { path }, null));

            seqPlayerVfx.Register(_resourceMgr.LoadRerityMaterial(true, true, cardParam.Rarity));

            seqPlayerVfx.Register(InstantVfx.Create(() => {
                var mat = Cute.Toolbox.ResourcesManager.FindCardMaterial(cardParam.NormalCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false);

                // Replaces the loaded material's shader with the one Shader.Find returns for the
                // same name, before the material is passed to the mesh setup.
                mat.shader = Shader.Find(mat.shader.name);

                FieldCardCreator.SetupFieldCardMaterialToCardMesh(parentObj, cardParam, mat);
            }));

            return seqPlayerVfx;
        }

        /// <summary>
        /// フィールドに出ている場合はチャント回数表示も消す
        /// </summary>
        /// <param name="isRecovery">リカバリー中か？</param>
        public override void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
            base.UpdateParameterView(offence, life, cost, name, isOnField);

            // A card on the field no longer shows its chant count, so removing the icon is queued
            // on the immediate vfx manager.
            if (isOnField)
            {
                ImmediateVfxMgr.GetInstance().Register(new RemoveChantCountVfx(this));
            }

            if (isRecovery)
            {
                // In recovery, the hand parameter cost label is also written directly with the raw
                // cost, in addition to the UpdateCost call below.
                _handParameter._costLabel.text = cost.ToString();
            }

            UpdateCost(cost);
        }

        public override void UpdateOffence(int offence)
        {
        }

        public override void UpdateLife(int life)
        {
        }

        /// <summary>
        /// テクスチャ幅と位置の設定
        /// </summary>
        /// <param name="tilling">幅</param>
        /// <param name="offset">位置</param>
        public override void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
        {
            GameObject cardObj = GameObject.transform.FindChild("CardObj").gameObject;
            var mesh = cardObj.transform.FindChild("NormalField").GetComponent<MeshRenderer>();
            // Only the second material slot of the NormalField renderer changes;
            // Renderer.materials yields this renderer's own material instances, so other cards are
            // not affected.
            mesh.materials[1].mainTextureScale = tilling;
            mesh.materials[1].mainTextureOffset = offset;
        }
    }
}
