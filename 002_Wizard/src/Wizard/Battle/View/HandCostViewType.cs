/*
 * Defines frame highlight colours for hand cards and the two modes for showing a hand card's cost.
 */
namespace Wizard.Battle.View
{
    public enum HandCardFrameEffectType
    {
        NONE = 0,
        YELLOW,
        PURPLE,
        SELECTABLE,
        MAX,
        NULL = -1 // Legacy
    }

    public enum HandCostViewType
    {
        Simple,     // 簡易
        FixedUse,   // 確定
    }
}
