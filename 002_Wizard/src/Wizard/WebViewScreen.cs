/*
 * Unity component that requires a BoxCollider and offers a serialized reference to one through a
 * read-only property; EditorSetBoxCollieder replaces that reference.
 */
using UnityEngine;

using Tellalin;

namespace Wizard
{
    /// <summary>
    /// Unity adds a BoxCollider when this component is attached, but the field below still has to
    /// be assigned in the inspector or through EditorSetBoxCollieder.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class WebViewScreen : MonoBehaviour
    {
        #region Editor Param

        [SerializeField]
        private BoxCollider curBoxCollider;

        #endregion //! Editor Param

        #region Property

        public BoxCollider CurBoxCollider { get { return curBoxCollider; } }

        #endregion //! Property

        #region Method

        public void EditorSetBoxCollieder(BoxCollider setBoxCollider)
        {
            curBoxCollider = setBoxCollider;
        }

        #endregion //! Method
    }
}
