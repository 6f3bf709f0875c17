/*
 * Lets a card collect random skill targets and flag random-skill use.
 */
using Wizard.Battle.Operation;

namespace Wizard.Battle.Card
{
    public interface IVirtualBattleCard
    {
        void AddRandomTargetInfo(SkillTargetInfo targetInfo);

        bool UsedRandomSkill { get; set; }
    }
}
