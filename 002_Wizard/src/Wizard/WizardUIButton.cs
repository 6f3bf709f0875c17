namespace Wizard
{
    /// <summary>
    /// The game's button: an NGUI UIButton, whose onPress and onRelease lists the battle's class
    /// information panels fill.
    /// </summary>
    public class WizardUIButton : UIButton
    {
    }
}
