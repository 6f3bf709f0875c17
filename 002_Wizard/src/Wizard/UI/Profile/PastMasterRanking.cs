/*
 * Fills and opens the scrolling list of past master seasons. Create writes the shared headings
 * into the hidden template item, so every clone made in Init copies them. Init adds one clone for
 * each history entry after the first, since index 0 is the current season shown by MasterMenu.
 * Open shows this object inside a close dialog when at least one past entry exists, and on close
 * restores its transform and hides it. Otherwise Open only shows a confirmation dialog.
 */
using Wizard.Scripts.Network.Data.TableData.Ranking;

using UnityEngine;

namespace Wizard.UI.Profile
{
    using System.Collections.Generic;

    public class PastMasterRanking : MonoBehaviour
    {
        [SerializeField] private PastMasterRankingItem _partsItem = null;
        [SerializeField] private UIScrollView _scrollView = null;

        void Awake()
        {
            _partsItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// This has to run before Init, because each clone copies the template's label texts when
        /// AddChild creates it.
        /// </summary>
        public void Create()
        {
            SystemText systemText = Data.SystemText;
            _partsItem.SetHeadlineMasterPointLabel(systemText.Get("Profile_0020"));
            _partsItem.SetHeadlineMasterRankingLabel(systemText.Get("Profile_0019"));
            _partsItem.SetDuringAggregateLabel(systemText.Get("Profile_0023"));
        }

        public void Init()
        {
            List<MyMasterRanking> ranks = Data.MyMasterPointHistories.rankingHistories;

            // The loop starts at 1 to skip the current season. A list with one entry or none adds
            // no rows.
            for (int i = 1; i < ranks.Count; ++i)
            {
                MyMasterRanking history = ranks[i];
                bool isCalculated = history.isCalculated;

                PastMasterRankingItem item = NGUITools.AddChild(_scrollView.gameObject, _partsItem.gameObject).GetComponent<PastMasterRankingItem>();
                item.gameObject.SetActive(true); //partsItem は一部NGUI-ETCで無効が強要されるため。
                item.SetSeasonNameLabel(Data.Master.MasterRankingSeasonTextDic[history.periodId]);
                item.SetSeasonTermLabel(ConvertTime.ToLocal(history.beginTime, history.endTime, ConvertTime.FORMAT.TIME_DATE_LONG));
                item.SetMasterPointLabel(history.score.ToString());
                // A rank of 0 or less is shown as "- ".
                item.SetMasterRankingLabel((history.rank > 0) ? history.rank.ToString() : "- ");
                // A season that is not yet calculated hides its point and rank labels and shows
                // the aggregating label instead.
                item.SetCalculated(isCalculated);
            }
        }

        public void Open()
        {
            // A count above 1 means at least one past season exists beyond the current one.
            if (Data.MyMasterPointHistories.rankingHistories.Count > 1)
            {
                // The transform is saved before SetObj so that OnClose can restore it.
                TransformBackup backup = new TransformBackup();
                backup.Save(transform);

                SystemText systemText = Data.SystemText;
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Profile_0021"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.AddVScrollBar(_scrollView);
                dialog.OnClose = delegate
                {
                    backup.Restore(transform);
                    gameObject.SetActive(false);
                };
                dialog.SetObj(gameObject, transform.localPosition);

                gameObject.SetActive(true);

                // The rows are laid out only after the object is active, and then the scroll
                // position is reset.
                _scrollView.GetComponent<UIGrid>().Reposition();
                _scrollView.ResetPosition();
            }
            else
            {
                UIManager.GetInstance().CreateConfirmationDialog(
                    Data.SystemText.Get("Profile_0025"));
            }
        }
    }
}
