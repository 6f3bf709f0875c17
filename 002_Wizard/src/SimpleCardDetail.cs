/*
 * Fills one window from CardMaster for a card id. Attack, life and the evolved panel are shown
 * only for followers, and a skill text that runs past six lines shrinks to fit. Taps on either
 * skill label reach OnClickSkillInfo with the card last shown. The Active methods toggle optional
 * parts that may be left unassigned.
 */
using System;
using UnityEngine;
using Wizard;

/// <summary>
/// A small card detail window (my page's card ring): name, cost, attack and life, the skill text
/// and, for followers, the evolved side. A tap on the skill text asks for its keyword panel.
/// </summary>
public class SimpleCardDetail : MonoBehaviour
{
	[SerializeField]
	private GameObject _windowRoot;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private UILabel _costLabel;

	[SerializeField]
	private UILabel _atkLabel;

	[SerializeField]
	private UILabel _lifeLabel;

	[SerializeField]
	private UILabel _skillLabel;

	[SerializeField]
	private GameObject _evoPanel;

	[SerializeField]
	private UILabel _evoAtkLabel;

	[SerializeField]
	private UILabel _evoLifeLabel;

	[SerializeField]
	private UILabel _evoSkillLabel;

	[SerializeField]
	private GameObject _evoButton;

	[SerializeField]
	private GameObject _craftPanel;

	[SerializeField]
	private GameObject _closeCollider;

	[SerializeField]
	private GameObject _firstLightFrame;

	[SerializeField]
	private GameObject _evoLightFrame;

	private const int DEFAULT_FONT_SIZE = 22;

	/// <summary>
	/// Skill texts with more lines than this switch their label to shrinking.
	/// </summary>
	private const int TEXT_MAX_LINE = 6;

	private CardMaster.CardParameter _cardParameter;

	/// <summary>Runs with the card and the tapped label when a skill text is tapped.</summary>
	public event Action<CardMaster.CardParameter, UILabel> OnClickSkillInfo;

	public bool IsVisible
	{
		// activeSelf is the window's own flag, so this can be true while a parent object is
		// hidden.
		get { return WindowRoot.activeSelf; }
	}

	private GameObject WindowRoot
	{
		// When no window root is assigned, the component's own object is the window.
		get { return (_windowRoot != null) ? _windowRoot : base.gameObject; }
	}

	private void Awake()
	{
		UIEventListener.Get(_skillLabel.gameObject).onClick = delegate
		{
			OnSkillLabelClick(_skillLabel);
		};
		UIEventListener.Get(_evoSkillLabel.gameObject).onClick = delegate
		{
			OnSkillLabelClick(_evoSkillLabel);
		};
		// Only a separate window root is hidden at start; when the window is this object, it keeps
		// its initial state.
		if (_windowRoot != null)
		{
			_windowRoot.SetActive(false);
		}
	}

	private void OnSkillLabelClick(UILabel label)
	{
		// Taps before any card is shown, after an unknown id, or with no listener attached do
		// nothing.
		if (OnClickSkillInfo != null && _cardParameter != null)
		{
			OnClickSkillInfo(_cardParameter, label);
		}
	}

	public void SetLocalOffset(Vector3 offset)
	{
		WindowRoot.transform.localPosition = offset;
	}

	public void ActiveEvoButton(bool isActive)
	{
		SetActive(_evoButton, isActive);
	}

	public void ActiveCraftPanel(bool isActive)
	{
		SetActive(_craftPanel, isActive);
	}

	public void ActiveCloseCollider(bool isActive)
	{
		SetActive(_closeCollider, isActive);
	}

	public void ActiveFirstLightFrame(bool isActive)
	{
		SetActive(_firstLightFrame, isActive);
	}

	public void ActiveEvoLightFrame(bool isActive)
	{
		SetActive(_evoLightFrame, isActive);
	}

	private static void SetActive(GameObject obj, bool isActive)
	{
		// Skips unassigned objects, so optional parts can be left empty in the inspector.
		if (obj != null)
		{
			obj.SetActive(isActive);
		}
	}

	/// <summary>Shows the given card.</summary>
	public void ChangeDetail(int cardId)
	{
		// Stored before the check, so an unknown id clears the card for taps while the labels keep
		// the previous card's text.
		_cardParameter = CardMaster.GetInstance().GetCardParameterFromId(cardId);
		if (_cardParameter == null)
		{
			return;
		}
		WindowRoot.SetActive(true);
		_nameLabel.text = _cardParameter.CardName;
		_costLabel.text = _cardParameter.Cost.ToString();
		bool flag = CardBasePrm.IsFollowerCard(_cardParameter.CharType);
		_atkLabel.gameObject.SetActive(flag);
		_lifeLabel.gameObject.SetActive(flag);
		// Attack and life are written even when their labels are hidden for a non-follower.
		_atkLabel.text = _cardParameter.Atk.ToString();
		_lifeLabel.text = _cardParameter.Life.ToString();
		ChangeLabelSetTextByLines(_skillLabel, _cardParameter.SkillDisc, DEFAULT_FONT_SIZE, TEXT_MAX_LINE);
		SetActive(_evoPanel, flag);
		// Evolved values are written only for followers. Otherwise the panel is hidden and keeps
		// its old text.
		if (flag)
		{
			_evoAtkLabel.text = _cardParameter.EvoAtk.ToString();
			_evoLifeLabel.text = _cardParameter.EvoLife.ToString();
			ChangeLabelSetTextByLines(_evoSkillLabel, _cardParameter.EvoSkillDisc, DEFAULT_FONT_SIZE, TEXT_MAX_LINE);
		}
		Debug.Log("[CardDetail] " + _cardParameter.CardName + " " + _cardParameter.Cost + "/" + _cardParameter.Atk + "/" + _cardParameter.Life + " " + _cardParameter.SkillDisc);
	}

	public void HideDetail()
	{
		WindowRoot.SetActive(false);
	}

	/// <summary>
	/// Sets text on label at fontSize; a text longer than maxLine lines shrinks to fit the label.
	/// </summary>
	public static void ChangeLabelSetTextByLines(UILabel label, string text, int fontSize, int maxLine)
	{
		label.fontSize = fontSize;
		// A null text becomes an empty one, which counts as one line.
		label.text = text ?? string.Empty;
		// Lines are counted by newline. With maxLine 6, a text holding six newlines has seven
		// lines and shrinks. Otherwise the label keeps the overflow method it already had.
		if (label.text.Split('\n').Length > maxLine)
		{
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
	}
}
