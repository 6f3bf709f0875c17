/*
 * Supplies the destruct screen's card list: owned, craftable cards only, minus favorites and cards
 * from the first card set in the master list, capped at 32 ids. Setup loads the paging objects
 * hidden, then waits for the first paging card creation before applying an empty filter to the
 * selection area and setting IsReady. An insert into the selection area is refused with a dialog
 * when DESTRUCT_CARD_KIND_NUM_MAX kinds are already selected and the card is a new kind.
 */
namespace Wizard.CardDestruct
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.DeckCardEdit;

    /// <summary>
    /// カード破棄画面でのカードバンドルコントローラー.
    /// </summary>
    public class CardDestruct_CardBundleController : CardBundleControllerBase
    {
        int DESTRUCT_CARD_KIND_NUM_MAX { get { return CardDestructUI.DESTRUCT_CARD_KIND_NUM_MAX; } }

        public CardDestruct_CardBundleController(Transform parentDeck,
              Transform parentPage, UITexture sleeveOriginal,
              GameObject cardInfoOriginal)
            : base(parentDeck, parentPage, sleeveOriginal, cardInfoOriginal)
        { }


        public void Setup()
        {
            // Resets paging state so Setup can run again on each open; IsReady false holds the UI
            // coroutine until the handler below fires.
            IsReady = false;
            CurrentPage = 0;
            MaxPage = 0;

            m_filter.Own = 1;
            m_filter.Craftable = 1; //キャン・クリエイトが前提.
            IsEvolveMode = false;

            //最大でも32ページしかないので(フィルターを掛けていないとしても).
            var idList = GetFilteringIDList().Take(32).ToList();

            PagingList.Load(idList, false, createdObjects =>
                {
                    // Created paging objects start inactive.
                    createdObjects.ForEach(entry => entry.CardObj.SetActive(false));

                    //初回セットアップ.
                    System.Action onSetupPagingCard = null;

                    // The handler removes itself on its first call, so later page loads neither
                    // reapply the filter nor touch IsReady.
                    onSetupPagingCard = () => //初回のフェッチと適用が完了したら.
                    {
                        OnCreatePagingCard -= onSetupPagingCard;

                        SelectionAreaList.ApplyFilter(new UIBase_CardManager.FilterParameter());
                        IsReady = true;
                    };
                    OnCreatePagingCard += onSetupPagingCard;

                    LoadPagingCard(0, true);
                });
        }


        /// <summary>
        /// Insert the specified card into destruct card selection area.
        /// </summary>
        /// <param name="card">Card.</param>
        /// IDとしては新規なのか、そうでないかが重要.
        public override int InsertToSelectionArea(CardObject card)
        {
            if (card == null)
            {
                return -1;
            }

            // A card whose id is already selected can still be added at the limit. For example,
            // with 40 kinds chosen, another copy of a chosen card passes, while a new id gets the
            // dialog and -1.
            if (SelectionAreaList.CountKindNoFilter >= DESTRUCT_CARD_KIND_NUM_MAX
                && SelectionAreaList.FindWithID(card.ids) == null)
            {
                //40枚 以上 かつ 選択入れ替え無し （40枚選択済みで新規に挿入しようとしている場合）
                SystemText systemText = SystemText.Instance;
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

                dialog.SetTitleLabel(systemText.Get("Dia_DestructMode_004_Title"));
                dialog.SetText
                (systemText.Get("Dia_DestructMode_004_Body", DESTRUCT_CARD_KIND_NUM_MAX.ToString()));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

                return -1;
            }
            else
            {
                return base.InsertToSelectionArea(card);
            }
        }


        /// <summary>
        /// <para>フィルター条件に合致する数（対象のカード数）を返す.</para>
        /// Get number of cards matching condition based on parameter.
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetFilteringIDList()
        {
            List<int> list = UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(m_filter).ToList();

            // Cards whose set id equals the first entry of the card set list are excluded, as are
            // favorite cards.
            string prizeID = Data.Master.CardSetNameMgr.GetList()[0].ID;
            list = list.FindAll(id =>
            {
                bool isPrizeCard = CardMaster.GetInstance().GetCardParameterFromId(id).CardSetId == prizeID;
                bool isFavoriteCard = GameMgr.GetIns().GetDataMgrIns().FavoriteCardList.Contains(id);
                return !isPrizeCard && !isFavoriteCard;
            });

            return list;
        }

        /// <summary>
        /// Updates the card info.
        /// </summary>
        protected override void UpdateCardInfo(CardObject card)
        {
            // Each card shows its owned count, the count already selected and its maintenance
            // state.
            int haveNum = GetHaveNum(card.ids);
            int selectionNum = CountCardNumInSelectionArea(card.ids);
            bool isMaintenance = GameMgr.GetIns().GetDataMgrIns().IsMaintenanceCard(card.ids);

            card.UpdateCardInfoDestruct(m_cardInfoOriginal, haveNum, selectionNum, isMaintenance);
        }
    }
}
