/*
 * Identifies a battle card by its owning side together with its index.
 */
using System;

namespace Wizard.Battle
{
    public interface IBattleCardUniqueID
    {
        bool IsPlayer { get; }

        int Index { get; } // プレイヤー毎にIndexを振る。相手と同じindexが存在するため、
        
    }
}
