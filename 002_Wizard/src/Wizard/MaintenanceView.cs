/*
 * Marks MyPage menu buttons as under maintenance. For each code in the server's maintenance list,
 * it greys out the matching button and, for most codes, attaches a panel showing a system text.
 * Buttons come from the UIBase button list, from the optional gift and mission buttons given to
 * the constructor, or from MyPageUINew. Every greyed button and created panel is recorded in two
 * lists, and ClearMaintenanceView undoes both, so SetMaintenanceDisplay can run again without
 * stacking panels. SetMaintenanceDisplay is a coroutine and runs across frames only when started
 * from a MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
    public class MaintenanceView
    {
        /// <summary>
        /// The panel prefab is loaded only when a UIBase is given, so only such a view can create
        /// panels. The gift and mission buttons are just stored for later use.
        /// </summary>
        public MaintenanceView(UIBase uiBase = null, UIButton giftBtn = null, UIButton missionBtn = null)
        {
            if (uiBase != null)
            {
                GameMgr.GetIns().GetPrefabMgrIns().Load(m_MaintenancePanelPath);
                MaintenancePlate = GameMgr.GetIns().GetPrefabMgrIns().Get(m_MaintenancePanelPath);
                UIBaseIns = uiBase;
            }
            if (giftBtn != null)
            {
                GiftButton = giftBtn;
            }
            if (missionBtn != null)
            {
                MissionButton = missionBtn;
            }
        }
        /// <summary>
        /// クラス消えた！初期化して帰りましょう
        /// The owner calls this when it is destroyed, on the main thread.
        /// </summary>
        public void ClearMaintenanceView()
        {
            // Un-greys every recorded button first, skipping entries Unity reports destroyed, then
            // destroys each created panel.
            for (int i = 0; i < m_MypageBtnObjList.Count; i++)
            {
                if (m_MypageBtnObjList[i] != null)
                {
                    UIManager.SetObjectToGrey(m_MypageBtnObjList[i].gameObject, false);
                }
            }
            for (int i = 0; i < m_MaintenanceObjList.Count; i++)
            {
                if (m_MaintenanceObjList[i] != null)
                {
                    UnityEngine.Object.Destroy(m_MaintenanceObjList[i].gameObject);
                }
            }
            // Both lists are emptied, so the next display pass starts with nothing recorded.
            m_MypageBtnObjList.Clear();
            m_MaintenanceObjList.Clear();

        }
        /// <summary>
        /// メンテボタン表示
        /// </summary>
        public IEnumerator SetMaintenanceDisplay()
        {
            // Clearing first undoes any earlier pass, so a code dropped from the list no longer
            // leaves its button grey.
            ClearMaintenanceView();
            //メンテ状態取得
            while (Data.MyPage.data == null)
            {
                // Polls once per frame until MyPage data arrives; while the data stays null, the
                // coroutine keeps waiting.
                yield return null;
            }
            //メンテ項目がないならこっから先はご遠慮ください。
            if (Data.MyPage.data.maintenance_code_list.Count == 0)
            {
                yield break;
            }
            //メンテコードのリストを走らせてやる。
            int i = 0;
            // The count is read again on each pass, so the loop follows the list as it stands at
            // that moment.
            while (i < Data.MyPage.data.maintenance_code_list.Count)
            {
                NguiObjs obj = null;
                UIButton button = null;
                // Defaults to true because most codes attach a panel; gift, mission and friend
                // only grey their button.
                bool isCreatePaneal = true;
                switch (Data.MyPage.data.maintenance_code_list[i])
                {
                    //メンテ項目別にボタン位置及びメンテ状態パネルのON/OFFを決める
                    case NetworkDefine.MAINTENANCE_TYPE.PROFILE_MAINTENANCE://プロフィール
                        // Codes that break without setting button do nothing after the switch.
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.MYPAGE_MAINTENANCE://マイページ
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.GIFT_MAINTENANCE://プレゼント
                        isCreatePaneal = false;
                        button = (GiftButton != null) ? GiftButton : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.SIGNUP_MAINTENANCE://新規登録
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM://クリスタル
                        // Button-list lookups use a fixed group and slot index read through
                        // UIBaseIns, so these codes need a view built with a UIBase.
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[5].buttons[2] : null;
                        // The buy-crystal button is greyed with no panel and recorded, so
                        // ClearMaintenanceView restores it.
                        UIButton Instbutton = MyPageUINew.GetInstance().GetBuyCrystalButton();
                        UIManager.SetObjectToGrey(Instbutton.gameObject, true);
                        m_MypageBtnObjList.Add(Instbutton);

                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE://ショップ
                    case NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE:
                    case NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE:
                    case NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE:
                    case NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE:
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.ACHIEVEMENT_MAINTENANCE://実績
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.MISSION_MAINTENANCE://ミッション
                        isCreatePaneal = false;
                        button = (MissionButton != null) ? MissionButton : null;
                        break;

                    case NetworkDefine.MAINTENANCE_TYPE.BP_POINT_MAINTENANCE://BP
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.FREEBATTLE_MAINTENANCE://フリーバトル
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[2].buttons[0] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.RANKBATTLE_MAINTENANCE://ランクバトル
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[2].buttons[1] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE://ルーム
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[2].buttons[2] : null;

                        // The three room buttons are greyed with no panel and recorded for
                        // restore, in addition to the room entry taken from the button list.
                        UIButton roomCreation = MyPageUINew.GetInstance().GetRoomCreateBtn();
                        UIButton roomIn = MyPageUINew.GetInstance().GetRoomInBtn();
                        UIButton watchButton = MyPageUINew.GetInstance().GetWatchButton();

                        UIManager.SetObjectToGrey(roomCreation.gameObject,true);
                        UIManager.SetObjectToGrey(roomIn.gameObject, true);
                        UIManager.SetObjectToGrey(watchButton.gameObject, true);

                        m_MypageBtnObjList.Add(roomCreation);
                        m_MypageBtnObjList.Add(roomIn);
                        m_MypageBtnObjList.Add(watchButton);


                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.ROOM_WATCHING_MAINTENANCE://ルーム観戦
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.STORY_MAINTENANCE://ストーリー
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[1].buttons[0] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.PRACTICE_MAINTENANCE://イベントストーリー
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[1].buttons[1] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.ARENA_MAINTENANCE://アリーナ
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[3].buttons[0] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.CARD_MAINTENANCE://カード
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[4].buttons[1] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.DECK_MAINTENANCE://デッキ
                        button = (UIBaseIns.GetButtonList() != null) ? UIBaseIns.GetButtonList()[4].buttons[0] : null;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.TUTORIAL_MAINTENANCE://チュートリアル
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.ACCOUNT_MAINTENANCE://アカウント
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.FRIEND_MAINTENANCE://フレンド
                        isCreatePaneal = false;
                        // Taken from MyPageUINew rather than the button list, and greyed without a
                        // panel.
                        button = MyPageUINew.GetInstance().FriendButton;
                        break;
                    case NetworkDefine.MAINTENANCE_TYPE.TWOPICK_MAINTENANCE://TWOPICK
                        break;
                }
                // Example: the list [GIFT, FREEBATTLE] with a gift button set greys both buttons
                // and makes one panel on the free battle button. It ends with two recorded buttons
                // and one panel. A duplicate code would add a second panel to the same button.
                if(button != null)
                {
                    UIManager.SetObjectToGrey(button.gameObject, true);
                    if (isCreatePaneal)
                    {
                        // NGUITools.AddChild makes the panel a child of the button, so it moves
                        // and is shown with the button.
                        obj = NGUITools.AddChild(button.gameObject, MaintenancePlate).GetComponent<NguiObjs>();
                        obj.labels[0].text = Data.SystemText.Get("System_0022");
                        m_MaintenanceObjList.Add(obj);
                    }                    
                    m_MypageBtnObjList.Add(button);
                }
                i++;
            }
        }

        /// <summary>
        /// Panel prefab, set only when the constructor receives a UIBase.
        /// </summary>
        private GameObject MaintenancePlate;
        private UIBase UIBaseIns;
        private UIButton GiftButton;
        private UIButton MissionButton;
        private const string m_MaintenancePanelPath  = "Prefab/UI/Menu/MaintenancePanel";


        private List<NguiObjs> m_MaintenanceObjList = new List<NguiObjs>();     //動的生成したメンテパネルList

        private List<UIButton> m_MypageBtnObjList = new List<UIButton>();     //メンテ項目に対応したボタンオブジェクトList



    }

}
