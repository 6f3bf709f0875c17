/*
 * On start, waits for the boot system to exist, then makes a simple change of the UI to the splash
 * scene.
 */
using UnityEngine;
using System.Collections;
namespace Cute
{
    public class GameTitleController : MonoBehaviour
    {
        private IEnumerator Start()
        {
            // Yields one frame per check, so the scene change runs only once Toolbox.BootSystem is
            // set.
            while( Toolbox.BootSystem == null ) {
                yield return null;
            }

            var param = new UIManager.ChangeViewSceneParam()
            {
                IsSimpleChange = true,
            };
            Wizard.ToolboxGame.UIManager.ChangeViewScene(UIManager.ViewScene.Splash,param);
        }
    }
}
