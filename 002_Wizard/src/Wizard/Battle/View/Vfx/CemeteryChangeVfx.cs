/*
 * Updates the grave counter to the number of non-class cards in the cemetery, counted at
 * construction, so Play shows that snapshot even if the list changes before it runs. Play also
 * refreshes whether hand cards can be played.
 */
namespace Wizard.Battle.View.Vfx
{
    public class CemeteryChangeVfx : VfxBase
    {
        // 対象
        protected readonly BattlePlayerBase m_battlePlayerBase;

        // 墓地枚数
        private readonly int m_cemeteryCount;

        public CemeteryChangeVfx(BattlePlayerBase battlePlayerBase)
        {
            m_battlePlayerBase = battlePlayerBase;

            // Entries with IsClass set are left out of the count.
            for(int i = 0; i < battlePlayerBase.CemeteryList.Count; i++)
            {
                if(battlePlayerBase.CemeteryList[i].IsClass == false)
                {
                    m_cemeteryCount++;
                }
            }
        }

        public override void Play()
        {
            /**
             * 墓地枚数表示数を更新する
             */
            m_battlePlayerBase.StatusPanelControl.SetGrave(m_cemeteryCount);

            m_battlePlayerBase.UpdateHandCardsPlayability(false);

            IsEnd = true;
        }
    }
}
