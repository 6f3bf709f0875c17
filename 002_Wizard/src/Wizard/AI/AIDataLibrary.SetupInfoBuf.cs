namespace Wizard
{
	public partial class AIDataLibrary
	{
		/// <summary>
		/// The AI set-up kept for the next battle (null: none).
		/// </summary>
		public AISetUpData SetupInfoBuf { get; set; }
	}
}
