/*
 * Tints a card gray by setting "_Color" on each material of the first renderer of every LOD level,
 * then ends in a single Play call. StopCardMaskVfx sets the same materials back to white.
 */
namespace Wizard.Battle.View.Vfx
{
    public class StartCardMaskVfx : VfxBase
    {
        // ------ 外部参照
        private readonly IBattleCardView m_cardView;

        //----------------------------------------------

        #region Public
        /**
         * 構築
         */
        public StartCardMaskVfx(IBattleCardView card)
        {
            m_cardView = card;
        }

        public override void Play()
        {
            base.Play();

            var card = m_cardView.CardTemplate;

            // Only renderers[0] of each LOD is changed; other renderers in the same LOD keep their
            // color.
            foreach (var lod in card.CardNormalLodGroup.GetLODs())
            {
                foreach (var renderer in lod.renderers[0].materials)
                {
                    renderer.SetColor("_Color", UnityEngine.Color.gray);
                }
            }


            IsEnd = true;
        }
        #endregion
        //	Public
        //----------------------------------------------
    }
}
