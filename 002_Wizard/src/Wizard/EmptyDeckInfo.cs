namespace Wizard
{
	public class EmptyDeckInfo
	{
		/// <summary>
		/// 空きデッキ枠のID
		/// </summary>
		public int EmptyDeckID { get; set; }

		/// <summary>
		/// デッキ生成可能か判定
		/// </summary>
		public bool CanDeckCreate
		{
			get
			{
				// A zero or negative ID means no free deck slot, so creation is refused.
				if (this.EmptyDeckID <= 0)
				{
					return false;
				}
				return true;
			}
		}
	}
}
