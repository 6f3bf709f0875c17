using UnityEngine;

namespace Wizard.Dialog
{
	namespace DataLink
	{
		/// <summary>
		/// Id password input.
		/// </summary>
		public class IdPasswordInput : MonoBehaviour
		{
			[SerializeField]
			public UIInputWizard _idInput = null;
			[SerializeField]
			public UIInputWizard _passwordInput = null;

			/// <summary>
			/// Resets the input value.
			/// </summary>
			public void ResetInputValue()
			{
				// Both inputs must be assigned in the inspector, or resetting throws.
				_idInput.value = string.Empty;
				_passwordInput.value = string.Empty;
			}
		}

		/// <summary>
		/// Password setting.
		/// </summary>
		public class PasswordSetting : MonoBehaviour
		{
			[SerializeField]
			public UIInputWizard _firstInput = null;
			[SerializeField]
			public UIInputWizard _secondInput = null;
			[SerializeField]
			public UIButton _privacyPolicyButton = null;
			[SerializeField]
			public Wizard.Dialog.Setting.ItemToggle _acceptToggle;

			/// <summary>
			/// Resets the input value.
			/// </summary>
			public void ResetInputValue()
			{
				// Only the two text inputs are cleared; the accept toggle and privacy policy
				// button keep their state.
				_firstInput.value = string.Empty;
				_secondInput.value = string.Empty;
			}
		}
	}
}
