/*
 * An emotion touch processor that does nothing. Each override returns NullVfx without touching the
 * emotion or the vfx manager, and CheckIsEnd reports the touch as already finished.
 */
namespace Wizard.Battle.Touch
{
  public class NullEmotionTouchProcessor : EmotionTouchProcessor
  {
    /// <summary>
    /// Arguments go straight to the base constructor, which stores them; keyboard mode stays at its
    /// default of false.
    /// </summary>
    public NullEmotionTouchProcessor(Wizard.Battle.Player.Emotion.IPlayerEmotion emotion, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr, OldTouchControl touchControl, InputMgr inputMgr, Wizard.Battle.View.Vfx.VfxMgr emotionVfxMgr) : base(emotion, resourceMgr, touchControl, inputMgr, emotionVfxMgr)
    {
    }

    public override Wizard.Battle.View.Vfx.VfxBase Start()
    {
        return Wizard.Battle.View.Vfx.NullVfx.GetInstance();
    }

    public override Wizard.Battle.View.Vfx.VfxBase Update(float dt, UnityEngine.Camera camera)
    {
        return Wizard.Battle.View.Vfx.NullVfx.GetInstance();
    }

    public override Wizard.Battle.View.Vfx.VfxWith<ITouchProcessor> End()
    {
        return new Wizard.Battle.View.Vfx.VfxWith<ITouchProcessor>(Wizard.Battle.View.Vfx.NullVfx.GetInstance());
    }

    public override bool CheckIsEnd()
    {
        // Always true, so the touch ends at the first check.
        return true;
    }
  }
}
