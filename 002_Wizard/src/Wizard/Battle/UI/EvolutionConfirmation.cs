/*
 * Shows the evolution confirmation dialog for a battle player and moves a hidden placeholder
 * object, ConfirmationButton, onto the dialog's first button while it is open. Show disables touch
 * on the player's view and subscribes to OnTurnEnd so the dialog closes at turn end. Closing
 * restores touch and the placeholder's parent, and only the latest dialog is referenced.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class EvolutionConfirmation
	{
		public bool IsPossibleToClose { get; set; }
		public UnityEngine.GameObject ConfirmationButton { get; private set; }

		public EvolutionConfirmation(UnityEngine.Transform parent)
		{
			this.IsPossibleToClose = true;

			this.ConfirmationButton = new UnityEngine.GameObject();
			this.ConfirmationButton.SetActive(false);
			this.ConfirmationButton.transform.parent = parent;
			// The placeholder starts inactive under the given parent with unit scale.
			this.ConfirmationButton.transform.localScale = UnityEngine.Vector3.one;
		}

		public DialogBase Show(BattlePlayer battlePlayer)
		{
			// Removing before adding keeps repeated Show calls from stacking turn-end handlers.
			battlePlayer.OnTurnEnd -= this.HideOnTurnEnd;
			battlePlayer.OnTurnEnd += this.HideOnTurnEnd;
			battlePlayer.PlayerBattleView.SetTouchable(false);

			var text = Data.SystemText;

			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.YellowBtn);
			_dialog.SetTitleLabel(text.Get("Common_0021"));
			_dialog.SetText(text.Get("Battle_0119"), false);
			_dialog.SetButtonText(text.Get("Dia_Battle_002_Button"));
			// Passes IsPossibleToClose to the dialog's fade-button setting; it is true unless
			// changed after construction.
			_dialog.SetFadeButtonEnabled(this.IsPossibleToClose);

			// The parent is captured before reparenting so OnClose can return the placeholder to
			// it.
			var oldParent = this.ConfirmationButton.transform.parent;
			_dialog.OnClose = () =>
			{
				battlePlayer.PlayerBattleView.SetTouchable(true);
				this.ConfirmationButton.transform.parent = oldParent;
				_dialog = null;
			};
			// After reparenting, position and scale are reset so the placeholder sits on the
			// button.
			this.ConfirmationButton.transform.parent = _dialog.button1.transform;
			this.ConfirmationButton.transform.localPosition = UnityEngine.Vector3.zero;
			this.ConfirmationButton.transform.localScale = UnityEngine.Vector3.one;
			return _dialog;
		}

		/// <summary>
		/// Turn-end handler; it ignores the skill processor and returns the null effect.
		/// </summary>
		private VfxBase HideOnTurnEnd(SkillProcessor skillProcessor)
		{
			return this.Hide();
		}

		private VfxBase Hide()
		{
			// Clearing _dialog makes a second call do nothing.
			if (_dialog != null)
			{
				_dialog.Close();
				_dialog = null;
			}

			return NullVfx.GetInstance();
		}

		private DialogBase _dialog;
	}
}
