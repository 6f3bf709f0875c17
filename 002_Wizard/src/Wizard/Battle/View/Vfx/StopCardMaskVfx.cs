/*
 * Sets "_Color" back to white on each material of the first renderer of every LOD level, undoing
 * StartCardMaskVfx's gray tint, in a single Play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StopCardMaskVfx : VfxBase
    {
        // ------ 外部参照
        private readonly IBattleCardView m_cardView;

        //----------------------------------------------

        #region Public
        /**
         * 構築
         */
        public StopCardMaskVfx(IBattleCardView card)
        {
            m_cardView = card;
        }

        public override void Play()
        {
            base.Play();

            var card = m_cardView.CardTemplate;

            // Walks the same renderers as StartCardMaskVfx, so a masked card comes back to full
            // color.
            foreach (var lod in card.CardNormalLodGroup.GetLODs())
            {
                foreach (var renderer in lod.renderers[0].materials)
                {
                    renderer.SetColor("_Color", UnityEngine.Color.white);
                }
            }

            IsEnd = true;
        }
		#endregion
		//	Public
		//----------------------------------------------
	}
}
