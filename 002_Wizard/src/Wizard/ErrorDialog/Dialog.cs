using System.Collections.Generic;
using UnityEngine;

namespace Wizard.ErrorDialog
{
	/// <summary>
	/// The error dialogs of network and server errors, built from the error dialog master
	/// (text/errordialogmaster): each row names an error by its result code or its name, the system
	/// texts of its title and body, and what its button does. A result code without a row gets the
	/// texts ErrorHeader_CODE and Error_CODE and a button that closes the dialog.
	/// </summary>
	public static class Dialog
	{
		private const string MASTER_NAME = "text/errordialogmaster";

		private const int DEPTH = 6000;

		private static Dictionary<string, Data> _dataDict = new Dictionary<string, Data>();

		public static void Initialize()
		{
			_dataDict = new Dictionary<string, Data>();
			string assetTypePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(MASTER_NAME, Cute.ResourcesManager.AssetLoadPathType.Master, true);
			TextAsset textAsset = Cute.Toolbox.ResourcesManager.LoadObject(assetTypePath) as TextAsset;
			if (textAsset == null)
			{
				return;
			}
			string[] array = textAsset.text.Replace("\r", string.Empty).Split('\n');
			// The first line holds the column names.
			for (int i = 1; i < array.Length; i++)
			{
				if (string.IsNullOrEmpty(array[i]))
				{
					continue;
				}
				string[] columns = array[i].Split(',');
				if (columns.Length < 4)
				{
					continue;
				}
				Data data = new Data(columns[0], columns[1], columns[2], Data.ParseAction(columns[3]));
				_dataDict[data.Id] = data;
			}
		}

		public static Data FindData(string id)
		{
			Data value;
			if (_dataDict.TryGetValue(id, out value))
			{
				return value;
			}
			return new Data(id, "Error_0002", "Error_0001", Data.ButtonAction.Close);
		}

		public static Data FindData(int resultCode)
		{
			Data value;
			if (_dataDict.TryGetValue(resultCode.ToString(), out value))
			{
				return value;
			}
			return new Data(resultCode.ToString(), "ErrorHeader_" + resultCode, "Error_" + resultCode, Data.ButtonAction.Close);
		}

		public static DialogBase Create(string id)
		{
			return Create(FindData(id));
		}

		public static DialogBase Create(int resultCode)
		{
			return Create(FindData(resultCode));
		}

		private static DialogBase Create(Data data)
		{
			UIManager instance = UIManager.GetInstance();
			instance.closeInSceneCenterLoading();
			DialogBase dialogBase = instance.CreateDialogClose(true);
			if (dialogBase == null)
			{
				return null;
			}
			SystemText systemText = Wizard.Data.SystemText;
			Debug.LogWarning("[ErrorDialog] " + data.Id);
			dialogBase.SetSize(DialogBase.Size.M);
			dialogBase.SetPanelDepth(DEPTH);
			dialogBase.SetFadeButtonEnabled(false);
			dialogBase.SetTitleLabel(GetText(systemText, data.TitleId));
			dialogBase.SetText(GetText(systemText, data.BodyId), false);
			GameObject target = (Cute.Toolbox.NetworkManager != null) ? Cute.Toolbox.NetworkManager.gameObject : null;
			switch (data.Action)
			{
			case Data.ButtonAction.ReturnToTitle:
				dialogBase.CloseOnOff(false);
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
				dialogBase.SetButtonText(GetText(systemText, "System_0006"));
				dialogBase.SetReturnMsg(target, "ReturnToTitle");
				dialogBase.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
				break;
			case Data.ButtonAction.GoToMypage:
				dialogBase.CloseOnOff(false);
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
				dialogBase.SetButtonText(GetText(systemText, "System_0010"));
				dialogBase.SetReturnMsg(target, "GoToMypage");
				dialogBase.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
				break;
			case Data.ButtonAction.Retry:
				dialogBase.CloseOnOff(false);
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				dialogBase.SetButtonText(GetText(systemText, "System_0012"), GetText(systemText, "System_0006"));
				dialogBase.SetReturnMsg(target, "Retry", "ReturnToTitle");
				dialogBase.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
				break;
			default:
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				break;
			}
			return dialogBase;
		}

		/// <summary>The text of id, or id itself when the text table has none.</summary>
		private static string GetText(SystemText systemText, string id)
		{
			if (systemText == null)
			{
				return id;
			}
			string text = systemText.Get(id);
			return string.IsNullOrEmpty(text) ? id : text;
		}
	}
}
