// Stands in for the Spine runtime's skeleton: the pose of a Spine character as state (its skin and
// whether its slots were reset). Nothing is drawn.
namespace Spine
{
	public class Skeleton
	{
		/// <summary>The name of the skin last set, null before any.</summary>
		public string SkinName { get; private set; }

		/// <summary>How many times the slots were put back to their set-up pose.</summary>
		public int SlotResets { get; private set; }

		public void SetSkin(string skinName)
		{
			SkinName = skinName;
		}

		public void SetSlotsToSetupPose()
		{
			SlotResets++;
		}
	}
}
