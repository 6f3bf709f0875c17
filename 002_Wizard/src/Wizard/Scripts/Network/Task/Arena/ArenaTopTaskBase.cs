/*
 * Base for arena top-screen requests. GetTaskInstance returns the TwoPick top task for the TWOPICK
 * mode and null for any other mode.
 */
using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaTopTaskBase : BaseTask
    {
        public static ArenaTopTaskBase GetTaskInstance(int mode)
        {
            ArenaTopTaskBase result = null;
            switch (mode)
            {
                case (int)BattleInfo.GameType.TWOPICK:
                    result = new TopTask();
                    break;
                default:
                    break;
            }

            return result;
        }
        
        public abstract void SetParameter();
    }
}
