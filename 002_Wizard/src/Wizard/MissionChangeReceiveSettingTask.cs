/*
 * Sends the chosen mission receive mode to the server, converting the enum to its integer value
 * for mission_receive_type.
 */
using Wizard;
using System;

namespace Wizard
{
    public class MissionChangeReceiveSettingTask : BaseTask
    {
        public MissionChangeReceiveSettingTask()
            : base()
        {
            type = ApiType.Type.MissionChangeReceiveSetting;
        }

        public void SetParameter(MissionInfoDetail.eMissionReceiveType missionReceiveType)
        {
            MissionChangeReceiveSettingTaskParam p = new MissionChangeReceiveSettingTaskParam();
            // The enum's underlying integer is what goes over the wire.
            p.mission_receive_type = (int) missionReceiveType;
            Params = p;
        }

        public class MissionChangeReceiveSettingTaskParam : BaseParam
        {
			public int mission_receive_type;
        }
    }
}
