/*
 * Shows the login rewards stored in the load answer as a column of text rows. onOpen rebuilds the
 * rows from Data.Load.data and then reports the scene ready. Each campaign present is converted
 * and passed to AddRewards, which places one label per reward below the rows already there. The
 * next button leaves for my page.
 */
namespace Wizard.UI.LoginBonus
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The login bonus screen (UIManager.ViewScene.LoginBonus), opened after the title when the
    /// load answer held login campaigns: the daily campaign with today's reward marked, then the
    /// continuous and special campaigns. The rewards were given by the server with the load; the
    /// next button goes on to my page.
    /// </summary>
    public class LoginBonusUI : UIBase
    {
        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private GameObject _rewardRoot;

        [SerializeField]
        private UIButton NextButton;

        /// <summary>
        /// Row objects built by Show, kept so the next Show can destroy them before building again.
        /// </summary>
        private readonly List<GameObject> _rows = new List<GameObject>();

        public override void onFirstStart()
        {
            // The footer menu is hidden on this screen, and the next button is bound once, on
            // first start.
            IsShowFooterMenu = false;
            EventDelegate.Set(NextButton.onClick, OnClickNext);
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();
            Show();
            // The scene is reported ready right after the rows are built, because nothing here
            // waits on a request.
            UIManager.GetInstance().OnReadyViewScene(true);
        }

        private void Show()
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                Object.Destroy(_rows[i]);
            }
            _rows.Clear();
            LoadDetail load = Data.Load.data;
            // Each of the three campaigns is optional, and a null one adds no rows. Only the daily
            // campaign sets the title label, so the label keeps its previous text when that
            // campaign is absent.
            if (load._normalLoginBonusData != null)
            {
                NormalData normalLoginBonusData = load._normalLoginBonusData;
                // Convert is called before RewardList and ThisTimeRewardIndex are read.
                normalLoginBonusData.Convert();
                _titleLabel.text = normalLoginBonusData.Title;
                AddRewards("Normal", normalLoginBonusData.Title, normalLoginBonusData.RewardList, normalLoginBonusData.ThisTimeRewardIndex);
            }
            if (load._continuousLoginBonusData != null)
            {
                ContinuousData continuousLoginBonusData = load._continuousLoginBonusData;
                continuousLoginBonusData.Convert();
                // -1 matches no row, so no continuous reward is highlighted.
                AddRewards("Continuous", string.Empty, continuousLoginBonusData.RewardList, -1);
            }
            if (load._specialLoginBonusData != null)
            {
                SpecialData specialLoginBonusData = load._specialLoginBonusData;
                specialLoginBonusData.Convert();
                AddRewards("Special", specialLoginBonusData.Title, specialLoginBonusData.RewardList, specialLoginBonusData.ThisTimeRewardIndex);
            }
        }

        /// <summary>One row per reward; the one received today is marked.</summary>
        private void AddRewards(string kind, string title, List<Reward> rewards, int todayIndex)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                Reward reward = rewards[i];
                string text = ReceiveReward.getTitle((Item.Id)reward.reward_type, reward.reward_id, reward.reward_count, reward.item_type);
                GameObject gameObject = new GameObject(kind + "Reward_" + (i + 1));
                gameObject.transform.parent = _rewardRoot.transform;
                // The Y position comes from the total rows so far, not from i, so all campaigns
                // stack in one column. For example, seven daily rewards fill 0 to -360, and the
                // first continuous row goes to -420.
                gameObject.transform.localPosition = new Vector3(0f, -60f * _rows.Count, 0f);
                gameObject.transform.localScale = Vector3.one;
                UILabel uILabel = gameObject.AddComponent<UILabel>();
                // The numbering in the text and the object name is 1-based, while todayIndex is
                // 0-based.
                uILabel.text = (i + 1) + ": " + text;
                uILabel.color = (i == todayIndex) ? Color.yellow : Color.white;
                _rows.Add(gameObject);
                if (i == todayIndex)
                {
                    Debug.Log("[LoginBonus] " + title + " day " + (i + 1) + ": " + text);
                }
            }
        }

        private void OnClickNext()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
        }
    }
}
