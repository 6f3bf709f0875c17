/*
 * Lists the reasons a card cannot attack, with Null meaning none applies.
 */
namespace Wizard.Battle.UI
{
    public enum CantAttackType
    {
        Null = 0, //該当するものなし
        All = 1, //攻撃不能（Tapped)
        Class = 2, // クラスに攻撃できない
        NotHasGuard = 3, //自ガードがいなければ攻撃できない
        Max = 4,
    }
}
