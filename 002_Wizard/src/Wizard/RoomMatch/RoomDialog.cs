using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The room's dialogs. While a room request is in flight new dialogs may not show
	/// (PermissionDialogCreate is false): dialogs pushed then wait, hidden, until DispDialog.
	/// CreateDialog keeps one plain room dialog open at a time.
	/// </summary>
	public class RoomDialog
	{
		private readonly List<DialogBase> _dialogStack = new List<DialogBase>();
		private DialogBase _dialog;

		public RoomDialog()
		{
			PermissionDialogCreate = true;
		}

		/// <summary>Whether a dialog may show now.</summary>
		public bool PermissionDialogCreate { get; set; }

		/// <summary>Keeps a dialog back (hidden) until DispDialog, unless dialogs may show now.</summary>
		public void PushDialogStack(DialogBase dialog)
		{
			if (dialog == null)
			{
				return;
			}
			if (PermissionDialogCreate)
			{
				return;
			}
			dialog.SetDisp(false);
			_dialogStack.Add(dialog);
		}

		/// <summary>Shows the dialogs kept back, in the order they came.</summary>
		public void DispDialog()
		{
			foreach (DialogBase dialog in _dialogStack)
			{
				if (dialog != null)
				{
					dialog.SetDisp(true);
				}
			}
			_dialogStack.Clear();
		}

		/// <summary>Opens the room's plain dialog (closing the one before): a title, a text and an optional object.</summary>
		public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
		{
			CloseDialog();
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetTitleLabel(title);
			_dialog.SetText(msg, false);
			if (setObject != null)
			{
				_dialog.SetObj(setObject);
			}
			return _dialog;
		}

		/// <summary>Closes the room's plain dialog and drops the ones kept back.</summary>
		public void CloseDialog()
		{
			if (_dialog != null)
			{
				_dialog.Close();
				_dialog = null;
			}
			foreach (DialogBase dialog in _dialogStack)
			{
				if (dialog != null)
				{
					dialog.Close();
				}
			}
			_dialogStack.Clear();
		}
	}
}
