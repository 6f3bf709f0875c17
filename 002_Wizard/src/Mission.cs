/*
 * The screen keeps a static reference to its open instance, so the static UpdateMissions, usable
 * as a request callback, can redraw it. Every redraw destroys the rows built before and rebuilds
 * missions and achievements from Wizard.Data.MissionInfo.data. Retire and receive buttons send
 * their own requests and redraw on success. The static scene value picks the tab on the next open
 * and is then reset to missions.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The missions and achievements screen (UIManager.ViewScene.Mission). My page fetches the mission
/// info first and then opens this screen; UpdateMissions refreshes it with the latest info. Each
/// mission row has a retire button (Retire_(mission id)) while a swap is allowed; each achieved
/// achievement not yet received has a receive button (Receive_(achievement id)). The receive
/// setting button switches mission rewards between the present box and direct receipt.
/// </summary>
public class Mission : UIBase
{
	[SerializeField]
	private GameObject _missionRoot;

	[SerializeField]
	private GameObject _achievementRoot;

	[SerializeField]
	private UIButton MissionTabButton;

	[SerializeField]
	private UIButton AchievementTabButton;

	[SerializeField]
	private UIButton ReceiveSettingButton;

	[SerializeField]
	private UILabel _receiveSettingLabel;

	private readonly List<GameObject> _rows = new List<GameObject>();

	private static Mission _instance;

	/// <summary>The tab the screen opens on: 0 missions, 1 achievements.</summary>
	public static int scene;

	public override void onFirstStart()
	{
		// Set before anything else, so UpdateMissions can reach this screen once it exists.
		_instance = this;
		IsShowFooterMenu = true;
		UIManager.GetInstance().CreateTopBar(base.gameObject, Wizard.Data.SystemText.Get("Mission_0003"), UIManager.ViewScene.MyPage, true, null);
		EventDelegate.Set(MissionTabButton.onClick, delegate
		{
			ShowTab(true);
		});
		EventDelegate.Set(AchievementTabButton.onClick, delegate
		{
			ShowTab(false);
		});
		EventDelegate.Set(ReceiveSettingButton.onClick, OnClickReceiveSetting);
		base.onFirstStart();
	}

	protected override void OnDestroy()
	{
		// Cleared only when this object is the stored one, so a newer screen's reference survives
		// an older one's destruction.
		if (_instance == this)
		{
			_instance = null;
		}
		base.OnDestroy();
	}

	protected override void onOpen()
	{
		base.onOpen();
		Refresh();
		// Only scene 1 opens the achievements tab; 0 or any other value opens missions.
		ShowTab(scene != 1);
		// Reset so that a later open without a new choice lands on missions.
		scene = 0;
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	/// <summary>Shows the mission info fetched last on the open mission screen.</summary>
	public static void UpdateMissions(NetworkTask.ResultCode result)
	{
		// The result code is ignored. Nothing happens when no screen exists or its object is
		// inactive in the hierarchy; onOpen redraws from the data anyway.
		if (_instance != null && _instance.gameObject.activeInHierarchy)
		{
			_instance.Refresh();
		}
	}

	private void ShowTab(bool isMission)
	{
		_missionRoot.SetActive(isMission);
		_achievementRoot.SetActive(!isMission);
	}

	/// <summary>Rebuilds the rows from Data.MissionInfo.</summary>
	private void Refresh()
	{
		for (int i = 0; i < _rows.Count; i++)
		{
			Object.Destroy(_rows[i]);
		}
		_rows.Clear();
		MissionInfoDetail data = Wizard.Data.MissionInfo.data;
		// With no mission info loaded the screen stays empty, and the receive setting label keeps
		// its old text.
		if (data == null)
		{
			return;
		}
		foreach (UserMission mission in data.user_mission_list)
		{
			GameObject gameObject = AddRow(_missionRoot, "Mission_" + mission.mission_id, string.Format("{0}  {1}/{2}  {3}", mission.achieved_message, mission.progress, mission.goal, ReceiveReward.getTitle((Item.Id)mission.reward.reward_type, mission.reward.reward_id, mission.reward.reward_count, mission.reward.item_type)));
			// A retire button appears only while the server allows retiring and the mission is not
			// yet achieved.
			if (data.can_retire && !mission.is_achieved)
			{
				// Copied so that each button's delegate keeps the id of its own row.
				int missionId = mission.mission_id;
				AddButton(gameObject, "Retire_" + missionId, delegate
				{
					Retire(missionId);
				});
			}
			Debug.Log(string.Format("[Mission] {0} {1}/{2}{3}", mission.achieved_message, mission.progress, mission.goal, mission.is_achieved ? " achieved" : string.Empty));
		}
		foreach (UserAchievement achievement in data.user_achievement_list)
		{
			GameObject achievementRow = AddRow(_achievementRoot, "Achievement_" + achievement.achievement_id, string.Format("{0}  {1}/{2}", achievement.achieved_message, achievement.progress, achievement.goal));
			// Only achievements that are achieved but not yet received get a receive button.
			if (achievement.is_achieved && !achievement.is_received)
			{
				UserAchievement target = achievement;
				AddButton(achievementRow, "Receive_" + achievement.achievement_id, delegate
				{
					ReceiveAchievement(target);
				});
			}
			Debug.Log(string.Format("[Achievement] {0} {1}/{2}{3}", achievement.achieved_message, achievement.progress, achievement.goal, achievement.is_received ? " received" : (achievement.is_achieved ? " achieved" : string.Empty)));
		}
		// The label shows the setting in force: PresentBox picks "Mission_0040" and Direct picks
		// "Mission_0041".
		_receiveSettingLabel.text = Wizard.Data.SystemText.Get((data.mission_receive_type == MissionInfoDetail.eMissionReceiveType.PresentBox) ? "Mission_0040" : "Mission_0041");
	}

	private GameObject AddRow(GameObject parent, string name, string text)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		// The position is set after parenting, so the count includes the new row. Under an empty
		// root the first row sits at -120 and the second at -240.
		gameObject.transform.localPosition = new Vector3(0f, -120f * parent.transform.childCount, 0f);
		gameObject.transform.localScale = Vector3.one;
		gameObject.AddComponent<UILabel>().text = text;
		_rows.Add(gameObject);
		return gameObject;
	}

	private void AddButton(GameObject row, string name, EventDelegate.Callback onClick)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = row.transform;
		gameObject.transform.localScale = Vector3.one;
		EventDelegate.Set(gameObject.AddComponent<UIButton>().onClick, onClick);
	}

	/// <summary>Swaps a mission for another after the player confirms.</summary>
	private void Retire(int missionId)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.S);
		dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Common_0021"));
		dialogBase.SetText(Wizard.Data.SystemText.Get("Mission_0004"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.onPushButton1 = delegate
		{
			// The request is built only inside the first button's handler, so nothing is sent
			// until the player confirms.
			MissionRetireTask missionRetireTask = new MissionRetireTask();
			missionRetireTask.SetParameter(missionId);
			StartCoroutine(Toolbox.NetworkManager.Connect(missionRetireTask, delegate
			{
				// Redraws from Data.MissionInfo once the request succeeds.
				Refresh();
			}));
		};
	}

	/// <summary>Receives an achievement's reward; it goes straight to the player's items.</summary>
	private void ReceiveAchievement(UserAchievement achievement)
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		AchievementReceiveRewardTask achievementReceiveRewardTask = new AchievementReceiveRewardTask();
		// The request carries both the achievement id and its goal.
		achievementReceiveRewardTask.SetParameter(achievement.achievement_id, achievement.goal);
		StartCoroutine(Toolbox.NetworkManager.Connect(achievementReceiveRewardTask, delegate
		{
			// The crystal and rupy counters are redrawn before the dialog that shows the
			// achievement's message.
			UIManager.GetInstance().UpDateCrystalNum();
			UIManager.GetInstance().UpDateRupyNum();
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
			dialogBase.SetSize(DialogBase.Size.S);
			dialogBase.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0029"));
			dialogBase.SetText(achievement.achieved_message);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			Refresh();
		}));
	}

	private void OnClickReceiveSetting()
	{
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		MissionInfoDetail data = Wizard.Data.MissionInfo.data;
		// Flips between the two receive types. Data is read without a null check, so the mission
		// info must already be loaded.
		MissionInfoDetail.eMissionReceiveType type = (data.mission_receive_type == MissionInfoDetail.eMissionReceiveType.PresentBox) ? MissionInfoDetail.eMissionReceiveType.Direct : MissionInfoDetail.eMissionReceiveType.PresentBox;
		MissionChangeReceiveSettingTask missionChangeReceiveSettingTask = new MissionChangeReceiveSettingTask();
		missionChangeReceiveSettingTask.SetParameter(type);
		StartCoroutine(Toolbox.NetworkManager.Connect(missionChangeReceiveSettingTask, delegate
		{
			// The local setting changes only in the success callback, so a failed request leaves
			// the screen as it was.
			data.mission_receive_type = type;
			Refresh();
		}));
	}
}
