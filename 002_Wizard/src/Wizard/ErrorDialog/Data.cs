/*
 * Holds one error-dialog row: the ids of its title and body texts and its button action, which
 * ParseAction turns from master text into an enum value.
 */
namespace Wizard.ErrorDialog
{
	/// <summary>One row of the error dialog master.</summary>
	public class Data
	{
		/// <summary>What the dialog's button does.</summary>
		public enum ButtonAction
		{
			Close = 0,
			ReturnToTitle = 1,
			GoToMypage = 2,
			Retry = 3
		}

		public string Id { get; private set; }

		public string TitleId { get; private set; }

		public string BodyId { get; private set; }

		public ButtonAction Action { get; private set; }

		public Data(string id, string titleId, string bodyId, ButtonAction action)
		{
			Id = id;
			TitleId = titleId;
			BodyId = bodyId;
			Action = action;
		}

		public static ButtonAction ParseAction(string text)
		{
			// Matching is exact after trimming spaces, so " Retry " becomes "Retry", matches no
			// case and falls back to Close. Null text throws in Trim.
			switch (text.Trim())
			{
			case "title":
				return ButtonAction.ReturnToTitle;
			case "mypage":
				return ButtonAction.GoToMypage;
			case "retry":
				return ButtonAction.Retry;
			default:
				return ButtonAction.Close;
			}
		}
	}
}
