/*
 * Sets the timeLeft label from mailData: the remaining time for time-limited mail, otherwise a
 * fixed system text. It does nothing while mailData is null.
 */
using Tellalin.Constants;
using UnityEngine;
using Wizard;

public class TimeLeftUpdate : MonoBehaviour {
	[System.NonSerialized]
	public MailData mailData;
	[SerializeField] public UILabel timeLeft;

	public void UpdateTime() {
		if (mailData != null) {
			Wizard.SystemText text = Wizard.Data.SystemText;
			if (mailData.limit_type == (int)MAIL_DATA_LIMIT_TYPE.MAIL_LIMIT_TIME) {
				timeLeft.text = Mail.GetTimeLeft (mailData.reward_limit_time);
			} else {
				timeLeft.text = text.Get ("Mail_0030");
			}
		}
	}
}
