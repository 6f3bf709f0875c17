/*
 * Only sets the GenerateDeckImageMaintenance API type; request and response handling come from
 * BaseTask.
 */
using UnityEngine;
using System;

namespace Wizard
{
	public class GenerateDeckImageMaintenanceTask : BaseTask
	{
		public GenerateDeckImageMaintenanceTask()
		{
			type = ApiType.Type.GenerateDeckImageMaintenance;
		}
	}
}
