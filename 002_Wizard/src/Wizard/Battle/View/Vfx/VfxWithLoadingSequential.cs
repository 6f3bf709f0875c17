namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A loading step followed by a main sequence that the subclass fills with RegisterToMainVfx.
	/// </summary>
	public class VfxWithLoadingSequential : VfxWithLoading
	{
		private readonly SequentialVfxPlayer _loadingSequence;
		private readonly SequentialVfxPlayer _mainSequence;

		public VfxWithLoadingSequential() : this(SequentialVfxPlayer.Create(), SequentialVfxPlayer.Create())
		{
		}

		private VfxWithLoadingSequential(SequentialVfxPlayer loadingSequence, SequentialVfxPlayer mainSequence)
			: base(loadingSequence, () => mainSequence)
		{
			_loadingSequence = loadingSequence;
			_mainSequence = mainSequence;
		}

		protected void RegisterToMainVfx(VfxBase vfx)
		{
			_mainSequence.Register(vfx);
		}
	}
}
