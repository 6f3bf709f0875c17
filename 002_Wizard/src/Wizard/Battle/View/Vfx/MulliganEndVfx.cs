/*
 * Builds the sequence that runs when the mulligan ends. First it hides the mulligan title and
 * centre panels, then it settles both hands, then it waits 1.5 seconds. The constructor registers
 * the steps, and the SequentialVfxPlayer base plays them in order. The player and enemy are kept
 * in fields so the step closures can reach their hand lists.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using Wizard.Battle.Mulligan;
using Wizard;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// マリガン終了
    /// </summary>
    public class MulliganEndVfx : SequentialVfxPlayer
    {
        private readonly MulliganInfoControl m_MlgInfoCtrl;
        private readonly BattlePlayerBase _battlePlayer;
        private readonly BattlePlayerBase _battleEnemy;

        public MulliganEndVfx(MulliganInfoControl mulliganControl, BattlePlayerBase battlePlayer, BattlePlayerBase battleEnemy)
        {
            m_MlgInfoCtrl = mulliganControl;
            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;

            Register(HideMulliganCenterUI());
            Register(HandCardReady());
            Register(WaitVfx.Create(1.5f));
        }

        /// <summary>
        /// マリガンのUI系を非表示にします
        /// </summary>
        private VfxBase HideMulliganCenterUI()
        {
            return InstantVfx.Create(() =>
            {
                m_MlgInfoCtrl.HideMulliganTitle();
                m_MlgInfoCtrl.HideMulliganCenterUI();
                m_MlgInfoCtrl.HideMulliganOpponentCenterUI();
            });
        }

        private VfxBase HandCardReady()
        {
            var EndMulliganHandDeckVfx = SequentialVfxPlayer.Create();
            EndMulliganHandDeckVfx.Register(new PlayerEndDrawVfx(_battlePlayer.HandCardList));
            EndMulliganHandDeckVfx.Register(WaitVfx.Create(0.4f));
            var loadResourceVfx = SequentialVfxPlayer.Create();
            // This step runs only when the sequence reaches it, so it reads the enemy hand at play
            // time. It fills loadResourceVfx with one load step per card, and loadResourceVfx is
            // the next step. An empty hand leaves that step empty.
            EndMulliganHandDeckVfx.Register(InstantVfx.Create(() =>
            {
                foreach (var card in _battleEnemy.HandCardList)
                {
                    var vfx = card.LoadResource();
                    loadResourceVfx.Register(vfx);
                }
            }));
            EndMulliganHandDeckVfx.Register(loadResourceVfx);
            // ToList copies the enemy hand when this method runs in the constructor, not when the
            // step plays, so the drawn cards are the ones in hand at construction.
            EndMulliganHandDeckVfx.Register(new OpponentDrawCardToHandVfx(_battleEnemy.HandCardList.ToList(), 0.3f, string.Empty));

            return EndMulliganHandDeckVfx;
        }

    }
}
