/// <summary>
/// Exposes the base class's child position reset as a public method.
/// </summary>
public class UIWrapContentWizard : UIWrapContent {

    public void resetItems()
    {
        ResetChildPositions();
    }


}
