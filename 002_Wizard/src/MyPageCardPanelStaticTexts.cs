using UnityEngine;

/// <summary>
/// The fixed texts printed on my page's menu cards. The practice text is greyed while the first
/// guide keeps practice locked.
/// </summary>
public class MyPageCardPanelStaticTexts : MonoBehaviour
{
	[SerializeField]
	private UILabel _practiceLabel;

	public void ChangeColorPracticeText(bool isEnable)
	{
		if (_practiceLabel != null)
		{
			_practiceLabel.color = (isEnable ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE);
		}
	}
}
