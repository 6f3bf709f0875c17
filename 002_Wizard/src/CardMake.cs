/*
 * Sends card destruct and craft requests to the server and, when they succeed, applies the change
 * to the locally held owned-card counts. Each request is a string dictionary keyed by card id,
 * with the value "requested count,currently owned count"; it is built either for a single card or
 * from a whole id→count map. After a destruct, owned counts are reduced and the sell listeners
 * fire. If any custom deck holds a removed id, the deck info is fetched again before OnClose. A
 * craft raises the counts, then fires OnCardBuy and OnClose. Network errors only invoke OnClose.
 */
using UnityEngine;
using Cute;
using System.Collections.Generic;
using System;
using System.Linq;

public class CardMake : MonoBehaviour
{
    public const int CAN_CREATE_MAX = 3;

    /// <summary>
    /// Request value format: the first placeholder is the count to craft or destruct, the second is
    /// the count currently owned; for example, 2 and 3 give "2,3".
    /// </summary>
    public const string FORMAT_CARD_CRAFT_PARAM = "{0},{1}";

    /// <summary>
    /// Pending destruct request, mapping card id string to "count,owned". It is read again after
    /// the server replies to decide which cards to remove locally and how many, so replacing it
    /// while a request is in flight changes what gets removed.
    /// </summary>
    IDictionary<string, string> DestructDict;
    IDictionary<string, string> _craftDict;

    /// <summary>
    /// Set while custom decks are scanned for removed ids; when true, a deck info request is sent
    /// before OnClose.
    /// </summary>
    bool isDeckUpdate;

    public Action OnCardSell;

    /// <summary>
    /// Raised once per destructed card id, after that card's local count has been reduced.
    /// </summary>
    public Action<int> OnCardSellId;

    public Action OnCardBuy;



    public Action OnClose;
    /// <summary>
    /// Optional callback supplied by StartDestructAll, run after the local update that follows a
    /// successful destruct; StartCardDestruct leaves whatever value was set before.
    /// </summary>
    Action _onFinishCardDestruct;

    /// <summary>
    /// Destructs one copy of cardId. TryGetValue leaves count at 0 when the card is missing from
    /// the owned data, so the value sent is then "1,0".
    /// </summary>
    public void StartCardDestruct(int cardId)
    {
        if (DestructDict != null)
        {
            DestructDict.Clear();
        }
        else
        {
            DestructDict = new Dictionary<string, string>();
        }

        int count = 0;
        GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().TryGetValue(cardId, out count);

        DestructDict = new Dictionary<string, string>();
        DestructDict.Add(cardId.ToString(), "1," + count);

        DestructCard();
    }

    void DestructCard()
    {
        Wizard.CardDestructTask task = GameMgr.GetIns().GetCardDestructTask();

        task.SetParameter(DestructDict);

        // Both error callbacks go to OnError overloads, so a failed request closes the screen
        // without touching local data.
        StartCoroutine(NetworkManager.Connect(task,
            OnRequestFinishDestruct,
            OnError,
            OnError
            ));
    }

    /// <summary>
    /// The result code is not inspected; reaching this callback is treated as success.
    /// </summary>
    void OnRequestFinishDestruct(NetworkTask.ResultCode error)
    {
        TriggerUpdateUserDeck();

        if (_onFinishCardDestruct != null)
        {
            _onFinishCardDestruct();
        }
    }

    void TriggerUpdateUserDeck()
    {
        // Keys are copied into a list so they can be indexed here and reused for the deck scan
        // below.
        var removedCardIds = new List<string>(DestructDict.Keys);

        for (int index = 0; index < removedCardIds.Count; index++)
        {
            int id = int.Parse(removedCardIds[index]);

            var destructData = DestructDict[removedCardIds[index]];
            var value = destructData.Split(',');

            // Only the first field, the requested count, is used locally; for "2,5" the card's
            // owned count is reduced twice.
            int count = int.Parse(value[0]);

            for (int i = 0; i < count; i++)
            {
                GameMgr.GetIns().GetDataMgrIns().ReduceUserOwnCardData(id);
            }

            if (OnCardSellId != null)
            {
                OnCardSellId(id);
            }

        }

        if (OnCardSell != null)
        {
            OnCardSell();
        }

        isDeckUpdate = false;
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
        int deckNum = dataMgr.GetCustomDeckNum();
        for (int i = 0; i < deckNum; i++)
        {
            var ownDeck = dataMgr.GetCustomDeck_UsingOffset(i);
            // An empty deck cannot contain a removed card, so it is skipped.
            if (ownDeck.IsNoCard())
            {
                continue;
            }

            // Stops at the first deck that holds any removed id; one match is enough to trigger
            // the refresh.
            for (int j = 0; j < removedCardIds.Count; j++)
            {
                var cardId = int.Parse(removedCardIds[j]);
                if (ownDeck.GetCardIdList().Contains(cardId))
                {
                    isDeckUpdate = true;
                    break;
                }
            }

            if (isDeckUpdate)
            {
                break;
            }
        }

        // Both paths end in OnClose, either directly or after the deck info request completes.
        if (isDeckUpdate)
        {
            requestDeckUpdate();
        }
        else if (OnClose != null)
        {
            OnClose();
        }

        removedCardIds = null;
    }

