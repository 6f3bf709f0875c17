/*
 * Content of the destruct confirmation dialog. It lists the selected cards, shows red ether before
 * and after, and when the dialog's button is pushed starts CardMake's destruct of the selected
 * cards. Init has to run first, since it stores the CardMake instance, the id→count map and the
 * button delegate.
 */
namespace Wizard
{
    using UnityEngine;
    using System.Collections.Generic;
    using Cute;

    /// <summary>
    /// For dialog for card destruct confirmation.
    /// </summary>
    public class DestructCardConfirmView : UIBase
    {
        [SerializeField]
        CardSelectListConfirmPagerView _cardListView;

        [SerializeField]
        UILabel _labelExplain_1;

        [SerializeField]
        UILabel _labelExplain_2;

        [SerializeField]
        protected UILabel _labelBeforeRedetherNum;

        [SerializeField]
        protected UILabel _labelAfterRedetherNum;

        System.Action _onDestructCardAllCallback;

        protected DialogBase _dialog;

        CardMake _cardMake;

        /// <summary>
        /// The selection minus prize cards. This map is what gets priced and sent for destruct,
        /// while the card list view is given the full selection.
        /// </summary>
        Dictionary<int, int> _dictDestructCardIdNum = new Dictionary<int, int>();


        /// <summary>
        /// Inits the dialog.
        /// </summary>
        public void Init(CardMake cardMake, Dictionary<int, int> cardIdDict, CardDetailUI cardDetailUI, DialogBase dialog, System.Action callback, System.Action onDestructALL)
        {
            _cardMake = cardMake;

            _dialog = dialog;
            _dialog.SetButtonDelegate(StartDestructAllCard);

            // 外部から登録されたコールバック.
            _onDestructCardAllCallback = onDestructALL;

            foreach (var pair in cardIdDict)
            {
                CardMaster.CardParameter cardParam = CardMaster.GetInstance().GetCardParameterFromId(pair.Key);
                if (!cardParam.IsPrizeCard)
                {
                    _dictDestructCardIdNum.Add(pair.Key, pair.Value);
                }
            }

            // The labels and the dialog close hook are set only after the list view finishes its
            // init; the caller's callback then clears its loading state.
            _cardListView.Init(cardIdDict, cardDetailUI, () =>
            {
                // ダイアログの必要な設定など.
                UpdateExplainText();
                _dialog.OnClose = _cardListView.OnCloseView;

                EventExtension.Call(callback);
            });
        }

        void UpdateExplainText()
        {
            int getRedetherNum = CalculateTotalGetRedetherNum();
            int beforeDestructRedetherNum = PlayerStaticData.UserRedEtherCount;

            SystemText systemText = SystemText.Instance;

            _labelExplain_1.text = systemText.Get("Dia_DestructMode_002_Body1", getRedetherNum.ToString());
            _labelExplain_2.text = systemText.Get("Dia_DestructMode_002_Body2");

            _labelBeforeRedetherNum.text = beforeDestructRedetherNum.ToString();
            // The after value is the current balance plus the gain; for example, 1000 and 300 show
            // 1300 through the Shop_0045 text.
            _labelAfterRedetherNum.text = systemText.Get("Shop_0045", (beforeDestructRedetherNum + getRedetherNum).ToString());
        }


        int CalculateTotalGetRedetherNum()
        {
            int totalGet = 0;
            foreach (KeyValuePair<int, int> pair in _dictDestructCardIdNum)
            {
                int cardId = pair.Key;
                int destructedCardNum = pair.Value;
                int redethlerNum = CardMaster.GetInstance().GetCardParameterFromId(cardId).GetRedEther;
                totalGet += (redethlerNum * destructedCardNum);
            }

            return totalGet;
        }


        /// <summary>
        /// Raises the submit button event.
        /// </summary>
        void StartDestructAllCard()
        {
            UIManager.GetInstance().createInSceneCenterLoading();

            // Replaces CardMake's OnCardSell, which fires after local counts drop but before any
            // deck refresh. It runs the screen's callback and closes the loading overlay.
            _cardMake.OnCardSell = () =>
            {
                EventExtension.Call(_onDestructCardAllCallback);
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            };

            // カード破棄実行.
            _cardMake.StartDestructAll(_dictDestructCardIdNum);
        }
    }
}
