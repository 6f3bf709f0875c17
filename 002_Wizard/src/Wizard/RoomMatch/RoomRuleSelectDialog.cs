/*
 * Shows the room-rule dialog and lets the player pick a rule from a drum-roll list, grouped as
 * normal or two-pick rules, and set the friend-watch permission. Awake splits the ROOM_RULE_DATA
 * table into the two groups. Create builds the dialog and calls Initialize, which moves a rule
 * under maintenance to the first available one. Opening a drum copies the setting into static
 * fields and closes this dialog, because the drum cannot be nested over it. Deciding or cancelling
 * the drum then builds a fresh dialog from the saved setting, re-entering two-pick mode when the
 * rule needs it. Create invokes the setting's OnDecide callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// ルーム設定を扱うスクリーン
	/// </summary>
	public class RoomRuleSelectDialog : MonoBehaviour
	{
		public const string ROOM_PREFAB_PATH = "UI/layoutParts/RoomRuleSelectWindow";

		[SerializeField] private GameObject _roomDialogPrefab;
		[SerializeField] private UIButton _twoPickRuleChangeButton;
		[SerializeField] private UIButton _normalRuleChangeButton;
		[SerializeField] private GameObject _twoPickRoot;
		[SerializeField] private GameObject _normalRuleRoot;
		[SerializeField] private UILabel _normalRuleLabel;
		[SerializeField] private UILabel _twoPickLabel;
		[SerializeField] private UIToggle _friendWatchToggle;

		private bool _enableToggleSE = false;
		private RoomRuleSetting _setting;
		private List<RoomRuleData> _normalRuleList = new List<RoomRuleData>();
		private List<RoomRuleData> _twoPickRuleList = new List<RoomRuleData>();

		/// <summary>
		/// Static because the dialog instance is closed while the drum is open; this holds a
		/// reference to the caller's setting, not a copy.
		/// </summary>
		private static RoomRuleSetting _settingSave;
		/// <summary>
		/// Working copy edited by the drum selection and copied into _settingSave only on decide.
		/// </summary>
		private static RoomRuleSetting _settingTemp;
		private static GameObject _roomDialogPrefabSave;
		private bool _is2pick;
		private DialogBase _dialogSelf; 

		/// <summary>
		/// このダイアログで選択できる対戦ルール
		/// </summary>
		private struct RoomRuleData
		{
			public readonly RoomConnectController.eRule _rule;
			public readonly NetworkDefine.MAINTENANCE_TYPE _maintenanceType;
			public readonly bool _isTwoPick;

			public RoomRuleData(
				RoomConnectController.eRule rule,
				NetworkDefine.MAINTENANCE_TYPE maintenanceType,
				bool isTwoPick)
			{
				_rule = rule;
				_maintenanceType = maintenanceType;
				_isTwoPick = isTwoPick;
			}
		}

		/// <summary>
		/// Pairs each rule with the maintenance code that disables it and with its two-pick group.
		/// </summary>
		private static readonly RoomRuleData[] ROOM_RULE_DATA = new RoomRuleData[]
		{
			new RoomRuleData(RoomConnectController.eRule.Normal, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO1, false),
			new RoomRuleData(RoomConnectController.eRule.NormalBO3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3, false),
			new RoomRuleData(RoomConnectController.eRule.NormalBO5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5, false),
			new RoomRuleData(RoomConnectController.eRule.TwoPick, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK, true),
			new RoomRuleData(RoomConnectController.eRule.TwoPickBackDraft, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_BACKDRAFT, true),
		};

		/// <summary>
		/// Awake runs during Instantiate, so the rule lists are filled before Initialize; Start
		/// runs later, after any Set2PickMode call.
		/// </summary>
		public static DialogBase Create(RoomRuleSetting ruleSetting, out RoomRuleSelectDialog roomDialog)
		{
			DialogBase room = UIManager.GetInstance().CreateDialogClose(false);
			room.SetSize(DialogBase.Size.M);
			room.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			room.SetButtonText(Data.SystemText.Get("RoomBattle_0074"), null, null);

			RoomRuleSelectDialog roomDialogInstance = MonoBehaviour.Instantiate(Toolbox.ResourcesManager.LoadObject<RoomRuleSelectDialog>(ROOM_PREFAB_PATH, false, false));

			room.SetObj(roomDialogInstance.gameObject);
			room.onPushButton1 = roomDialogInstance.OnPushCreateButton;
			roomDialogInstance.Initialize(ruleSetting, room);
			roomDialog = roomDialogInstance;
			return room;
		}

		void Awake()
		{
			for (int i = 0 ; i < ROOM_RULE_DATA.Length ; i++)
			{
				if (ROOM_RULE_DATA[i]._isTwoPick)
				{
					this._twoPickRuleList.Add(ROOM_RULE_DATA[i]);
				}
				else
				{
					this._normalRuleList.Add(ROOM_RULE_DATA[i]);
				}
			}
		}

		void OnClickBackSprite(GameObject obj)
		{
			_dialogSelf.Close();
		}

		public void Initialize(RoomRuleSetting setting, DialogBase dialog)
		{
			_dialogSelf = dialog;
			_setting = setting;
			CheckDefaultSetting();
			RefreshSetting();
		}

		/// <summary>
		/// Only rules in the current group are checked. If the selected rule is under maintenance,
		/// it is replaced by the first rule in the group that is not. For example, with Normal
		/// selected and the BO1 code listed, the rule becomes NormalBO3. If every rule in the group
		/// is under maintenance, the rule becomes None.
		/// </summary>
		void CheckDefaultSetting()
		{
			var defaultRule = RoomConnectController.eRule.None;
			bool resetting = false;

			for (int i = 0; i < ROOM_RULE_DATA.Length; i++)
			{
				if (ROOM_RULE_DATA[i]._isTwoPick != _is2pick)
				{
					continue;
				}

				if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(ROOM_RULE_DATA[i]._maintenanceType))
				{
					if (ROOM_RULE_DATA[i]._rule == _setting.Rule)
					{
						resetting = true;
					}
					continue;
				}

				if (defaultRule == RoomConnectController.eRule.None)
				{
					defaultRule = ROOM_RULE_DATA[i]._rule;
				}
			}

			if (resetting)
			{
				_setting.Rule = defaultRule;
			}
		}

		void RefreshSetting()
		{
			_normalRuleLabel.text = RoomRuleSetting.GetWinTypeString(_setting.Rule);
			_twoPickLabel.text = RoomRuleSetting.GetBattleTypeString(_setting.Rule);
		}

		/// <summary>
		/// _is2pick is already final here when ReCreateDialog called Set2PickMode, so the title and
		/// the hidden two-pick root follow it.
		/// </summary>
		void Start()
		{
			if (_is2pick)
			{
				_dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0090"));
			}
			else
			{
				_twoPickRoot.SetActive(false);
				_dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0071"));
			}
			_normalRuleChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnChangeNormalRuleButton();
			}));
			_friendWatchToggle.onChange.Add(new EventDelegate(() =>
			{
				OnClickFriendWatchButton();
			}));
			_twoPickRuleChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnPushBattleTypeButton();
			}));

			if (_setting == null)
			{
				_setting = new RoomRuleSetting();
			}

			// Restoring the saved toggle value may raise onChange; that first change is the one
			// that plays no sound.
			_friendWatchToggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT);

			RefreshSetting();
		}
		public void Set2PickMode()
		{
			_twoPickRoot.SetActive(true);
			_normalRuleRoot.SetActive(false);
			_is2pick = true;
			// The maintenance check is run again, now against the two-pick rules.
			CheckDefaultSetting();
		}

		void OnClickFriendWatchButton()
		{
			// 連打のケアがどうやってもうまくいかないので、初回以外ならSE鳴らしちゃう
			this._setting.EnableFriendWatch = _friendWatchToggle.value;
			PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT, _friendWatchToggle.value);
			if (_enableToggleSE == true)
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe(_friendWatchToggle.value ? Se.TYPE.SE_0015_CHECK_ON_DECISION : Se.TYPE.SE_0016_CHECK_OFF_CANCEL);
			}
			this._enableToggleSE = true;
		}

		void OnChangeNormalRuleButton()
		{
			// The drum index maps straight into _normalRuleList, whose order matches the drum
			// rows.
			Action<int> onSelected = selectIdx => { _settingTemp.Rule = _normalRuleList[selectIdx]._rule; };

			string title = Data.SystemText.Get("RoomBattle_0095");//ドラム ルールの選択
			CreateDrumUI(title, onSelected, OnRuleChangeDecide, OnRuleChangeCancel, _normalRuleList);
			SaveCurrentSetting();
		}

		/// <summary>
		/// ドラムでルールを選ぶウィンドウの表示
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="onSelected">ドラムで候補が選択された</param>
		/// <param name="onDecide">候補の変更を決定した</param>
		/// <param name="onCancel">候補の変更を決定しなかった</param>
		private void CreateDrumUI(string title, Action<int> onSelected, Action onDecide, Action onCancel, List<RoomRuleData> roomList)
		{
			DialogBase ruleChangeDrumDialog = null;
			// Parallel to roomList; choosing a row under maintenance greys the decide button, so
			// that rule cannot be confirmed.
			var maintenanceList = new List<bool>();
			Action<int> onSelectedUI = selectIdx =>
			{
				onSelected(selectIdx);
				UIManager.SetObjectToGrey(ruleChangeDrumDialog.button1.gameObject, maintenanceList[selectIdx]);
			};

			var listText = new List<string>();
			int defaultIdx = 0;
			int selectableIndex = -1;

			for (int i = 0; i < roomList.Count; i++)
			{
				var text = RoomRuleSetting.GetWinTypeString(roomList[i]._rule);
				if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(roomList[i]._maintenanceType))
				{
					text += Data.SystemText.Get("RoomBattle_0099");//（現在メンテナンス中）
					maintenanceList.Add(true);
				}
				else
				{
					maintenanceList.Add(false);
					if (selectableIndex < 0)
					{
						selectableIndex = i;
					}
				}
				listText.Add(text);
				// The drum opens on the row of the current rule, or on row 0 when no row matches.
				if (_setting.Rule == roomList[i]._rule)
				{
					defaultIdx = i;
				}
			}

			ruleChangeDrumDialog = UIManager.GetInstance().CreateDrumrollDialogClose(listText, defaultIdx, onSelectedUI);
			ruleChangeDrumDialog.SetTitleLabel(title);

			ruleChangeDrumDialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
			Action decide = () =>
			{
				onDecide();
				ruleChangeDrumDialog.SetDisp(false);
			};
			Action cancel = () =>
			{
				onCancel();
				ruleChangeDrumDialog.SetDisp(false);
			};

			ruleChangeDrumDialog.onPushButton1 = decide;
			ruleChangeDrumDialog.onCloseWithoutSelect = cancel;
			ruleChangeDrumDialog.ResetBackViewAlpha();
			// Hides this dialog at once; SaveCurrentSetting then closes it.
			_dialogSelf.SetDisp(false);
		}

		// ドラムを開いている間は表示されるウィンドウも開く
		// ドラムを勝手に閉じないようにしている
		// 仕方ないからセーブする
		private void SaveCurrentSetting()
		{
			if (_settingTemp == null)
			{
				_settingTemp = new RoomRuleSetting();
			}
			// The copy also carries OnDecide and OnCancel, so the reopened dialog keeps the
			// caller's callbacks.
			_settingTemp.CopyFrom(_setting);
			_settingSave = _setting;

			// 出っ放しにしているRoot画面に作ったインスタンスもクローズしないといけない
			_dialogSelf.Close();
		}

		void OnPushBattleTypeButton()
		{
			Action<int> selectAction = selectIdx =>
			{
				_settingTemp.Rule = _twoPickRuleList[selectIdx]._rule;
			};
            
			string title = Data.SystemText.Get("RoomBattle_0094");//ドラム バトルタイプの選択
			CreateDrumUI(title, selectAction, OnRuleChangeDecide, OnRuleChangeCancel, _twoPickRuleList);
			SaveCurrentSetting();
		}

		void OnPushCreateButton()
		{
			if (_setting.OnDecide != null)
			{
				_setting.OnDecide();
			}
			_dialogSelf.Close();
		}

		void OnPushCancelButton()
		{
			if (_setting.OnCancel != null)
			{
				_setting.OnCancel();
			}
			_dialogSelf.Close();
		}

		/// <summary>
		/// ドラムダイアログで変更をOKが押されたときのイベント
		/// </summary>
		static void OnRuleChangeDecide()
		{
			// Writes the chosen values into the caller's own setting object, then reopens the
			// dialog on it.
			_settingSave.CopyFrom(_settingTemp);
			ReCreateDialog(_settingSave);
		}

		/// <summary>
		/// ドラムダイアログで変更をキャンセルが押されたときのイベント
		/// </summary>
		static void OnRuleChangeCancel()
		{
			ReCreateDialog(_settingSave);
		}

		/// <summary>
		/// ダイアログの入れ子解除のために、元のダイアログを開き直す
		/// </summary>
		static void ReCreateDialog(RoomRuleSetting setting)
		{
			RoomRuleSelectDialog roomDialog;
			DialogBase dialog = RoomRuleSelectDialog.Create(setting, out roomDialog);
			if (setting.Is2Pick)
			{
				roomDialog.Set2PickMode();
			}
			dialog.ResetBackViewAlpha();
		}
	}
}
