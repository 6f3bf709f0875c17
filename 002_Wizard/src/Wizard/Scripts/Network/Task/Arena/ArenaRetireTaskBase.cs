/*
 * Base for arena retire requests. GetTaskInstance returns the TwoPick retire task for the TWOPICK
 * mode and null for any other mode.
 */
using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaRetireTaskBase : BaseTask
    {
        public static ArenaRetireTaskBase GetTaskInstance(int mode)
        {
            ArenaRetireTaskBase result = null;
            switch (mode)
            {
                case (int)BattleInfo.GameType.TWOPICK:
                    result = new RetireTask();
                    break;
                default:
                    break;
            }

            return result;
        }
        
        public abstract void SetParameter();
    }
}
