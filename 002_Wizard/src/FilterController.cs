/*
 * Builds a set of tap-to-toggle labels, one per filter condition, and keeps each toggle's on state
 * in a dictionary by its key. The labels are made lazily, once, when Show, Hide, Reset or
 * GetFilterParameter is first called. Each tap flips one key and raises OnValidate.
 * GetFilterParameter then reads the keys back into the clan, cost, rarity and type lists of a
 * cloned filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card filter menu of the card list and destruct screens: toggles for class (Clan_0 is
/// neutral, Clan_1 to Clan_7 the classes), cost (Cost_0 to Cost_8, 8 meaning 8 and more), rarity
/// (Rarity_1 to Rarity_4) and card type (Type_Follower, Type_Spell, Type_Amulet), and a reset
/// button. Every change runs OnValidate; GetFilterParameter copies the chosen conditions.
/// </summary>
public class FilterController : MonoBehaviour
{
	private const int COST_MAX = 8;

	private const int RARITY_MAX = 4;

	[SerializeField]
	private GameObject _toggleRoot;

	[SerializeField]
	private UIButton ResetButton;

	private readonly Dictionary<string, bool> _states = new Dictionary<string, bool>();

	private readonly Dictionary<string, UILabel> _labels = new Dictionary<string, UILabel>();

	private bool _isCreated;

	/// <summary>Runs after each change of the conditions.</summary>
	public event Action OnValidate;

	private void Create()
	{
		// The labels are built only once; a second run would add the same keys again and
		// Dictionary.Add would throw.
		if (_isCreated)
		{
			return;
		}
		_isCreated = true;
		for (int i = (int)CardBasePrm.ClanType.ALL; i <= (int)CardBasePrm.ClanType.BISHOP; i++)
		{
			AddToggle("Clan_" + i, GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey(i));
		}
		for (int j = 0; j <= COST_MAX; j++)
		{
			// The last cost toggle is shown with a plus sign: j = 8 gives the label "8+".
			AddToggle("Cost_" + j, (j == COST_MAX) ? (j + "+") : j.ToString());
		}
		for (int k = 1; k <= RARITY_MAX; k++)
		{
			AddToggle("Rarity_" + k, Wizard.Data.SystemText.Get("Card_Rarity_000" + k));
		}
		AddToggle("Type_Follower", "Follower");
		AddToggle("Type_Spell", "Spell");
		AddToggle("Type_Amulet", "Amulet");
		if (ResetButton != null)
		{
			EventDelegate.Set(ResetButton.onClick, delegate
			{
				// Reset on its own raises no OnValidate, so the button calls Validate after it,
				// once for all the toggles.
				Reset();
				Validate();
			});
		}
	}

	private void AddToggle(string key, string text)
	{
		GameObject gameObject = new GameObject(key);
		gameObject.transform.parent = ((_toggleRoot != null) ? _toggleRoot.transform : base.transform);
		gameObject.transform.localScale = Vector3.one;
		UILabel uILabel = gameObject.AddComponent<UILabel>();
		uILabel.text = text;
		_labels.Add(key, uILabel);
		_states.Add(key, false);
		// Each click flips only its own key, recolours its label and reports the change at once.
		UIEventListener.Get(gameObject).onClick = delegate
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			SetState(key, !_states[key]);
			Validate();
		};
	}

	private void SetState(string key, bool isOn)
	{
		_states[key] = isOn;
		// Yellow marks an on toggle, white an off one.
		_labels[key].color = (isOn ? Color.yellow : Color.white);
	}

	private void Validate()
	{
		if (OnValidate != null)
		{
			OnValidate();
		}
	}

	public void Show()
	{
		Create();
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		Create();
		base.gameObject.SetActive(false);
	}

	/// <summary>Turns every condition off.</summary>
	public void Reset()
	{
		Create();
		// The keys are copied first so the loop does not enumerate the dictionary that SetState
		// writes to.
		foreach (string item in new List<string>(_states.Keys))
		{
			SetState(item, false);
		}
	}

	private bool IsOn(string key)
	{
		bool value;
		// A key that has no toggle counts as off.
		return _states.TryGetValue(key, out value) && value;
	}

	/// <summary>Copies the chosen conditions into filter and returns it.</summary>
	public UIBase_CardManager.FilterParameter GetFilterParameter(UIBase_CardManager.FilterParameter filter)
	{
		Create();
		UIBase_CardManager.FilterParameter filterParameter = filter.Clone();
		// The clone's lists are emptied first, so the result holds only the toggles that are on
		// now; a group with none on ends up with an empty list.
		filterParameter.Clans.Clear();
		filterParameter.Costs.Clear();
		filterParameter.Rarities.Clear();
		filterParameter.CharaTypes.Clear();
		for (int i = (int)CardBasePrm.ClanType.ALL; i <= (int)CardBasePrm.ClanType.BISHOP; i++)
		{
			if (IsOn("Clan_" + i))
			{
				filterParameter.Clans.Add((CardBasePrm.ClanType)i);
			}
		}
		for (int j = 0; j <= COST_MAX; j++)
		{
			if (IsOn("Cost_" + j))
			{
				filterParameter.Costs.Add(j);
			}
		}
		for (int k = 1; k <= RARITY_MAX; k++)
		{
			if (IsOn("Rarity_" + k))
			{
				filterParameter.Rarities.Add(k);
			}
		}
		if (IsOn("Type_Follower"))
		{
			filterParameter.CharaTypes.Add(CardBasePrm.CharaType.NORMAL);
		}
		if (IsOn("Type_Spell"))
		{
			filterParameter.CharaTypes.Add(CardBasePrm.CharaType.SPELL);
		}
		if (IsOn("Type_Amulet"))
		{
			// The Amulet toggle covers both amulet types, the plain one and the countdown one.
			filterParameter.CharaTypes.Add(CardBasePrm.CharaType.FIELD);
			filterParameter.CharaTypes.Add(CardBasePrm.CharaType.CHANT_FIELD);
		}
		return filterParameter;
	}
}
