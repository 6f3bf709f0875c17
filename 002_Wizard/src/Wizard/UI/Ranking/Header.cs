/*
 * Ranking header. Awake sets the fixed notice and season button texts, the setters change the
 * title and aggregation-term labels, and the season button is greyed when disabled.
 */
using UnityEngine;
using System;
using Cute;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングのヘッダー部分を担当するクラス
	/// </summary>
	public class Header : MonoBehaviour
	{
		[SerializeField]
		UILabel
			_label_title, _label_notice, _label_aggregateTerm, _label_seasonSelectBtn;
		[SerializeField]
        GameObject
            _obj_seasonSelectBtn;

		void Awake()
		{
			var systemText = Data.SystemText;
			_label_notice.text = systemText.Get("Ranking_0201");
			_label_seasonSelectBtn.text = systemText.Get("Ranking_0303");
		}

		public void SetTitleText(string text)
		{
			_label_title.text = text;
		}

		public void SetAggregateTermText(string text)
		{
			_label_aggregateTerm.text = text;
		}


		public void SetSeasonSelectBtn(bool isEnable, Action onClick)
		{
			UIManager.SetObjectToGrey(_obj_seasonSelectBtn, !isEnable);
			// Assigning replaces any earlier click handler, so calling this again leaves only the
			// latest onClick.
			UIEventListener.Get(_obj_seasonSelectBtn).onClick = _ => onClick.Call();
		}
	}
}
