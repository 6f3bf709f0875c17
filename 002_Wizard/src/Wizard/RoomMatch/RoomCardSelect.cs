/*
 * Room-match variant of two-pick card selection. Class, skin, deck and candidate cards are read
 * from RoomTwoPickUIClass and Data.RoomTwoPickInfo, so RoomTwoPickUIClass must be set before the
 * base calls these overrides. Each picked card is sent through the room's own player controller,
 * and "returnPost" is then messaged back to this object; watchers post at once. CardLoad loads
 * only card asset files not yet in _loadCardList, and OnDestroy releases that whole group.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using Wizard.UI;

namespace Wizard.RoomMatch
{
    public class RoomCardSelect : TwoPickCardSelectBase
    {
        /// <summary>
        /// Asset file names this instance has loaded; used to skip repeats in CardLoad and released
        /// as one group on destroy.
        /// </summary>
        protected List<string> _loadCardList;

        public bool isWatch { get; set; }
        public RoomTwoPickUI RoomTwoPickUIClass { get; set; }

        protected override void Awake()
        {
            base.Awake();
            _loadCardList = new List<string>();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The group is released before the list is cleared, since the release needs the names.
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardList);
            _loadCardList.Clear();

            RemoveData();
        }


        protected override CardBasePrm.ClanType GetSelectedClassId()
        {
            return (CardBasePrm.ClanType)RoomTwoPickUIClass.SelectClassId;
        }
        protected override int GetSelectedSkinId()
        {
            return RoomTwoPickUIClass.SelectSkinId;
        }

        protected override Deck GetDeckInfo()
        {
            return Data.RoomTwoPickInfo.deckData;
        }
        protected override CandidateCardInfo GetCardInfo()
        {
            return Data.RoomTwoPickInfo.candidateCardInfo;
        }


        protected override void CardSelectEndAction()
        {
            TweenAlpha.Begin(gameObject, 0.5f, 0);

            RemoveData();

            RoomTwoPickUIClass.DeckSelectComplete();
        }



        protected override void ConnectTask(int selectedCardId)
        {
            if (RoomBase.ConnectController != null)
            {
                if (!isWatch)
                {
                    // Reports the current deck size plus 2 before sending; a 10-card deck reports
                    // 12.
                    RoomTwoPickUIClass.EmitDeckCreateNumber(Data.RoomTwoPickInfo.deckData.cardIds.Length + 2);
                    var room = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    room.SetSelectCard(selectedCardId, () => { gameObject.SendMessage("returnPost"); });
                }
                else
                {
                    gameObject.SendMessage("returnPost");
                }
            }
            else
            {
                // Without a connect controller only the loading closes and "returnPost" is never
                // sent.
                UIManager.GetInstance().closeInSceneCenterLoading();
            }
        }

        public IEnumerator CardLoad(List<int> inLoadCardIdList, bool isUiCardSet)
        {
            // 読み込み中はローディング画像出しつつ画面を黒くする
            UIManager.GetInstance().createInSceneCenterLoading(false);
            List<string> getList = UiCardList.GetLoadFileList(inLoadCardIdList);
            List<string> newFileList = new List<string>();
            for (int i = 0; i < getList.Count; i++)
            {
                // Drops names already loaded, so overlapping card lists load each file once.
                if (!_loadCardList.Contains(getList[i]))
                {
                    newFileList.Add(getList[i]);
                }
            }
            if (newFileList.Count > 0)
            {
                yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(newFileList));
                // Names are recorded only after the group load coroutine has finished.
                _loadCardList.AddRange(newFileList);
            }
            // With isUiCardSet false the files are loaded but the card list UI is left unchanged.
            if (isUiCardSet)
            {
                SetUiCardList();
            }
            // 画像準備完了なのでローディング消す
            UIManager.GetInstance().closeInSceneCenterLoading();
        }
    }
}
