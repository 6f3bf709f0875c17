namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Loads a card's voice sheet and, once loaded, points the card view's voice source at it.
	/// A card without a voice ends at once.
	/// </summary>
	public class WaitLoadVoiceResourceVfx : SequentialVfxPlayer
	{
		public WaitLoadVoiceResourceVfx(IBattleCardView view, string voiceId)
		{
			if (string.IsNullOrEmpty(voiceId) || BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			var cueSheetName = "vo_" + voiceId;
			Register(new WaitLoadResourceVfx("v/" + cueSheetName + ".acb", () => view.SetVoiceFileCueName(cueSheetName)));
		}
	}
}
