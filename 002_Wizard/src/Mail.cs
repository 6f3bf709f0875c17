using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The present box (UIManager.ViewScene.Mail). My page fetches the first page of presents and
/// then opens this screen. Each present has a receive button (Receive_(present id)); the receive
/// all button takes every present shown. Received items go into the player's inventory and are
/// listed in a dialog; the history tab lists what was received before.
/// </summary>
public class Mail : UIBase
{
	[SerializeField]
	private GameObject _presentRoot;

	[SerializeField]
	private GameObject _historyRoot;

	[SerializeField]
	private UIButton PresentTabButton;

	[SerializeField]
	private UIButton HistoryTabButton;

	[SerializeField]
	private UIButton ReceiveAllButton;

	[SerializeField]
	private UIButton NextPageButton;

	[SerializeField]
	private UILabel _emptyLabel;

	private readonly List<GameObject> _rows = new List<GameObject>();

	/// <summary>
	/// Time left until a present expires (limitTime: unix time), from the server time of the last
	/// answer plus the time passed since: days, else hours, else minutes.
	/// </summary>
	public static string GetTimeLeft(long limitTime)
	{
		System.DateTime dateTime = Wizard.Data.User.ConnectTime.AddSeconds(Time.realtimeSinceStartup - Wizard.Data.User.ConnectSinceStartUp);
		System.TimeSpan timeSpan = ConvertTime.UnixTimeToDateTime((int)limitTime) - dateTime;
		SystemText systemText = Wizard.Data.SystemText;
		if (timeSpan.TotalDays >= 1.0)
		{
			return systemText.Get("Mail_0023", ((int)timeSpan.TotalDays).ToString());
		}
		if (timeSpan.TotalHours >= 1.0)
		{
			return systemText.Get("Mail_0024", ((int)timeSpan.TotalHours).ToString());
		}
		return systemText.Get("Mail_0025", System.Math.Max(0, (int)timeSpan.TotalMinutes).ToString());
	}

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
		UIManager.GetInstance().CreateTopBar(base.gameObject, Wizard.Data.SystemText.Get("Mail_0021"), UIManager.ViewScene.MyPage, true, null);
		EventDelegate.Set(PresentTabButton.onClick, delegate
		{
			ShowTab(true);
		});
		EventDelegate.Set(HistoryTabButton.onClick, delegate
		{
			ShowTab(false);
		});
		EventDelegate.Set(ReceiveAllButton.onClick, OnClickReceiveAll);
		EventDelegate.Set(NextPageButton.onClick, OnClickNextPage);
		base.onFirstStart();
	}

	protected override void onOpen()
	{
		base.onOpen();
		Refresh();
		ShowTab(true);
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	private void ShowTab(bool isPresent)
	{
		_presentRoot.SetActive(isPresent);
		_historyRoot.SetActive(!isPresent);
	}

	/// <summary>Rebuilds the rows from Data.MailTop.</summary>
	private void Refresh()
	{
		for (int i = 0; i < _rows.Count; i++)
		{
			Object.Destroy(_rows[i]);
		}
		_rows.Clear();
		MailDataDetail data = Wizard.Data.MailTop.data;
		if (data == null)
		{
			return;
		}
		foreach (MailData mail in data.mail_data_list)
		{
			GameObject gameObject = AddRow(_presentRoot, "Present_" + mail.mail_id, mail);
			GameObject receiveButton = new GameObject("Receive_" + mail.mail_id);
			receiveButton.transform.parent = gameObject.transform;
			receiveButton.transform.localScale = Vector3.one;
			string id = mail.mail_id.ToString();
			EventDelegate.Set(receiveButton.AddComponent<UIButton>().onClick, delegate
			{
				Receive(new string[1] { id });
			});
			Debug.Log("[Present] " + mail.mail_id + ": " + ReceiveReward.getTitle(mail) + " " + mail.message + " " + mail.create_time);
		}
		foreach (MailData item in data.mail_history_list)
		{
			AddRow(_historyRoot, "History_" + item.mail_id, item);
		}
		ReceiveAllButton.isEnabled = data.mail_data_list.Count > 0;
		_emptyLabel.text = Wizard.Data.SystemText.Get("Mail_0031");
		_emptyLabel.gameObject.SetActive(data.mail_data_list.Count == 0);
	}

	private GameObject AddRow(GameObject parent, string name, MailData mail)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = new Vector3(0f, -110f * parent.transform.childCount, 0f);
		gameObject.transform.localScale = Vector3.one;
		gameObject.AddComponent<UILabel>().text = ReceiveReward.getTitle(mail) + "  " + mail.message + "  " + mail.create_time;
		if (mail.limit_type == (int)MAIL_DATA_LIMIT_TYPE.MAIL_LIMIT_TIME)
		{
			gameObject.GetComponent<UILabel>().text += "  " + GetTimeLeft(mail.reward_limit_time);
		}
		_rows.Add(gameObject);
		return gameObject;
	}

	private void OnClickReceiveAll()
	{
		Receive((from m in Wizard.Data.MailTop.data.mail_data_list
			select m.mail_id.ToString()).ToArray());
	}

	/// <summary>Receives the given presents, adds them to the inventory and lists them.</summary>
	private void Receive(string[] presentIds)
	{
		if (presentIds.Length == 0)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		MailReadTask mailReadTask = new MailReadTask(MailReadTask.MAIL_READ);
		mailReadTask.SetParameter(presentIds, MailReadTask.MAIL_READ);
		StartCoroutine(Toolbox.NetworkManager.Connect(mailReadTask, delegate
		{
			List<ReceivedReward> total_recieve_count_list = Wizard.Data.ReadMail.data.total_recieve_count_list;
			ReceiveReward.updateAllMoney(total_recieve_count_list);
			UIManager.GetInstance().UpDateCrystalNum();
			UIManager.GetInstance().UpDateRupyNum();
			foreach (ReceivedReward item in total_recieve_count_list)
			{
				Debug.Log("[Received] " + ReceiveReward.getTitle((Item.Id)item.reward_type, item.reward_id, item.reward_count, item.item_type));
			}
			ReceiveReward receiveReward = NGUITools.AddMissingComponent<ReceiveReward>(base.gameObject);
			GameObject gameObject = CreateRewardItemTemplate();
			receiveReward.ShowReadDialog(total_recieve_count_list, gameObject, base.gameObject, NGUITools.AddMissingComponent<ResourceHandler>(base.gameObject));
			Object.Destroy(gameObject);
			Refresh();
		}));
	}

	/// <summary>
	/// The row ReceiveReward copies for each received item: an expand button, a button table with
	/// the shortcut buttons (with their captions), the item's picture, name and the not-usable label.
	/// </summary>
	private static GameObject CreateRewardItemTemplate()
	{
		GameObject gameObject = new GameObject("RewardItem");
		NguiObjs nguiObjs = gameObject.AddComponent<NguiObjs>();
		nguiObjs.objs = new List<GameObject>
		{
			NewChild(gameObject, "Expand"),
			NewChild(gameObject, "ButtonTable"),
			NewChild(gameObject, "Item")
		};
		nguiObjs.objs[1].AddComponent<UITable>();
		nguiObjs.buttons = new UIButton[3]
		{
			NewChild(gameObject, "ExpandButton").AddComponent<UIButton>(),
			NewChild(nguiObjs.objs[1], "ActionButton").AddComponent<UIButton>(),
			NewChild(nguiObjs.objs[1], "ActionButtonAlone").AddComponent<UIButton>()
		};
		// The shortcut buttons' captions.
		NewChild(nguiObjs.buttons[1].gameObject, "Label").AddComponent<UILabel>();
		NewChild(nguiObjs.buttons[2].gameObject, "Label").AddComponent<UILabel>();
		nguiObjs.labels = new UILabel[3]
		{
			NewChild(gameObject, "Name").AddComponent<UILabel>(),
			NewChild(gameObject, "Count").AddComponent<UILabel>(),
			NewChild(gameObject, "NotUsable").AddComponent<UILabel>()
		};
		nguiObjs.textures = new UITexture[1] { NewChild(gameObject, "Picture").AddComponent<UITexture>() };
		return gameObject;
	}

	private static GameObject NewChild(GameObject parent, string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent.transform;
		return gameObject;
	}

	/// <summary>Fetches the next page of presents.</summary>
	private void OnClickNextPage()
	{
		MailTopTask mailTopTask = GameMgr.GetIns().GetMailTopTask();
		mailTopTask.SetParameterToNextPage();
		StartCoroutine(Toolbox.NetworkManager.Connect(mailTopTask, delegate
		{
			Refresh();
		}));
	}
}
