using UnityEngine;

/// <summary>
/// The room id entry of the room and watch dialogs: a number input whose value is the room id.
/// The dialog's decision button stays disabled until a whole id is entered.
/// </summary>
public class IDInput : MonoBehaviour
{
	/// <summary>Digits of a room id.</summary>
	private const int ROOM_ID_LENGTH = 5;

	[SerializeField]
	private UIInput _input;

	public DialogBase CurrentDialogBase { get; set; }

	/// <summary>The entered room id; 0 while nothing valid is entered.</summary>
	public int InputID
	{
		get
		{
			int result;
			return int.TryParse(_input.value, out result) ? result : 0;
		}
	}

	public void InitInputID()
	{
		_input.value = string.Empty;
		_input.characterLimit = ROOM_ID_LENGTH;
		_input.onChange.Add(new EventDelegate(OnChangeInput));
		OnChangeInput();
	}

	private void OnChangeInput()
	{
		if (CurrentDialogBase != null)
		{
			CurrentDialogBase.SetButtonDisable(_input.value.Length < ROOM_ID_LENGTH, false, false, false);
		}
	}
}
