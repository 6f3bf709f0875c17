namespace Wizard.UIFriend.Friend
{
	/// <summary>
	/// A user shown in the friend screens and the room invitation lists.
	/// </summary>
	public class PlayerData
	{
		public int ViewerId;
		public string Name = string.Empty;
		public int EmblemId;
		public int DegreeId;
		public string Country = string.Empty;
		public int Rank;

		public PlayerData()
		{
		}
	}
}
