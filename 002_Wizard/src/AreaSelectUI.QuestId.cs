public partial class AreaSelectUI
{
	/// <summary>Quest ids with a meaning of their own.</summary>
	public static class QuestId
	{
		/// <summary>The tutorial story.</summary>
		public const int Tutorial = 0;
	}
}
