/*
 * Base component for profile pages. It keeps an active flag and forwards changes to callbacks that
 * a subclass registers through SetCallback. SetActive runs the execute callback on every call,
 * then runs the activate or deactivate callback only when the flag actually flips. Registering the
 * callbacks runs the deactivate callback once with no animation, so a page starts hidden.
 */
using UnityEngine;

namespace Wizard.UI.Profile
{
    public class Page : MonoBehaviour
    {
        /// <summary>
        /// SetActive passes the animate flag and both class ids to the callbacks unchanged.
        /// </summary>
        public delegate void DelegatePage(bool isAnimate, int beforeClassId, int afterClassId);

        DelegatePage _onChangeActive        = null;
        DelegatePage _onChangeInactive      = null;
        DelegatePage _onExecuteSetActive    = null;
        
        /// <summary>
        /// The flag starts false, so a first SetActive(false) runs only the execute callback.
        /// </summary>
        bool _isActive                      = false;


        protected void SetCallback( DelegatePage onChangeActive,
                                    DelegatePage onChangeInactive,
                                    DelegatePage onExecuteSetActive)
        {
            _onChangeActive = onChangeActive;
            _onChangeInactive = onChangeInactive;
            _onExecuteSetActive = onExecuteSetActive;

            if (_onChangeInactive != null)
            {
                // Arguments (false, 0, 0) hide the page with no animation and no class ids.
                _onChangeInactive(false, 0, 0);
            }
        }

        public void SetActive(bool isActive, bool isAnimate, int beforeClassId, int afterClassId)
        {
            // コールバックでNGUIの非表示と表示をしているのでヌルレベルでスルー
            if (_onExecuteSetActive != null)
            {
                _onExecuteSetActive(isAnimate, beforeClassId, afterClassId);
            }

            // Repeated calls with the same state stop here, after the execute callback has already
            // run.
            if (_isActive == isActive)
            {
                return;
            }
            _isActive = isActive;

            if (_isActive)
            {
                if (_onChangeActive != null)
                {
                    _onChangeActive(isAnimate, beforeClassId, afterClassId);
                }
            }
            else
            {
                if (_onChangeInactive != null)
                {
                    _onChangeInactive(isAnimate, beforeClassId, afterClassId);
                }
            }
        }
    }
}
