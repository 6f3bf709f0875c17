namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A step to play together with the value that comes out of the same call.
	/// </summary>
	public class VfxWith<T>
	{
		public VfxWith(VfxBase vfx, T value)
		{
			Vfx = vfx ?? NullVfx.GetInstance();
			Value = value;
		}

		public VfxWith(VfxBase vfx) : this(vfx, default(T))
		{
		}

		public VfxBase Vfx { get; private set; }
		public T Value { get; private set; }
	}
}
