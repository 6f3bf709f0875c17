/*
 * Shows a label set by the caller and a toggle that loads the sleeve-and-skin copy preference on
 * start and saves it back whenever the toggle changes.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Deck copy dialog.
	/// </summary>
	public class DeckCopyDialog : MonoBehaviour
	{
		[SerializeField] private UILabel _textLabel;

		[SerializeField]
		private Wizard.Dialog.Setting.ItemToggle _itemToggle = null;

		void Start()
		{
			_itemToggle.SetTitleLabel(Wizard.Data.SystemText.Get( "Card_0181" ));
			_itemToggle.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN), true);
			// Each change writes the toggle's current value to the same key read on the line
			// above.
			_itemToggle.AddChangeCallback(() => { PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN, _itemToggle.GetValue()); });
		}
	
		public void SetText(string text)
		{
			_textLabel.text = text;
		}
	}
}
