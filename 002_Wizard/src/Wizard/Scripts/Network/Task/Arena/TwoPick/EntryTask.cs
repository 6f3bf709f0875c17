/*
 * Enters a TwoPick arena run. The request carries the item type consumed for entry, and the
 * response replaces both the shared entry data and the TwoPick info with new objects.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class EntryTask : ArenaEntryTaskBase
    {
        public class ArenaTwoPickPrepareTaskParam : BaseParam
        {
            public int consume_item_type;
        }

        public EntryTask()
        {
            type = ApiType.Type.ArenaTwoPickEntry;
        }

        public override void SetParameter(int consumeItemType)
        {
            var param = new ArenaTwoPickPrepareTaskParam();
            
            param.consume_item_type = consumeItemType;

            Params = param;
        }

        protected override void SetResponseParams(JsonData data)
        {
            // Both objects are built from the same data node; later TwoPick tasks update the
            // TwoPickInfo object created here.
            Wizard.Data.TwoPickEntry = new Entry(data);
            Wizard.Data.TwoPickInfo = new Data.TaskData.Arena.TwoPickInfo(data);
        }
    }
}