    void requestDeckUpdate()
    {
        Wizard.DeckInfoTask task = GameMgr.GetIns().GetDeckInfoTask();
        task.SetParameter(0);

        StartCoroutine(NetworkManager.Connect(task, OnDeckUpdateFinished, OnError, OnError)
            );
    }

    void OnDeckUpdateFinished(NetworkTask.ResultCode error)
    {
        isDeckUpdate = false;
        if (OnClose != null)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Crafts one copy of cardId, building its "1,owned" value the same way as StartCardDestruct.
    /// </summary>
    public void StartCardCraft(int cardId)
    {
        if (_craftDict != null)
        {
            _craftDict.Clear();
        }
        else
        {
            _craftDict = new Dictionary<string, string>();
        }

        int count = 0;
        GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().TryGetValue(cardId, out count);

        _craftDict.Add(cardId.ToString(), string.Format(FORMAT_CARD_CRAFT_PARAM, 1, count));

        CraftCard();
    }

    void CraftCard()
    {
        Wizard.CardCreateTask task = GameMgr.GetIns().GetCardCreateTask();

        task.SetParameter(_craftDict);

        StartCoroutine(NetworkManager.Connect(task,
            OnRequestFinishCraft,
            OnError,
            OnError
            ));
    }

    /// <summary>
    /// Mirrors the destruct update: each id's owned count rises by the first field of its value,
    /// one call per copy. Decks are not checked here.
    /// </summary>
    void OnRequestFinishCraft(NetworkTask.ResultCode error)
    {
        foreach (var item in _craftDict)
        {
            int id = int.Parse(item.Key);
            var craftData = item.Value;
            var value = craftData.Split(',');

            int count = int.Parse(value[0]);

            for (int i = 0; i < count; i++)
            {
                GameMgr.GetIns().GetDataMgrIns().IncreseUserOwnCardData(id, 1);
            }
        }

        if (OnCardBuy != null)
        {
            OnCardBuy();
        }
        if (OnClose != null)
        {
            OnClose();
        }
    }


    /// <summary>
    /// Keeps the caller's dictionary itself rather than a copy. An empty dictionary sends nothing,
    /// so neither the callbacks nor OnClose run.
    /// </summary>
    public void StartDestructAll(IDictionary<string, string> destructDict, Action onFinishCallBack = null)
    {
        _onFinishCardDestruct = onFinishCallBack;
        DestructDict = destructDict;

        if (DestructDict.Count > 0)
        {
            DestructCard();
        }
    }


    /// <summary>
    /// Converts id→count into the string request form; for example, {101: 2} with 3 owned becomes
    /// "101" → "2,3".
    /// </summary>
    public void StartDestructAll(IDictionary<int, int> destructDict, Action callback = null)
    {
        var paramDict = new Dictionary<string, string>();
        foreach (var item in destructDict)
        {
            var param = CreateRequestParam(item.Key, item.Value);
            paramDict.Add(item.Key.ToString(), param);
        }

        StartDestructAll(paramDict, callback);
    }

    /// <summary>
    /// Keeps the caller's dictionary; an empty one sends no request and fires no callbacks.
    /// </summary>
    public void StartCraftAll(IDictionary<string, string> craftDict)
    {
        _craftDict = craftDict;

        if (_craftDict.Count > 0)
        {
            CraftCard();
        }
    }
    public void StartCraftAll(IDictionary<int, int> craftDict)
    {
        var paramDict = new Dictionary<string, string>();
        foreach (var item in craftDict)
        {
            var param = CreateRequestParam(item.Key, item.Value);
            paramDict.Add(item.Key.ToString(), param);
        }

        StartCraftAll(paramDict);
    }

    /// <summary>
    /// The owned count is read at call time (0 when absent), so it reflects ownership before the
    /// request is sent.
    /// </summary>
    string CreateRequestParam(int cardId, int num)
    {
        int count = 0;
        GameMgr.GetIns().GetDataMgrIns().GetUserOwnCardData().TryGetValue(cardId, out count);

        string param = String.Format(FORMAT_CARD_CRAFT_PARAM, num, count);
        return param;
    }
    /// <summary>
    /// One overload per error callback shape passed to NetworkManager.Connect; both only close.
    /// </summary>
    void OnError(NetworkTask.ResultCode code)
    {
        EventExtension.Call(OnClose);
    }

    void OnError(int code)
    {
        EventExtension.Call(OnClose);
    }
}
