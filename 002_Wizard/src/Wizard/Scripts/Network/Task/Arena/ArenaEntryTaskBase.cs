/*
 * Base for arena entry requests. GetTaskInstance picks the concrete task for a game mode, and
 * subclasses supply the request parameters and the mode-specific response handling. Parse updates
 * the shared crystal count before handing the data to the subclass.
 */
using LitJson;
using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaEntryTaskBase: BaseTask
    {
        /// <summary>
        /// Only TWOPICK is mapped; any other mode returns null, which callers must handle.
        /// </summary>
        public static ArenaEntryTaskBase GetTaskInstance(int mode)
        {
            ArenaEntryTaskBase result = null;
            switch (mode)
            {
                case (int)BattleInfo.GameType.TWOPICK:
                    result = new EntryTask();
                    break;
                default:
                    break;
            }

            return result;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != NetworkDefine.RC_OK)
            {
                return result;
            }

            // Runs only after a successful base parse, and before SetResponseParams, so subclasses
            // see the updated crystal count.
            Wizard.Data.Load.data.user_crystal_count.SetUserCrystalCount(ResponseData["data"]["user_crystal_count"]);
            SetResponseParams(ResponseData["data"]);

            return result;
        }
        
        public abstract void SetParameter (int consumeItemType);
        
        protected abstract void SetResponseParams(JsonData data);
    }
}
