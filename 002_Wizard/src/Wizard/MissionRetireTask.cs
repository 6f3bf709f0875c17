/*
 * Retires one mission by id. On an OK reply, it replaces Data.MissionInfo.data with mission info
 * built from the reply's data object.
 */
using Wizard;
using System;
using LitJson;

namespace Wizard
{
    public class MissionRetireTask : BaseTask
    {
        public MissionRetireTask()
            : base()
        {
            type = ApiType.Type.MissionRetire;
        }

        public void SetParameter(int id)
        {
            MissionRetireTaskParam p = new MissionRetireTaskParam();
            p.id = id;
            Params = p;
        }

        protected override int Parse()
        {
            int state = base.Parse();
            if (state != (int)DataMgrBase.State.OK)
            {
                return state;
            }
            // Replaced wholesale, so a reference held to the old MissionInfoDetail no longer
            // reflects the current missions.
            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

            return state;
        }

        public class MissionRetireTaskParam : BaseParam
        {
            public int id;
        }
    }
}
