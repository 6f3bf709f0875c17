/*
 * Runs the static steps that follow choosing a deck. OnSelectDeck records the deck in
 * DeckCardEditUI's statics. Based on DataMgr.m_BattleType and the deck's state, it then opens a
 * create menu, an unusable-deck dialog, or CompleteDeckDialog's confirmation. The dialog's first
 * button routes to the practice, quest or free/rank handler. Each handler writes the deck into
 * DataMgr and moves on, and OnConfirmed is raised afterwards. isBattleEnd is true when selection
 * happens on the battle scene, and it makes the handlers end that battle first.
 */
using UnityEngine;
using System.Collections;
using Wizard.DeckCardEdit;

/// <summary>
/// デッキ選択終了時の共通処理をまとめたユーティリティクラス
/// </summary>
public class deckSelectEnd
{
    /// <summary>
    /// Prefab placed inside both confirmation dialogs as their body.
    /// </summary>
    private const string DECK_DECISION_PATH = "UI/DeckList/DeckDecision";
    /// <summary>
    /// Shared by both confirmation dialogs. UnusableDeckDialog uses its own depth of 100.
    /// </summary>
    private const int DECK_SELECT_DIALOG_PANEL_DEPTH = 15;

    /// <summary>
    /// Raised at the end of CompleteDeckDialog's first button with the deck ID, whether the deck is
    /// a default deck, and isBattleEnd.
    /// </summary>
    public static event System.Action<int, bool, bool> OnConfirmed;

