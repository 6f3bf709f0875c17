/*
 * Wires the buttons of my page's other menu to their handlers and records which ones exist. Every
 * handler first plays the decide sound. Some switch the view scene or open a web view, while item
 * history, players battled and replays first fetch their data from the server in a coroutine and
 * only then build a dialog. The two history lists are turned into one text line per entry and
 * shown in a large dialog that only closes.
 */
using System.Collections.Generic;
using System.Text;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData;
using Wizard.Scripts.Network.Task.ItemAcquireHistory;

namespace Wizard
{
	/// <summary>
	/// The buttons of my page's "other" menu: profile, ranking, item history, players battled,
	/// replays, settings, account link, help, terms and video hosting. Init wires them and lists the ones shown
	/// in _enableOtherButtons, in order, for MyPageOtherButtonMove to slide in.
	/// </summary>
	public class MyPageOtherButtons : MonoBehaviour
	{
		[SerializeField]
		private UIButton ProfileButton;

		[SerializeField]
		private UIButton RankingButton;

		[SerializeField]
		private UIButton ItemHistoryButton;

		[SerializeField]
		private UIButton PlayedTogetherButton;

		[SerializeField]
		private UIButton ReplayButton;

		[SerializeField]
		private UIButton SettingButton;

		[SerializeField]
		private UIButton AccountButton;

		[SerializeField]
		private UIButton HelpButton;

		[SerializeField]
		private UIButton TermsButton;

		[SerializeField]
		private UIButton VideoHostingButton;

		/// <summary>The buttons shown, in menu order.</summary>
		public List<UIButton> _enableOtherButtons = new List<UIButton>();

		private bool _isInit;

		public void Init()
		{
			// Init is public and also called from Start; the flag turns every later call into a
			// no-op, so handlers are set and the list is built only once.
			if (_isInit)
			{
				return;
			}
			_isInit = true;
			// The list is public, so it is emptied first; only the buttons wired below end up in
			// it.
			_enableOtherButtons.Clear();
			Add(ProfileButton, OnClickProfile);
			Add(RankingButton, OnClickRanking);
			Add(ItemHistoryButton, OnClickItemHistory);
			Add(PlayedTogetherButton, OnClickPlayedTogether);
			Add(ReplayButton, OnClickReplay);
			Add(SettingButton, OnClickSetting);
			Add(AccountButton, OnClickAccount);
			Add(HelpButton, OnClickHelp);
			Add(TermsButton, OnClickTerms);
			Add(VideoHostingButton, OnClickVideoHosting);
		}

		private void Start()
		{
			Init();
		}

		private void Add(UIButton button, EventDelegate.Callback onClick)
		{
			// An unassigned button is skipped entirely: it gets no handler and takes no place in
			// the list, so the buttons after it move up.
			if (button == null)
			{
				return;
			}
			// EventDelegate.Set replaces whatever delegates onClick already held, leaving this
			// handler as its only one.
			EventDelegate.Set(button.onClick, onClick);
			_enableOtherButtons.Add(button);
		}

		private static void PlayDecideSe()
		{
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		}

		private void OnClickProfile()
		{
			PlayDecideSe();
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.IsUpdateFooterMenuTexture = true;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile, changeViewSceneParam);
		}

		private void OnClickRanking()
		{
			PlayDecideSe();
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ranking);
		}

		private void OnClickSetting()
		{
			PlayDecideSe();
			UIManager.GetInstance().createSetting();
		}

		private void OnClickReplay()
		{
			PlayDecideSe();
			// The replay list comes from the server before its dialog opens.
			ReplayInfoTask task = new ReplayInfoTask();
			task.SetParameter();
			// This coroutine runs on the UIManager instance rather than on this component, and the
			// replay dialog is created in Connect's callback.
			UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, code => UIManager.GetInstance().CreateReplayDialog()));
		}

		private void OnClickAccount()
		{
			PlayDecideSe();
			// While the video hosting manager reports recording or publishing, a privacy dialog is
			// shown in place of the account screen.
			if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
			{
				VideoHostingUtil.CreateDialogPrivacyAccount();
				return;
			}
			UIManager.GetInstance().createAccount(AccountBase.DisplayType.TITLE, AccountBase.TransitionOriginalScreen.OTHER);
		}

		private void OnClickHelp()
		{
			PlayDecideSe();
			UIManager.GetInstance().OpenWebView(UIManager.WebViewType.HELP);
		}

		private void OnClickTerms()
		{
			PlayDecideSe();
			UIManager.GetInstance().OpenWebView(UIManager.WebViewType.TOS);
		}

		/// <summary>The video hosting (live broadcast and recording) settings.</summary>
		private void OnClickVideoHosting()
		{
			PlayDecideSe();
			VideoHostingUtil.CreateVideoHostingSetting();
		}

		private void OnClickItemHistory()
		{
			PlayDecideSe();
			ItemAcquireHistoryInfoTask itemAcquireHistoryInfoTask = new ItemAcquireHistoryInfoTask();
			itemAcquireHistoryInfoTask.SetParameter();
			// Unlike the replay handler, this coroutine runs on this component itself.
			StartCoroutine(Toolbox.NetworkManager.Connect(itemAcquireHistoryInfoTask, delegate
			{
				StringBuilder stringBuilder = new StringBuilder();
				// Reads Data.ItemAcquireHistoryInfo inside the callback. Each entry becomes one
				// line of local time, reward title and message, separated by two spaces.
				foreach (ItemAcquireHistory history in Data.ItemAcquireHistoryInfo.Histories)
				{
					stringBuilder.AppendLine(string.Format("{0}  {1}  {2}", ConvertTime.ToLocal(history.acquireTime, ConvertTime.FORMAT.TIME_DATE_LONG), ReceiveReward.getTitle((Item.Id)history.rewardType, history.rewardDetailId, history.count, history.itemType), history.message));
				}
				ShowListDialog("OtherTop_0031", stringBuilder.ToString());
			}));
		}

		private void OnClickPlayedTogether()
		{
			PlayDecideSe();
			PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
			playedTogetherInfoTask.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(playedTogetherInfoTask, delegate
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (PlayedTogetherHistory history in Data.PlayedTogetherInfo.data.historyList)
				{
					// A line reads time, name, "ID:" with the viewer id, then the friend label for
					// friends or nothing, so lines for non-friends end in two spaces.
					stringBuilder.AppendLine(string.Format("{0}  {1}  ID:{2}  {3}", ConvertTime.ToLocal(history.battle_time, ConvertTime.FORMAT.TIME_DATE_LONG), history.name, history.viewer_id, history.is_friend ? Data.SystemText.Get("Friend_0001") : string.Empty));
				}
				ShowListDialog("OtherTop_0032", stringBuilder.ToString());
			}));
		}

		/// <summary>A dialog with one line per entry.</summary>
		private static void ShowListDialog(string titleId, string text)
		{
			// The whole list goes into one text body of an XL dialog whose only button closes it;
			// the title is looked up from the given system text id.
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
			dialogBase.SetSize(DialogBase.Size.XL);
			dialogBase.SetTitleLabel(Data.SystemText.Get(titleId));
			dialogBase.SetText(text, false);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		}
	}
}
