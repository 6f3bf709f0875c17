/*
 * Drives the opponent's battle status UI: deck, graveyard and hand counters, plus a PP panel and
 * an evolution-point (EP) panel that slide on and off screen with iTween. Start caches each
 * panel's resting local position in DefaultPosDict, parks the PP and EP panels above those spots
 * and deactivates them, so Start must run before ShowPpEp, HideUI, ShowStatusPanelAlways or
 * EpPanelOffScreenPosition are used. SetUp must supply the battle manager before SetEp is called
 * with evo of 0 or less. The always-display panel is shown only when
 * BattlePlayerViewBase.AlwaysShowStatusPanel is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Cache;
using Wizard.Battle.View.Vfx;

public class EnemyStatusPanelControl : MonoBehaviour, IStatusPanelControl
{
	/// <summary>
	/// Upward distance in local units used for the off-screen start of the always-display panel and
	/// the EP panel.
	/// </summary>
	private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET = 350f;
	private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND = 0.5f;
	
	private BattleMgrBase _battleMgr;

	[SerializeField]
	private GameObject StatusPanel;
	[SerializeField]
	private GameObject PPPanel;
	[SerializeField]
	private GameObject StatusPanelAllwaysDisp;

	[SerializeField]
	private UISprite EpPanel;
	
	//DataLabel
	[SerializeField]
	private UISprite DeckIconSprite;
	[SerializeField]
	private UILabel DeckLabelAlwaysDisp;
	
	[SerializeField]
	private UISprite GraveIconSprite;
	[SerializeField]
	private UILabel GraveLabelAlwaysDisp;
	
	[SerializeField]
	private UILabel DeckLabel;
	[SerializeField]
	private UILabel GraveLabel;
	[SerializeField]
	private UILabel PPLabel;
	[SerializeField]
	private UILabel PPLineLabel;
	[SerializeField]
	private UILabel PPMaxLabel;
	[SerializeField]
	private UILabel EpLabel;
	[SerializeField]
	private UISprite[] EpList;
	[SerializeField]
	private UISprite EpIcon;
	
	[SerializeField]
	private UILabel HandCountLabel;
	[SerializeField]
	private UILabel HandCountLabelAlwaysDisp;
	[SerializeField]
	private UISprite HandCountIconSpriteAlwaysDisp;
	
	private ParticleSystem[] GaugeShiftEfcChild;

	/// <summary>
	/// Resting local positions keyed by panel name, filled once in Start; the show and hide tweens
	/// move between these and points above them.
	/// </summary>
	private IDictionary<string, Vector3> DefaultPosDict;

	private bool isPlayer;
	public Vector3 EpPanelOffScreenPosition
	{
		get
		{
			// With the EP rest of (235, 380, 0) set in Start this yields (235, 730, 0);
			// DefaultPosDict is null until Start runs, so reading this earlier throws.
			return DefaultPosDict["EpPanel"] + (Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET);
		}
	}

	void Start()
    {
		// Layout changes only when the saved language is exactly "Eng"; a missing setting falls
		// back to "Jpn".
		var lang = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", "Jpn");
		if (lang == "Eng")
		{
			// In English the PP sprite child is hidden and the three PP labels are raised 11
			// units.
			PPPanel.transform.FindChild("PPIcon/PPSprite").gameObject.SetActive(false);
			var offset = new Vector3(0.0f, 11f, 0.0f);
			PPLabel.transform.localPosition += offset;
			PPLineLabel.transform.localPosition += offset;
			PPMaxLabel.transform.localPosition += offset;
		}

		// Assigning the parent keeps the world position, so the localPosition values read below
		// are relative to the 3D container.
		PPPanel.transform.parent = BattleMgrBase.GetIns().m_Battle3DContainer.transform;

		DefaultPosDict = new Dictionary<string,Vector3>();
		DefaultPosDict["StatusPanel"] = StatusPanel.transform.localPosition;
		// The PP rest keeps its current x and z but forces y to 460.
		DefaultPosDict["PPPanel"] = new Vector3(PPPanel.transform.localPosition.x, 460f, PPPanel.transform.localPosition.z);
		DefaultPosDict["EpPanel"] = new Vector3(235f, 380f, 0f);
		DefaultPosDict["StatusPanelAllwaysDisp"] = StatusPanelAllwaysDisp.transform.localPosition;

		// Starts the PP, deck and grave labels at zero before any battle data arrives.
		SetPp(0, 0);
		SetDeck(0);
		SetGrave(0);
		// Puts both panels at the same off-screen start points that ShowPpEp tweens from: PP 300
		// above its rest, EP 350 above its rest.
		PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.up*300.0f);
		EpPanel.transform.localPosition = EpPanelOffScreenPosition;

		PPPanel.SetActive(false);
		EpPanel.gameObject.SetActive(false);

		PPPanel.SetActive(false);
		EpPanel.gameObject.SetActive(false);
		StatusPanelAllwaysDisp.gameObject.SetActive(false);

		List<GameObject> pattern = new List<GameObject>();
		pattern.Add(this.gameObject);
		pattern.Add(PPPanel);
		pattern.Add(EpPanel.gameObject);

		// The PP panel's parent is now the 3D container, so it is passed to the atlas attachment
		// alongside the EP panel and this object.
		UIManager.GetInstance().AttachAtlas(pattern,true);
	}

	/// <summary>
	/// Stores the battle manager that SetEp queries for the enemy's evolve-this-turn flag.
	/// </summary>
	public void SetUp(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	/// <summary>
	/// With the always-show option on, the sliding always-display panel is shown instead of
	/// StatusPanel.
	/// </summary>
	public void ShowStatus()
	{
		if (BattlePlayerViewBase.AlwaysShowStatusPanel)
		{
			ShowStatusPanelAlways();
			return;
		}

		StatusPanel.SetActive(true);
	}

	public void ShowStatusPanelAlways()
	{
		if (BattlePlayerViewBase.AlwaysShowStatusPanel)
		{
			StatusPanelAllwaysDisp.gameObject.SetActive(true);

			// The panel starts 350 units above its cached rest and eases down to it over 0.5
			// seconds in local space.
			Vector3 presetPos = DefaultPosDict["StatusPanelAllwaysDisp"] + (Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET);
			StatusPanelAllwaysDisp.transform.localPosition = presetPos;
			iTween.MoveTo(StatusPanelAllwaysDisp, iTween.Hash(
				"position", DefaultPosDict["StatusPanelAllwaysDisp"],
				"time", ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND,
				"islocal", true,
				"easetype",iTween.EaseType.easeInOutExpo)
				);
		}
	}

	public void HideStatusPanelAlways()
	{
		if (BattlePlayerViewBase.AlwaysShowStatusPanel)
		{
			// Deactivates immediately, with no slide-out.
			StatusPanelAllwaysDisp.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// isPPMax picks the layout: true gives the base_02 sprite with two pips and the third pip
	/// hidden; false gives base_01 with three pips and a mirrored panel and icon. Both panels then
	/// snap off screen and slide in, EP 0.1 seconds after PP, and are activated.
	/// </summary>
	public void ShowPpEp(bool isPPMax)
	{
		if(isPPMax)
		{
			EpIcon.transform.localPosition = new Vector3(-10.5f, -3.6f, 0.0f);

			EpPanel.spriteName = "battle_evo_base_02";
			//EpList,EpIcon
			EpList[0].spriteName = "battle_icon_evo_off_mini";
			EpList[1].spriteName = "battle_icon_evo_off_mini";
			EpList[2].spriteName = "battle_icon_evo_off_mini";
			EpList[0].transform.localPosition = new Vector3(8.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(26.8f, -59.2f, 0.0f);
			EpList[2].gameObject.SetActive(false);
		}
		else
		{
			EpIcon.transform.localPosition = new Vector3(10f, -3.6f, 0.0f);

			EpPanel.spriteName = "battle_evo_base_01";
			//EpList,EpIcon
			EpList[0].spriteName = "battle_icon_evo_off_mini";
			EpList[1].spriteName = "battle_icon_evo_off_mini";
			EpList[2].spriteName = "battle_icon_evo_off_mini";
			EpList[0].transform.localPosition = new Vector3(15.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(-3.6f, -59.2f, 0.0f);
			EpList[2].transform.localPosition = new Vector3(-22.2f, -59.2f, 0.0f);
			// Negating x scale toggles the mirror rather than setting it, so two calls of this
			// branch restore the original orientation; PlayIncreaseMaxEpAnimation toggles it the
			// same way.
			EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
			EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
		}
		// Resetting to the off-screen start before tweening makes the slide-in play even if the
		// panels were already at rest.
		PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.up*300.0f);
		EpPanel.transform.localPosition = EpPanelOffScreenPosition;
		iTween.MoveTo(PPPanel, iTween.Hash(
			"position", DefaultPosDict["PPPanel"],
			"time", 0.5f,
			"islocal", true,
			"easetype",iTween.EaseType.easeInOutExpo)
		);
		iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
			"position", DefaultPosDict["EpPanel"],
			"time", 0.5f,
			"delay", 0.1f,
			"islocal", true,
			"easetype",iTween.EaseType.easeInOutExpo)
		);

		PPPanel.SetActive(true);
		EpPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Slides both panels back to the off-screen points used by Start; they stay active.
	/// </summary>
	public void HideUI()
	{
		iTween.MoveTo(PPPanel, iTween.Hash(
			"position", DefaultPosDict["PPPanel"] + (Vector3.up*300.0f),
			"time", 0.5f,
			"islocal", true,
			"easetype",iTween.EaseType.easeInOutExpo));
		iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
			"position", EpPanelOffScreenPosition,
			"time", 0.5f,
			"islocal", true,
			"easetype",iTween.EaseType.easeInOutExpo));
	}

	public void SetDeck(int num) {
		DeckLabel.text = num.ToString();
		DeckLabelAlwaysDisp.text = num.ToString();
	}
	public void SetGrave(int num) {
		GraveLabel.text = num.ToString();
		GraveLabelAlwaysDisp.text = num.ToString();
	}

	/// <summary>
	/// Only the always-display label and icon are updated here, and both take the color chosen for
	/// the hand count.
	/// </summary>
	public void SetHandCount(int num)
	{
		HandCountLabelAlwaysDisp.text = num.ToString();

		var sprite = HandCountIconSpriteAlwaysDisp;
		var color = ClassInfomationUIBase.GetHandCardCountColor(num);
		HandCountLabelAlwaysDisp.color = color;
		sprite.color = color;
	}

	public void SetPp(int num, int max)
	{
		PPLabel.text = num.ToString();
		PPMaxLabel.text = max.ToString();
	}

	public void PlayIncreaseMaxPpAnimation(int oldMaxPp, int newMaxPp) { }

	/// <summary>
	/// A positive evo shows that number on the label with the off icon and returns before touching
	/// the pips or _battleMgr. Otherwise the label is hidden, the icon follows the enemy's
	/// NowTurnEvol, and the first cnt active pips light up; for example cnt 2 with three active
	/// pips lights pips 0 and 1.
	/// </summary>
	public void SetEp(int evo ,int cnt)
	{
		if(evo > 0)
		{
			EpIcon.spriteName = "battle_icon_evo_off";
			EpLabel.gameObject.SetActive(true);
			EpLabel.text = evo.ToString();
			return;
		}
		if (_battleMgr.BattleEnemy.NowTurnEvol)
		{
			EpIcon.spriteName = "battle_icon_evo_on";
			EpLabel.gameObject.SetActive(false);
		}
		else
		{
			EpIcon.spriteName = "battle_icon_evo_off";
			EpLabel.gameObject.SetActive(false);
		}
		// The loop is fixed at three pips, so EpList needs at least three entries; pips that are
		// inactive, like the third in the two-pip layout, keep their sprite.
		for(int i=0; i<3; ++i)
		{
			if(EpList[i] != null && EpList[i].gameObject.activeSelf)
			{
				if(i < cnt)
				{
					EpList[i].spriteName = "battle_icon_evo_on_mini";
				}
				else
				{
					EpList[i].spriteName = "battle_icon_evo_off_mini";
				}
			}
		}
		// A count of zero or less forces the off icon even when NowTurnEvol is set.
		if(cnt <= 0)
		{
			EpIcon.spriteName = "battle_icon_evo_off";
		}
	}

	/// <summary>
	/// The returned effect, when run, switches to the three-pip base_01 layout, reactivates the
	/// third pip and toggles the mirror like the false branch of ShowPpEp.
	/// </summary>
	public VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp)
	{
		return InstantVfx.Create(() => {
			// パネルだけ差し替える
			EpPanel.spriteName = "battle_evo_base_01";
			EpIcon.transform.localPosition = new Vector3(10f, -3.6f, 0.0f);
			EpList[0].transform.localPosition = new Vector3(15.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(-3.6f, -59.2f, 0.0f);
			EpList[2].transform.localPosition = new Vector3(-22.2f, -59.2f, 0.0f);
			EpList[2].gameObject.SetActive(true);
			EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
			EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
		});
	}

	public VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp)
	{
		return InstantVfx.Create(() => {
			// Plays the EP effect at each newly usable pip; for example old 1 and gained 2 plays
			// it at pips 1 and 2.
			for (int i = oldUsableEpAmount; i < (oldUsableEpAmount + amountOfUsableEpGained); i++)
			{
				GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_UI_EP_5, EpList[i].transform.position);
			}
		});
	}

	/// <summary>
	/// Tweens the normal status panel, deck and grave labels and their icons; the always-display
	/// elements keep their color.
	/// </summary>
	public void ChangeColor(Color color, float time){
		TweenColor.Begin(StatusPanel, time, color);
		
		TweenColor.Begin(DeckLabel.gameObject, time, color);
		TweenColor.Begin(GraveLabel.gameObject, time, color);
		
		TweenColor.Begin(DeckIconSprite.gameObject, time, color);
		TweenColor.Begin(GraveIconSprite.gameObject, time, color);
	}

	public Transform GetClassInfoAnchor(){
		// FindChild returns null when no "AnchorTR" child exists.
		return gameObject.transform.FindChild("AnchorTR");
	}

	public GameObject GetPPPanel()
	{
		return PPPanel;
	}

	public GameObject GetEPIcon()
	{
		return EpIcon.gameObject;
	}
}
