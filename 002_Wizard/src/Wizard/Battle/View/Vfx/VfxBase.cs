using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// One step of the battle's visual sequence. Play starts it, Update advances it frame by frame,
	/// and it counts as done once IsEnd is true.
	/// </summary>
	public abstract class VfxBase
	{
		/// <summary>Set by the step itself once it has finished.</summary>
		public virtual bool IsEnd { get; protected set; }

		/// <summary>True once Play has been called.</summary>
		public bool IsPlayed { get; private set; }

		public virtual void Play()
		{
			IsPlayed = true;
		}

		public virtual void Update(float dt, List<IEffectVfx> effectVfxList)
		{
		}

		/// <summary>
		/// Returns the step that stands in for this one after a cancel; a plain step keeps running.
		/// </summary>
		public virtual VfxBase Cancel()
		{
			return this;
		}

		/// <summary>False only for steps that never show or wait for anything.</summary>
		public virtual bool IsVfxNonEmpty()
		{
			return true;
		}
	}
}