    /// <summary>
    /// 練習対戦のデッキ選択終了処理
    /// </summary>
    public static void practiceDeckSelectEnd(DeckData deck, bool isBattleEnd)
    {
        // These are locals because the fade callback runs later. After BattleEnd finishes, the
        // callback writes these saved values back.
        int EnemyCharaOld = 0;
        int EnemyAILogicLevel = 0;
        int EnemyAIDeckLevel = 0;
        int EnemyAIMaxLife = 0;

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();

        // データを"ゲーム起動時の状態"に戻す
        dataMgr.Load();

        //---------------------------------
        // 選んだデッキでデータセットする
        //---------------------------------

        // 選んだデッキをセットする
        dataMgr.SetSelectDeckId(deck.GetDeckID());
        // プレイヤーの職業セット
        dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));
        // 選んだデッキのカードデータをセット
        dataMgr.SetCurrentDeckData(deck.GetCardIdList());

        // 選択したデッキのスリーブをプレイヤーにセットする。
        dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());

        // 敵プレイヤーを固定化
        dataMgr.SetEnemySleeveId(DeckData.DEFAULT_SLEEVE_ID);
        dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());

        // In battle, the data is reloaded and the enemy settings are kept. After a fade and
        // BattleEnd, the battle scene is entered again with those same enemy settings.
        if (isBattleEnd)
        {
            //--------------------------------
            // ここから戦闘終了時の処理
            //--------------------------------;
            // 幕を下ろす場合のソーススタート！

            GameMgr g_mgr = GameMgr.GetIns();
            DataMgr data_Mgr = g_mgr.GetDataMgrIns();

            //データを戻す
            data_Mgr.Load();

            //前回の設定を保存
            //キャラクター
            EnemyCharaOld = data_Mgr.GetEnemyCharaId();

            //AI推測レベル
            EnemyAILogicLevel = data_Mgr.m_EnemyAILogicLevel;

            //AIデッキが同じにならないようにする為、レベル固定値を保存
            EnemyAIDeckLevel = data_Mgr.m_EnemyAIDeckLevel;

            //AIライフが0になる事を防止する為、レベルの値を保存
            EnemyAIMaxLife = data_Mgr.m_EnemyAIMaxLife;

            // 幕をおろす前に、BGMを止めておく
            GameMgr.GetIns().GetSoundMgrIns().StopAllBGM(0.5f);

            // The order matters. The screen fades out, then the BattleEnd coroutine runs, then
            // enemy data is restored and the AI deck rebuilt before ChangeViewScene, so the new
            // battle starts with them.
            UIManager.GetInstance().CreatFadeClose(() =>
            {
                UIManager.GetInstance().StartCoroutine(
                    BattleMgrBase.GetIns().GetBattleControl().BattleEnd(() =>
                {
                    UIManager.GetInstance().CreatFadeOpen(null);

                    //前回の保存情報を設定

                    //キャラクター
                    data_Mgr.SetEnemyCharaId(EnemyCharaOld);

                    //AIデッキ固定化の為設定されたデッキへもとに戻す
                    data_Mgr.SetCurrentEnemyDeckDataFromAIDeck(data_Mgr.GetEnemyClassId(),
                                                               EnemyAIDeckLevel,
                                                               EnemyAILogicLevel,
                                                               EnemyAIMaxLife);

                    //クラス情報Modelデータ入れ直し
                    data_Mgr.LoadEnemyClassData();

                    UIManager.ChangeViewSceneParam param =
                        new UIManager.ChangeViewSceneParam();
                    param.IsShow_CardIntroduction = true;
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
                }));
            }); // <<幕を下ろす場合のソースはここまで>>
        }
        else
        {
            //戦闘を始める（クラス選択画面へ移動）
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, null);
        }
    }

    /// <summary>
    /// クエスト用のデッキ選択
    /// </summary>
    public static void storyDeckSelectEnd(DeckData deck, bool isBattleEnd)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        //---------------------------------
        // 選んだデッキでデータセットする
        //---------------------------------

        // 選んだデッキをセットする
        dataMgr.SetSelectDeckId(deck.GetDeckID());
        // プレイヤーの職業セット
        dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(true));
        // 選んだデッキのカードデータをセット
        dataMgr.SetCurrentDeckData(deck.GetCardIdList());
        // 選択したデッキのスリーブをプレイヤーにセットする。
        dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
        dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());

        //ここから戦闘開始処理スタート！

        // カードパートナー固定化
        AreaSelectUI.CheckAndOverrideCharaID(false);

        // クエストのデフォルトデッキを選択する為に必要（ストーリーではID変換しないのでのちに処理）
        //ゲーム起動時のdata情報にデータを戻して、データを再取得する
        //SelectedCharIdは初回で取得した値が格納されているので、2回連続で呼ぶことが出来ないエラーに対処する為
        AreaSelectUI.SELECT_QUEST_DECK_ID = deck.GetDeckID();
        // Both values are read before Load, so they are stored in AreaSelectUI's statics before
        // that reload happens.
        AreaSelectUI.SELECT_QUEST_CLASS_ID = GameMgr.GetIns().GetDataMgrIns().SelectedClassCharID;
        GameMgr.GetIns().GetDataMgrIns().Load();

        var param = new Wizard.QuestStartTask();
        // A default deck passes the saved class ID plus 90 instead of a deck ID; for example,
        // class 3 becomes 93. A non-default deck passes its own ID.
        param.SetParameter(
            AreaSelectUI.SELECT_QUEST_ID,
            AreaSelectUI.SELECT_CHAPTER,
            (deck.IsDefaultDeck()) ?
            AreaSelectUI.SELECT_QUEST_CLASS_ID + 90
            : AreaSelectUI.SELECT_QUEST_DECK_ID);

        TaskManager.GetInstance().StartQuestBattle(param, isBattleEnd);
    }

    /// <summary>
    /// フリーマッチ用のデッキ選択
    /// </summary>
    public static void FreeAndRankMatchDeckSelectEnd(DeckData deck, bool isBattleEnd)
    {
        // Default decks skip every check. Other decks must be available and complete before
        // anything is written to DataMgr.
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgrIns();
        // デフォルト、もしくはデフォルト以外で毒チェックをしていれば
        if (deck.IsDefaultDeck())
        {
            //---------------------------------
            // 選んだデッキでデータセットする
            //---------------------------------

            // 選んだデッキをセットする
            dataMgr.SetSelectDeckId(deck.GetDeckID());
            // プレイヤーの職業セット
            dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));
            // 選んだデッキのカードデータをセット
            dataMgr.SetCurrentDeckData(deck.GetCardIdList());
            // 選択したデッキのスリーブをプレイヤーにセットする。
            dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
            dataMgr.SetSelectDefDeck(true);
        }
        else
        {
            // 無効なデッキを選択したか
            if (deck.GetDeckIsAvailable() == false)
            {
                // A rejected deck returns here without touching DataMgr or starting matching.
                MaintenanceDeckDialog();
                return;
            }

            // デフォルト以外 かつ カード枚数足りているか
            if (!deck.GetDeckIsComplete() || !deck.GetDeckIsAvailable())
            {
                // The 40-card count picks the text. With 41 cards this passes true and shows the
                // 003 title; with 35 it passes false and shows the 002 title.
                IncompleteDeckDialog(deck.GetCardIdList().Count > 40);
                return;
            }
            else
            {
                //---------------------------------
                // 選んだデッキでデータセットする
                //---------------------------------

                // 選んだデッキをセットする
                dataMgr.SetSelectDeckId(deck.GetDeckID());
                // プレイヤーの職業セット
                dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));
                // 選んだデッキのカードデータをセット
                dataMgr.SetCurrentDeckData(deck.GetCardIdList());
                // 選択したデッキのスリーブをプレイヤーにセットする。
                dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
                dataMgr.SetSelectDefDeck(false);
            }
        }
        // ここから戦闘開始処理スタート！
        Wizard.ToolboxGame.UIManager.createInSceneLoadingMatching();

        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
        // The coroutine runs on UIManager because this static class has no MonoBehaviour of its
        // own to run it.
        UIManager.GetInstance().StartCoroutine(ChangeMatchingScene(isBattleEnd));
    }

    private static IEnumerator ChangeMatchingScene(bool isBattleEnd)
    {
        // For master rank only, the current time is estimated as the connect time plus the real
        // seconds elapsed since connecting.
        if (Wizard.PlayerStaticData.IsMasterRank())
        {
            var nowDateTime = Wizard.Data.User.ConnectTime.AddSeconds(Time.realtimeSinceStartup - Wizard.Data.User.ConnectSinceStartUp);
            // If that estimate falls in a different month, the monthly reset request is sent. The
            // coroutine then waits for its callback, which sets the flag whatever code it
            // receives, before moving on.
            if (Wizard.Data.User.ConnectTime.Month != nowDateTime.Month)
            {
                bool connectSuccess = false;
                var task = new Wizard.MasterResetMonthTask();
                UIManager.GetInstance().StartCoroutine(
                    Cute.Toolbox.NetworkManager.Connect(task, (code) =>
                    {
                        connectSuccess = true;
                    }));
                while (connectSuccess == false)
                {
                    yield return null;
                }
            }
        }

        // In battle, BattleEnd is told to go on to RankMatch; otherwise the scene changes
        // directly. Both free and rank matches go to RankMatch.
        if (isBattleEnd)
        {
            GameMgr.GetIns().GetBattleCtrlIns().BattleEnd(UIManager.ViewScene.RankMatch);
        }
        else
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch, null);
        }
    }

    /// <summary>
    /// 各デッキ編集画面のUIVerticalListから呼ばれるイベントメソッド
    /// </summary>
    /// <param name="deck"></param>
    public static void OnSelectDeck(DeckData deck)
    {
        // A null deck does nothing, and the edit statics below stay as they were.
        if (deck == null) { return; }

        // スキン切り替えへの対処してリビルドする
        DeckCardEditUI.CurrentDeckName = deck.GetDeckName();
        DeckCardEditUI.CurrentDeckId = deck.GetDeckID();
        DeckCardEditUI.CurrentClassType = (CardBasePrm.ClanType)deck.GetDeckClassID();
        // These resets run before the battle type check, so the edit screen always starts from
        // this deck with no copy source and no builder or auto flags.
        DeckCardEditUI.CopySrcDeckData = null;
        DeckCardEditUI.IsCopySkinAndSleeve = false;
        DeckCardEditUI.IsCreatedByBuilder = false;
        DeckCardEditUI.IsCreateAuto = false;

        // With no battle type set, only the edit state above is updated and no dialog opens.
        if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.NONE)
        {
            return;
        }

        // Passed on so the handlers that take it end the current battle before moving on.
        bool isBattleEnd = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle;

        // 空デッキの場合はダイアログを表示しない
        if (deck.IsNoCard())
        {
            // 新規作成
            DeckCardEditUI.CurrentDeckId = deck.GetDeckID();
            // A deck with no cards opens the create menu instead of any dialog.
            UIManager.GetInstance().ShowDeckCreateMenu();
            return;
        }

        // デフォルト以外 かつ 毒チェック
        if (!deck.IsDefaultDeck())
        {
            // デフォルト以外 かつ 毒チェックを行って 無効なデッキだった場合
            if (deck.GetDeckIsAvailable() == false)
            {
                MaintenanceDeckDialog();
            }
            // デフォルト以外 かつ 毒チェックを行って 有効なデッキだった場合
            else
            {
                // デフォルト以外 かつ カード枚数足りているか
                if (deck.GetDeckIsComplete() && deck.GetDeckIsAvailable())
                {
                    CompleteDeckDialog(deck, isBattleEnd);
                }
                else
                {
                    IncompleteDeckDialog(deck.GetCardIdList().Count > 40);
                }
            }
            // The return is needed because default decks fall through to the confirmation dialog
            // below.
            return;
        }
        // デフォルトの場合はダイアログを表示しない
        CompleteDeckDialog(deck, isBattleEnd);
    }

    /// <summary>
    /// 戦闘開始前のデッキ選択
    /// </summary>
    /// <param name="deck"></param>
    private static void CompleteDeckDialog(DeckData deck, bool isBattleEnd)
    {
        var systemText = Wizard.Data.SystemText;

        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetTitleLabel(systemText.Get("Dia_DeckSelect_001_Title"));
        // Button 1 confirms the selection. Button 2 opens the deck's card list, and
        // isNotCloseWindowButton2 keeps the dialog open.
        dia.SetButtonText(systemText.Get("Common_0004"), systemText.Get("Card_0083"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        // Button 1 plays no click sound here because each branch below plays its own.
        dia.ClickSe_Btn1 = Se.TYPE.NONE;
        //ダイアログ上のデッキ編集ボタンの見た目をデッキ選択画面と同じにする
        dia.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);

        string deckName = deck.GetDeckName();

        // Prefab実装
        var deckDecisionPrefab = Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH, false, false);
        var deckDecisionUI = Object.Instantiate(deckDecisionPrefab);
        deckDecisionUI.DeckData = deck;
        dia.SetObj(deckDecisionUI.gameObject);
        dia.onPushButton2 = deckDecisionUI.OnClickCreateCardList;
        dia.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
        dia.isNotCloseWindowButton2 = true;

        deckDecisionUI.DeckName = deckName;

        // QUEST is absent here, so quest dialogs hide the simple stage option while every other
        // handled type shows it.
        switch (GameMgr.GetIns().GetDataMgrIns().m_BattleType)
        {
            case DataMgr.BattleType.FREEBATTLE:
            case DataMgr.BattleType.RANKBATTLE:
            case DataMgr.BattleType.ROOMBATTLE:
            case DataMgr.BattleType.PRACTICE:
            case DataMgr.BattleType.ROOMTWOPICK:
                deckDecisionUI.IsShowSimpleStageOption = true;
                break;
        }
        if (GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.ROOMBATTLE
            || GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.ROOMTWOPICK)
        {
            // Room types store this dialog in RoomBase. For them, the first button below only
            // plays a sound.
            Wizard.RoomMatch.RoomBase.DeckConfirmDialog = dia;
        }

        dia.onPushButton1 = () =>
        {
            // The button is disabled at once so a second tap cannot run a handler twice.
            dia.button1.isEnabled = false;
            UIManager.GetInstance().closeDeckWindow();
            switch (GameMgr.GetIns().GetDataMgrIns().m_BattleType)
            {
                case DataMgr.BattleType.FREEBATTLE:
                case DataMgr.BattleType.RANKBATTLE:
                    FreeAndRankMatchDeckSelectEnd(deck, isBattleEnd);
                    break;

                case DataMgr.BattleType.PRACTICE:
                    practiceDeckSelectEnd(deck, isBattleEnd);
                    break;

                case DataMgr.BattleType.ROOMBATTLE:
                case DataMgr.BattleType.ROOMTWOPICK:
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                    break;

                case DataMgr.BattleType.QUEST:
                    // A quest chosen outside battle only stores the deck choice and starts
                    // nothing.
                    if (isBattleEnd)
                    {
                        storyDeckSelectEnd(deck, isBattleEnd);
                    }
                    else
                    {
                        // クエストの場合、データだけはセットしておく
                        GameMgr.GetIns().GetDataMgrIns().SetSelectDeckId(deck.GetDeckID());
                        GameMgr.GetIns().GetDataMgrIns().SetSelectDefDeck(deck.IsDefaultDeck());
                        GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
                    }
                    break;
            }
            // Raised for every battle type, including room and quest, after the branch has run.
            Cute.EventExtension.Call(OnConfirmed, deck.GetDeckID(), deck.IsDefaultDeck(), isBattleEnd);
        };

    }
    /// <summary>
    /// Builds the same confirmation dialog without binding a deck, using the multi-deck text.
    /// onComplete runs on confirm. onCancel runs on the second button or on closing without a
    /// choice.
    /// </summary>
    public static void OnSelectDeckInMultiDeckRoom(System.Action onComplete, System.Action onCancel)
    {
        var systemText = Wizard.Data.SystemText;

        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetTitleLabel(systemText.Get("Dia_DeckSelect_001_Title"));
        dia.SetButtonText(systemText.Get("Common_0004"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.ClickSe_Btn1 = Se.TYPE.NONE;
        dia.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);

        // Prefab実装
        var deckDecisionPrefab = Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH, false, false);
        var deckDecisionUI = Object.Instantiate(deckDecisionPrefab);
        dia.SetObj(deckDecisionUI.gameObject);
        deckDecisionUI.SetMultiDeckText();
        deckDecisionUI.IsShowSimpleStageOption = true;

        // Stored in RoomBase just as in CompleteDeckDialog's room branch.
        Wizard.RoomMatch.RoomBase.DeckConfirmDialog = dia;

        dia.onPushButton1 = () =>
        {
            dia.button1.isEnabled = false;
            UIManager.GetInstance().closeDeckWindow();
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            onComplete.Invoke();
        };

        dia.onPushButton2 = () => onCancel.Invoke();
        dia.onCloseWithoutSelect = () => onCancel.Invoke();
    }

    /// <summary>
    /// Shared body for both unusable-deck dialogs. Its button leads either to a maintenance popup
    /// or to the deck editor.
    /// </summary>
    private static void UnusableDeckDialog(string title_id, string body_id)
    {
        DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetTitleLabel(Wizard.Data.SystemText.Get(title_id));
        dia.SetText(Wizard.Data.SystemText.Get(body_id), false);
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.SetButtonText(Wizard.Data.SystemText.Get("Dia_DeckSelect_002_Button"));
        dia.onPushButton1 = () =>
        {
            // While deck maintenance is listed in the my-page data, the popup opens instead of the
            // editor. Null my-page data falls through to the editor.
            if (Wizard.Data.MyPage.data != null &&
                    Wizard.Data.MyPage.data.maintenance_code_list.Contains(
                    Wizard.NetworkDefine.MAINTENANCE_TYPE.DECK_MAINTENANCE))
            {
                Cute.Toolbox.NetworkManager.NetworkUI.OpenEachFunctionMaintenancePopUp(2019);
            }
            else
            {
                //便利だけれどCurrentDeckがなくてもダイアログから遷移できる
                UIManager.GetInstance().closeDeckWindow();
                var param = new UIManager.ChangeViewSceneParam();
                param.IsUpdateFooterMenuTexture = true;
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit, param);
            }
        };
        dia.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
        // Depth 100, above the 15 used by the confirmation dialogs.
        dia.SetPanelDepth(100);
    }

    /// <summary>
    /// 使用可能なカード枚数が足りていない場合
    /// </summary>
    private static void IncompleteDeckDialog(bool isExcess)
    {
        // isExcess is true when the deck holds more than 40 cards, and then the 003 texts are
        // used.
        if (isExcess)
        {
            UnusableDeckDialog("Dia_DeckSelect_003_Title", "Card_0140");
        }
        else
        {
            UnusableDeckDialog("Dia_DeckSelect_002_Title", "Card_0069");
        }
    }

    /// <summary>
    /// メンテナンス中カードが入っている場合
    /// </summary>
    private static void MaintenanceDeckDialog()
    {
        // Used when the deck is not available; its button leads to the same maintenance check.
        UnusableDeckDialog("System_0022", "System_0039");
    }
}
