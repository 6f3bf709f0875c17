/*
 * Declares a class information panel that loads its resources under a parent for either side,
 * binds to a player's events, and can be shown, hidden or marked selected.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
    public interface IClassInfomationUI
    {
        void ShowInfomation();
        void HideInfomation();

        VfxBase LoadResources(Transform parent, bool isPlayer);

        void SetUpEvent(BattlePlayerBase player);

        void Recovery();

        GameObject GetInfomationUI();

        void SetIsSelect(bool flg);
    }

}
