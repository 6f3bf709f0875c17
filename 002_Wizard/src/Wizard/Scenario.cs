/*
 * Runs a data-driven story scene. The constructor loads parameter and text CSVs asynchronously.
 * Definition rows register sounds, backgrounds, characters, effects, messages, 3D objects and
 * movies into keyed dictionaries, and scenario rows are flattened into m_dataList with null
 * separators. Callers wait for IsValid, call Start, call Update every frame, and forward
 * OnEndMessage and OnClick from the UI. Update ticks timers, follows voice playback for lip sync
 * and dispatches on m_state. In EXEC one step of commands runs through m_execTbl, and each handler
 * parses key/value pairs and acts at once or after a delay. End freezes the state machine and
 * Dispose releases everything.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオ制御クラス
    /// </summary>
    public class Scenario
    {
        // 座標オフセット
        private const float SCALE = 320f;
        /// <summary>
        /// Bus index passed to CriAtom.GetBusAnalyzerInfo in CheckVoiceEnd; the first peak level of
        /// this bus decides whether the speaking character's mouth is open. The analyzer is enabled
        /// in the constructor and disabled in Dispose, so the reading is only meaningful between
        /// the two calls.
        /// </summary>
        private const int VOICE_BUS_NO = 3;

        /// <summary>
        /// 状態
        /// </summary>
        public enum STATE
        {
            STARTWAIT,             // 開始待ち
            EXEC,                  // 命令実行
            TRANSWAIT_END_MSG,     // 遷移条件(CHECK_END_MSG)の終了待ち
            TRANSWAIT_TAP,         // 遷移条件(TAP)の終了待ち
            TRANSWAIT_END_TIMER,   // 遷移条件(TIMER)の終了待ち
            TRANSWAIT_END_PLAYMOVIE,   // 遷移条件(END_PLAYMOVIE)の終了待ち
            ALL_END,               // 最終データの実行後
            ENDWAIT,               // 終了待ち
            /// <summary>
            /// Counts the states rather than naming one, and sizes m_updateTbl. A new state must go
            /// above it and get a handler in InitUpdateTbl, because Update invokes
            /// m_updateTbl[(int)m_state] without checking for null.
            /// </summary>
            MAX,
        }

        //=========================
        // メンバー変数
        //=========================
        private static ScenarioUI s_scenarioUI = null;

        /// <summary>
        /// Collects every asset group path and every value returned by the sound loaders during
        /// setup. Dispose passes the whole list to RemoveAssetGroup, so a new loader must add its
        /// paths here for them to be released.
        /// </summary>
        private List<string> m_unloadList = new List<string>();
        /// <summary>
        /// Raised before each async load starts and lowered in that load's completion callback.
        /// Nested loads raise it before their outer callback lowers it, so it cannot reach zero
        /// until every chain has finished; IsValid reports exactly that.
        /// </summary>
        private int m_loadingNum = 0;            // 非同期ロード中の数
        private STATE m_state = STATE.STARTWAIT; // 現在の状態
        /// <summary>
        /// Drives delayed command execution, timed hiding of characters and prefabs, and
        /// timer-based step transitions. Update ticks it before anything else each frame, so a
        /// timer callback that changes m_state is handled by that same frame's state handler.
        /// </summary>
        private readonly TimerMgr m_timerMgr = new TimerMgr(); // タイマー管理

        /// <summary>
        /// Maps a name key to its display string, filled from scenario_text_name. Exec_Message
        /// treats a message definition's name column as a key into this table.
        /// </summary>
        private readonly IDictionary<string, string> _nameTextList = new Dictionary<string, string>();
        /// <summary>
        /// Maps a content key to its display string, filled from
        /// scenario_text_&lt;fileNameBase&gt;. The content value of a message command is a key into
        /// this table, not the text itself.
        /// </summary>
        private readonly IDictionary<string, string> _individualTextList = new Dictionary<string, string>();
        private readonly IDictionary<string, SwingBgData> m_swingBgDataList = new Dictionary<string, SwingBgData>();
        /// <summary>
        /// Maps a parameter key to a BGM file name; Setup_BgmDef fills it and the play and
        /// crossfade commands read it. Like every definition table here it is filled with
        /// Dictionary.Add, so a key repeated across rows of one kind throws ArgumentException
        /// during setup. A command naming an undefined key throws KeyNotFoundException when it
        /// runs.
        /// </summary>
        private readonly IDictionary<string, string> m_bgmList = new Dictionary<string, string>();
        private readonly IDictionary<string, string> m_envSoundList = new Dictionary<string, string>();
        /// <summary>
        /// Maps a parameter key to its three background sprites. A layer written as "-" in the
        /// definition holds null.
        /// </summary>
        private readonly IDictionary<string, BgData> m_bgList = new Dictionary<string, BgData>();
        /// <summary>
        /// Maps a parameter key to a character wrapper. Entries appear only after the character
        /// prefab group has loaded. Effect follow links made in Setup_PrefabDef and the layer
        /// control in Exec_Message look characters up here.
        /// </summary>
        private readonly IDictionary<string, CharaData> m_charaList = new Dictionary<string, CharaData>();
        /// <summary>
        /// Effects are split by the PREFAB_TYPE of their definition row. Exec_Prefab picks the
        /// table from its type key. Only the character-effect table is scanned when a character
        /// moves, changes layer or turns.
        /// </summary>
        private readonly IDictionary<string, PrefabData> m_bgEffectList = new Dictionary<string, PrefabData>();
        private readonly IDictionary<string, PrefabData> m_charaEffectList = new Dictionary<string, PrefabData>();
        private readonly IDictionary<string, MessageData> m_messageList = new Dictionary<string, MessageData>();
        private readonly IDictionary<string, _3dObjectData> _3dObjectList = new Dictionary<string, _3dObjectData>();
        /// <summary>
        /// The flattened command stream. Each scenario row adds its cells after the first, then a
        /// null; each scenario-end row adds one more null, so two nulls in a row close a step.
        /// Update_Exec walks the list forward through m_dataIdx.
        /// </summary>
        private readonly IList<string> m_dataList = new List<string>();
        /// <summary>
        /// Starts at -1 so the first increment in Update_Exec reads index 0. Between steps it rests
        /// on the null that closed the last step, and IsExecutedAllData compares that position with
        /// the list length.
        /// </summary>
        private int m_dataIdx = -1;

        // 設定される特別な値
        private int m_msgSpeed;                   // メッセージスピードが指定がなかったとき、この値が使用される

        /// <summary>
        /// Like m_msgSpeed, these defaults are assigned only by SetCommonParam, so a key absent
        /// from the common file leaves its field at 0. Exec handlers copy a default into a local
        /// before parsing, so a value given in a command overrides it for that command only.
        /// </summary>
        private float m_bgmPlayTop_FadeInTime;    // BGM最初から再生のフェードイン時間が指定がなかったとき、この値が使用される
        private float m_bgmPlayMiddle_FadeInTime; // BGM途中から再生のフェードイン時間が指定がなかったとき、この値が使用される
        private float m_bgmStop_FadeOutTime;      // BGM停止のフェードアウト時間が指定がなかったとき、この値が使用される
        private float m_bgmCrossFade_FadeOutTime; // BGMクロスフェードのフェードアウト時間が指定がなかったとき、この値が使用される
        private float m_bgmCrossFade_FadeInTime;  // BGMクロスフェードのフェードイン時間が指定がなかったとき、この値が使用される
        private float m_envSoundPlay_FadeInTime;  // 環境音再生のフェードイン時間が指定がなかったとき、この値が使用される
        private float m_envSoundStop_FadeOutTime; // 環境音停止のフェードアウト時間が指定がなかったとき、この値が使用される
        private float m_voiceStop_FadeOutTime;    // ボイス停止のフェードアウト時間が指定がなかったとき、この値が使用される
        private float m_seStop_FadeOutTime;       // SE停止のフェードアウト時間が指定がなかったとき、この値が使用される

        /// <summary>
        /// Indexed by the integer in a command's first cell and filled by InitExecTbl. A slot with
        /// no handler stays null, and a value of 30 or more lies outside the array; both fail when
        /// Update_Exec dispatches to them.
        /// </summary>
        private readonly ExecDelegate[] m_execTbl = new ExecDelegate[30];
        /// <summary>
        /// Holds one update handler per STATE, filled by InitUpdateTbl and indexed by m_state in
        /// Update.
        /// </summary>
        private readonly UpdateDelegate[] m_updateTbl = new UpdateDelegate[(int)STATE.MAX];
        /// <summary>
        /// Update_Exec sets this back to true at the start of every step. A step therefore waits
        /// for a tap unless a transition-condition command inside it says otherwise.
        /// </summary>
        private bool m_isTransCondition_Tap = true;   // 「タップ待ちで実行する」遷移条件
        /// <summary>
        /// Consulted at the end of a step only when the tap flag is false. Exec_TransCondition
        /// always sets both flags together.
        /// </summary>
        private bool m_isTransCondition_EndPlayMovie = false;   // 「ムービーの再生が終わったら」遷移条件

        /// <summary>
        /// In auto mode, Update_TransWaitTap counts m_autoMessageIntervalTimer down and advances
        /// without a tap when it reaches zero.
        /// </summary>
        private bool m_isAutoMessageMode;         // 自動送りモード
        private float m_autoMessageIntervalTimer; // 自動送りモードの感覚用タイマー

        /// <summary>
        /// While this is set, Update_Exec does nothing and the auto-advance countdown is frozen.
        /// </summary>
        private bool m_isPausing;                 // ポーズ中か
        /// <summary>
        /// Scenario voice and log-replay voice are tracked separately. Only the scenario flag feeds
        /// lip sync, the on-end-voice callbacks and the pause of auto-advance.
        /// </summary>
        private bool m_isPlayingVoice;            // ボイスが再生中か
        private bool m_isPlayingVoice_Log;        // ログ再生のボイスが再生中か
        /// <summary>
        /// Set when a character command gives a character a speaking face; CheckVoiceEnd toggles
        /// that character's mouth while the voice plays. Cleared at the start of each step.
        /// </summary>
        private CharaData m_speakChara;           // 喋っているキャラのデータ
        /// <summary>
        /// The button returned by ScenarioUI.SetMessage for the current message. At the end of a
        /// step it is shown only if a voice command set m_nowMsgVoice.
        /// </summary>
        private GameObject m_nowMsgVoicePlayBtn;  // 現在のメッセージに使われているログ再生のボイス用ボタン
        private string m_nowMsgVoice;             // ログ再生で再生するボイスのID

        /// <summary>
        /// One-shot callback queues. Each is invoked and then set to null when its moment arrives
        /// (message end, next step, voice end), so handlers registered in one step run once.
        /// </summary>
        private event OnEndMessageDelegate m_onEndMessageEvent;
        private event OnTransNextDelegate m_onTransNextEvent;
        private event OnEndVoiceDelegate m_onEndVoiceEvent;

        //=========================
        // 破棄
        //=========================
        public void Dispose() {
            // The static UI reference is dropped first. Nested data objects and pending callbacks
            // all read s_scenarioUI, so none of them may touch the UI after this call.
            s_scenarioUI = null;

            m_timerMgr.Dispose();

            Toolbox.MovieTextureManager.fullScreen.Unload();
            // Releases every asset group that the constructor and the definition loaders recorded,
            // then empties the list.
            Toolbox.ResourcesManager.RemoveAssetGroup(m_unloadList);
            m_unloadList.Clear();
            _nameTextList.Clear();
            _individualTextList.Clear();
            m_swingBgDataList.Clear();
            m_bgmList.Clear();
            m_envSoundList.Clear();
            m_bgList.Clear();
            // Detaches each character's position, layer and direction handlers, which point back
            // at this Scenario, before the character table is dropped.
            foreach (var pair in m_charaList) {
                pair.Value.ClearEvent();
            }
            m_charaList.Clear();
            m_bgEffectList.Clear();
            m_charaEffectList.Clear();
            m_messageList.Clear();
            _3dObjectList.Clear();
            m_dataList.Clear();
            for (int i = 0; i < m_execTbl.Length; i++) {
                m_execTbl[i] = null;
            }
            for (int i = 0; i < m_updateTbl.Length; i++) {
                m_updateTbl[i] = null;
            }

            m_onEndMessageEvent = null;
            m_onTransNextEvent = null;
            m_onEndVoiceEvent = null;

            // Turns off the bus analyzer that the constructor enabled for lip sync.
            CriAtom.SetBusAnalyzer(false);

            // Runs last, after every table holding sprites, prefabs and objects has been cleared,
            // so this instance no longer references those assets when Unity looks for unused ones.
            Resources.UnloadUnusedAssets();
        }

        //=========================
        // 有効か
        //=========================
        public bool IsValid() {
            // Uses <= rather than ==. It becomes true once every load started by the constructor
            // and the definition rows has called back. Start should wait for it, because the Exec
            // handlers index tables that these loads fill.
            return m_loadingNum <= 0;
        }
        
        //=========================
        // 開始
        //=========================
        public void Start() {
            // Only switches to EXEC; the first step runs inside the next Update call. It has no
            // effect once End has been called.
            SetState(STATE.EXEC);
        }

        //=========================
        // 終了
        //=========================
        public void End() {
            // ENDWAIT is final: SetState rejects every later change, so timers, movie end and
            // message callbacks can no longer move the scene. Update still ticks timers and checks
            // the voice.
            SetState(STATE.ENDWAIT);
        }

        //=========================
        // 初期化
        //=========================
        public Scenario(ScenarioUI scenarioUI, string fileNameBase) {
            // Set before anything else because the nested data classes and the setup callbacks
            // (AddCharaPrefab, Add3dObjectPrefab, CreateEnding) reach the UI through this static
            // field. Creating a newer Scenario replaces it.
            s_scenarioUI = scenarioUI;

            // The dispatch tables are filled before loading begins. They hold only method
            // references, so they do not depend on the loaded data.
            InitExecTbl();
            InitUpdateTbl();

            var resMgr = Toolbox.ResourcesManager;
            string paramDiffListName = "scenario_param_diff_list";
            var paramDiffListType = ResourcesManager.AssetLoadPathType.StoryParamDiff;
            var paramDiffListFile = resMgr.GetAssetTypePath(paramDiffListName, paramDiffListType);
            // One count covers the whole two-level chain. It is lowered only at the end of the
            // inner callback, after Setup has already raised the count for its own loads, so
            // IsValid cannot report ready in between.
            m_loadingNum++;
            m_unloadList.Add(paramDiffListFile);
            // The first load fetches only the diff list, whose text decides which variant of each
            // param file the inner step loads.
            resMgr.StartCoroutine_LoadAssetGroupAsync(paramDiffListFile, delegate () {
                var paramDiffList = resMgr.LoadObject(resMgr.GetAssetTypePath(paramDiffListName, paramDiffListType, true), true, false) as TextAsset;
                string paramDiffListStr = paramDiffList.text;
                // When the UI language is not Japanese but the sound and movie language is
                // Japanese, the list text is cleared. Every IndexOf below then misses, and the
                // base StoryParam files are used.
                if(CustomPreference.GetLanguage() != Global.LANG_TYPE.Jpn.ToString() && CustomPreference.GetSoundMovieLanguage() == Global.LANG_TYPE.Jpn.ToString()) {
                    paramDiffListStr = string.Empty;
                }

                // 追加形式のデータは後で追加
                string commonParamLoadName = "common";
                string commonParamName = "scenario_param_" + commonParamLoadName;
                string commonParamDiffName = "scenario_param_diff_" + commonParamLoadName;
                // The diff variant wins when the list text contains its file name. For the common
                // file the search string is scenario_param_diff_common.csv: if found,
                // scenario_param_diff_common loads from StoryParamDiff; otherwise
                // scenario_param_common loads from StoryParam. The swing and per-scenario files
                // below follow the same plain substring rule.
                bool isUsedCommonDiff = paramDiffListStr.IndexOf(commonParamDiffName + ".csv") >= 0;
                string finalCommonParamName = isUsedCommonDiff ? commonParamDiffName : commonParamName;
                var finalCommonParamType = isUsedCommonDiff ? ResourcesManager.AssetLoadPathType.StoryParamDiff : ResourcesManager.AssetLoadPathType.StoryParam;

                string swingBgParamLoadName = "swing_bg";
                string swingBgParamName = "scenario_param_" + swingBgParamLoadName;
                string swingBgParamDiffName = "scenario_param_diff_" + swingBgParamLoadName;
                bool isUsedSwingBgDiff = paramDiffListStr.IndexOf(swingBgParamDiffName + ".csv") >= 0;
                string finalSwingBgParamName = isUsedSwingBgDiff ? swingBgParamDiffName : swingBgParamName;
                var finalSwingBgParamType = isUsedSwingBgDiff ? ResourcesManager.AssetLoadPathType.StoryParamDiff : ResourcesManager.AssetLoadPathType.StoryParam;

                string individualParamLoadName = fileNameBase;
                string individualParamName = "scenario_param_" + individualParamLoadName;
                string individualParamDiffName = "scenario_param_diff_" + individualParamLoadName;
                bool isUsedIndividualDiff = paramDiffListStr.IndexOf(individualParamDiffName + ".csv") >= 0;
                string finalIndividualParamName = isUsedIndividualDiff ? individualParamDiffName : individualParamName;
                var finalIndividualParamType = isUsedIndividualDiff ? ResourcesManager.AssetLoadPathType.StoryParamDiff : ResourcesManager.AssetLoadPathType.StoryParam;

                // Text files have no diff variants; names and per-scenario message text always
                // come from StoryText.
                string nameTextName = "scenario_text_name";
                var nameTextType = ResourcesManager.AssetLoadPathType.StoryText;
                string individualTextName = "scenario_text_" + fileNameBase;
                var individualTextType = ResourcesManager.AssetLoadPathType.StoryText;

                // All five files load as one group, so the callback below can read every one of
                // them synchronously with LoadObject.
                var fileList = new List<string>();
                fileList.Add(resMgr.GetAssetTypePath(finalCommonParamName, finalCommonParamType));
                fileList.Add(resMgr.GetAssetTypePath(finalSwingBgParamName, finalSwingBgParamType));
                fileList.Add(resMgr.GetAssetTypePath(finalIndividualParamName, finalIndividualParamType));
                fileList.Add(resMgr.GetAssetTypePath(nameTextName, nameTextType));
                fileList.Add(resMgr.GetAssetTypePath(individualTextName, individualTextType));
                m_unloadList.AddRange(fileList);
                resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                    var paramText = resMgr.LoadObject(resMgr.GetAssetTypePath(finalCommonParamName, finalCommonParamType, true), true, false) as TextAsset;
                    // Order matters here. The common defaults (message speed, fade times, camera
                    // settings) are set before Setup reads definitions. The swing table is filled
                    // before any command can reference it.
                    SetCommonParam(Cute.Utility.ConvertCSV(paramText.ToString(), true));

                    paramText = resMgr.LoadObject(resMgr.GetAssetTypePath(finalSwingBgParamName, finalSwingBgParamType, true), true, false) as TextAsset;
                    SetSwingBgParam(Cute.Utility.ConvertCSV(paramText.ToString(), true));

                    paramText = resMgr.LoadObject(resMgr.GetAssetTypePath(finalIndividualParamName, finalIndividualParamType, true), true, false) as TextAsset;
                    // Setup parses the definition rows and starts the asset loads for sounds,
                    // backgrounds, characters, effects, 3D objects and movies. Each load raises
                    // m_loadingNum before this callback lowers it.
                    Setup(Cute.Utility.ConvertCSV(paramText.ToString(), true));

                    var textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(nameTextName, nameTextType, true), true, false) as TextAsset;
                    // The texts are registered after Setup. Nothing is lost by this order, because
                    // the texts are only read when a message command runs.
                    RegisterNameText(Cute.Utility.ConvertCSV(textAsset.ToString(), true));
                    textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(individualTextName, individualTextType, true), true, false) as TextAsset;
                    RegisterIndividualText(Cute.Utility.ConvertCSV(textAsset.ToString(), true));

                    m_loadingNum--;
                }, true);
            }, true);

            // Enables the bus analyzer that CheckVoiceEnd reads; Dispose turns it off.
            CriAtom.SetBusAnalyzer(true);
        }

        // シナリオ共通値のセットアップ
        private void SetCommonParam(ArrayList csvData) {
            // Each row holds a key number and a value, and the value is parsed according to the
            // key. Keys outside the switch are ignored. A later row with the same key overwrites
            // an earlier one.
            foreach(ArrayList item in csvData) {
                var items = (string[])item.ToArray(typeof(string));

                // The key is parsed before the heading check, so the heading row must carry the
                // Nothing key's number in its first cell. A non-numeric first cell makes int.Parse
                // throw.
                var value = (ScenarioFormat.COMMON_KEY)int.Parse(items[0]);
                // 見出し行は飛ばす
                if(value == ScenarioFormat.COMMON_KEY.Nothing) {
                    continue;
                }

                string setting = items[1];
                switch(value) {
                    case ScenarioFormat.COMMON_KEY.メッセージ_スピード:
                        m_msgSpeed = int.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_音量:
                        // Volume keys take effect immediately, while the speed and fade keys are
                        // only stored as defaults for later commands.
                        SetBgmVolume(float.Parse(setting));
                        break;
                    case ScenarioFormat.COMMON_KEY.環境音_音量:
                        SetEnvSoundVolume(float.Parse(setting));
                        break;
                    case ScenarioFormat.COMMON_KEY.動画_音量:
                        GameMgr.GetIns().GetSoundMgrIns().SetMovieVolume(float.Parse(setting));
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_最初から再生_フェードイン時間:
                        m_bgmPlayTop_FadeInTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_途中から再生_フェードイン時間:
                        m_bgmPlayMiddle_FadeInTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_停止_フェードアウト時間:
                        m_bgmStop_FadeOutTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードアウト時間:
                        m_bgmCrossFade_FadeOutTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードイン時間:
                        m_bgmCrossFade_FadeInTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.環境音_再生_フェードイン時間:
                        m_envSoundPlay_FadeInTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.環境音_停止_フェードアウト時間:
                        m_envSoundStop_FadeOutTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.ボイス_停止_フェードアウト時間:
                        m_voiceStop_FadeOutTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY.SE_停止_フェードアウト時間:
                        m_seStop_FadeOutTime = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY._3Dカメラ_視野:
                        // The camera keys write the UI's 3D camera at load time. A later 3D camera
                        // command can override each value.
                        s_scenarioUI.Get3dCamera().fieldOfView = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY._3Dカメラ_ニアクリップ:
                        s_scenarioUI.Get3dCamera().nearClipPlane = float.Parse(setting);
                        break;
                    case ScenarioFormat.COMMON_KEY._3Dカメラ_ファークリップ:
                        s_scenarioUI.Get3dCamera().farClipPlane = float.Parse(setting);
                        break;
                    default:
                        break;
                }
            }
        }

        // 背景揺らしパラメータのセットアップ
        private void SetSwingBgParam(ArrayList csvData) {
            // Only the first row is skipped, and it is detected by counting rather than by
            // content. The columns after that are key, repeat count, cycle time, X and Y.
            int lineCnt = 0;
            foreach(ArrayList item in csvData) {
                var items = (string[])item.ToArray(typeof(string));

                // 見出し行は飛ばす
                if(++lineCnt == 1) {
                    continue;
                }

                string setting = items[1];
                // A repeat count written as "-" becomes int.MaxValue, so "-" gives 2147483647
                // while "3" gives 3. StartSwingBg receives the value unchanged.
                int times = setting != "-" ? int.Parse(setting) : int.MaxValue;
                m_swingBgDataList.Add(items[0], new SwingBgData(times, float.Parse(items[2]), float.Parse(items[3]), float.Parse(items[4])));
            }
        }

        // 名前テキストの文字列登録
        private void RegisterNameText(ArrayList csvData) {
            // Rows are key and text, and extra columns are ignored. A repeated key throws from
            // Dictionary.Add. No heading row is skipped, so the first row is stored as data too.
            foreach(ArrayList item in csvData) {
                var items = (string[])item.ToArray(typeof(string));
                _nameTextList.Add(items[0], items[1]);
            }
        }

        // 固有テキストの文字列登録
        private void RegisterIndividualText(ArrayList csvData) {
            foreach(ArrayList item in csvData) {
                var items = (string[])item.ToArray(typeof(string));
                _individualTextList.Add(items[0], items[1]);
            }
        }

        // セットアップ
        private void Setup(ArrayList csvData) {
            // Dispatch table indexed by the DEF number in each row's first cell. Every row of the
            // per-scenario file is routed to one handler, in file order.
            SetupDelegate[] setupTbl = new SetupDelegate[16];
            setupTbl[(int)ScenarioFormat.DEF.ヘッダ] = Setup_Header;
            setupTbl[(int)ScenarioFormat.DEF._BGM] = Setup_BgmDef;
            setupTbl[(int)ScenarioFormat.DEF.環境音] = Setup_EnvSoundDef;
            setupTbl[(int)ScenarioFormat.DEF.ボイスキューシート] = Setup_VoiceCueSheetDef;
            setupTbl[(int)ScenarioFormat.DEF.SEキューシート] = Setup_SeCueSheetDef;
            setupTbl[(int)ScenarioFormat.DEF._背景] = Setup_BgDef;
            setupTbl[(int)ScenarioFormat.DEF.キャラ] = Setup_CharaDef;
            setupTbl[(int)ScenarioFormat.DEF.プレハブ] = Setup_PrefabDef;
            // Name texts and message texts come from separate text files. A row with either of
            // these DEF numbers here would invoke a null delegate.
            setupTbl[(int)ScenarioFormat.DEF.名前テキスト] = null;
            setupTbl[(int)ScenarioFormat.DEF.テキスト] = null;
            setupTbl[(int)ScenarioFormat.DEF._メッセージ] = Setup_MessageDef;
            setupTbl[(int)ScenarioFormat.DEF.シナリオ] = Setup_ScenarioDef;
            setupTbl[(int)ScenarioFormat.DEF.シナリオ終了] = Setup_ScenarioDefEnd;
            setupTbl[(int)ScenarioFormat.DEF._エンディング] = Setup_EndingDef;
            setupTbl[(int)ScenarioFormat.DEF.動画] = Setup_MovieDef;
            setupTbl[(int)ScenarioFormat.DEF._3Dオブジェクト] = Setup_3dObjectDef;
            foreach (ArrayList item in csvData) {
                var items = (string[])item.ToArray(typeof(string));
                // Rows run strictly in file order, which matters for m_dataList: the order of the
                // scenario and scenario-end rows is the order in which commands execute.
                var def = (ScenarioFormat.DEF)int.Parse(items[0]);
                setupTbl[(int)def](items);
            }
        }

        // ヘッダのセットアップ
        private void Setup_Header(string[] items) {

        }

        // BGM定義のセットアップ
        private void Setup_BgmDef(string[] items) {
            // The row layout is DEF, count, then count pairs of key and file. For [def, 2, k1, f1,
            // k2, f2], idx moves 1 → 2,3 → 4,5, registering k1→f1 and k2→f2.
            int idx = 1;
            int num = int.Parse(items[idx]);
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var fileName = items[++idx];
                m_bgmList.Add(params_key, fileName);
                m_loadingNum++;
                // Each file raises the loading count, and the loader's callback lowers it. The
                // paths the loader returns are recorded for Dispose.
                m_unloadList.AddRange(soundMgr.LoadBGM(fileName, delegate () { m_loadingNum--; }));
            }
        }

        // 環境音定義のセットアップ
        private void Setup_EnvSoundDef(string[] items) {
            // Same layout and counting as the BGM row. Keys map to file names that the env sound
            // play and stop commands look up.
            int idx = 1;
            int num = int.Parse(items[idx]);
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var fileName = items[++idx];
                m_envSoundList.Add(params_key, fileName);
                m_loadingNum++;
                m_unloadList.AddRange(soundMgr.LoadEnvSound(fileName, delegate () { m_loadingNum--; }));
            }
        }

        // ボイスキューシート定義のセットアップ
        private void Setup_VoiceCueSheetDef(string[] items) {
            // The row layout is DEF, count, then count cue sheet names. No key is kept, because
            // voice IDs are passed straight to the sound manager when they play.
            int idx = 1;
            int num = int.Parse(items[idx]);
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            for (int i = 0; i < num; i++) {
                var cueSheetName = items[++idx];
                m_loadingNum++;
                m_unloadList.Add(soundMgr.LoadVoice(cueSheetName, delegate () { m_loadingNum--; }));
            }
        }

        // SEキューシート定義のセットアップ
        private void Setup_SeCueSheetDef(string[] items) {
            // Same layout as the voice row. SE commands later name cues directly, so nothing is
            // stored besides the unload path.
            int idx = 1;
            int num = int.Parse(items[idx]);
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
            for (int i = 0; i < num; i++) {
                var cueSheetName = items[++idx];
                m_loadingNum++;
                m_unloadList.Add(soundMgr.LoadSe(cueSheetName, delegate () { m_loadingNum--; }));
            }
        }

        // 背景定義のセットアップ
        private void Setup_BgDef(string[] items) {
            var resMgr = Toolbox.ResourcesManager;

            // A multicast delegate that collects one registration per entry. It runs only after
            // the whole file group has loaded, when the sprites exist.
            System.Action onAllLoaded = null;
            var fileList = new List<string>();
            var spriteList = new Dictionary<string, Sprite>();
            // Seeding "-" in advance makes that placeholder resolve to a null sprite and keeps it
            // out of the load list.
            spriteList.Add("-", null);

            int idx = 1;
            int num = int.Parse(items[idx]);
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                // Each entry spans four cells: key, back, front, filter. The inner loop visits the
                // three file cells, so for the first entry sectionStartIdx is 2 and cells 3 to 5
                // are visited.
                var sectionStartIdx = idx;
                var back_fileName = items[++idx];
                var front_fileName = items[++idx];
                var filter_fileName = items[++idx];

                // ファイル名の数だけループ
                var sectionEndIdx = idx;
                for (int i2 = sectionStartIdx + 1; i2 <= sectionEndIdx; i2++) {
                    var fileName = items[i2];
                    // A file used by several entries is loaded only once, because the dictionary
                    // keys also serve as the set of files to load.
                    if (fileName == "-" || spriteList.ContainsKey(fileName)) {
                        continue;
                    }
                    spriteList.Add(fileName, null);
                    fileList.Add(resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.StoryBackground));
                }

                // params_key, back_fileName and the other names are declared inside the loop, so
                // each closure captures its own entry's values.
                onAllLoaded += delegate () {
                    m_bgList.Add(params_key, new BgData(spriteList[back_fileName], spriteList[front_fileName], spriteList[filter_fileName]));
                };
            }
            m_unloadList.AddRange(fileList);
            m_loadingNum++;
            resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                // Iterates over a copy of the keys because the loop assigns values into
                // spriteList, which would otherwise invalidate the running enumeration.
                foreach(var items2 in new List<string>(spriteList.Keys)) {
                    if (items2 == "-") {
                        continue;
                    }

                    var tex = resMgr.LoadObject<Texture2D>(resMgr.GetAssetTypePath(items2, ResourcesManager.AssetLoadPathType.StoryBackground, true), true, false);
                    // The sprite spans the whole texture, has its pivot at the bottom-left corner
                    // (Vector2.zero) and takes the texture's name.
                    var sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
                    spriteList[items2] = sprite;
                    sprite.name = tex.name;
                }
                // BgData objects are built only here, so m_bgList holds none of these keys until
                // the group load finishes.
                onAllLoaded();
                m_loadingNum--;
            }, true);
        }

        // キャラ定義のセットアップ
        private void Setup_CharaDef(string[] items) {
            var resMgr = Toolbox.ResourcesManager;

            System.Action onAllLoaded = null;
            var fileList = new List<string>();
            // Maps each distinct prefab file to its loaded GameObject. Two keys may share one
            // file, which is then loaded once.
            var prefabObjList = new Dictionary<string, GameObject>();

            int idx = 1;
            int num = int.Parse(items[idx]);
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var fileName = items[++idx];
                var group = items[++idx];

                // Entry layout is key, file, group. Exec_Message uses the group to push the
                // characters that are not speaking to the back.
                if (!prefabObjList.ContainsKey(fileName)) {
                    prefabObjList.Add(fileName, null);
                    fileList.Add(resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.StoryCharacter));
                }

                onAllLoaded += delegate () {
                    // Each key gets its own AddCharaPrefab call with the shared loaded prefab. It
                    // also gets handlers that keep any following effects aligned with the
                    // character.
                    var charaData = new CharaData(params_key, s_scenarioUI.AddCharaPrefab(prefabObjList[fileName]), group);
                    charaData.m_onChangePosEvent += OnChangeCharaPos;
                    charaData.m_onChangeLayerEvent += OnChangeCharaLayer;
                    charaData.m_onChangeDirEvent += OnChangeCharaDir;
                    m_charaList.Add(params_key, charaData);
                };
            }
            m_unloadList.AddRange(fileList);
            m_loadingNum++;
            resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                foreach(var items2 in new List<string>(prefabObjList.Keys)) {
                    prefabObjList[items2] = resMgr.LoadObject(resMgr.GetAssetTypePath(items2, ResourcesManager.AssetLoadPathType.StoryCharacter, true), true, false) as GameObject;
                }
                onAllLoaded();
                m_loadingNum--;
            }, true);
        }

        // プレハブ定義のセットアップ
        private void Setup_PrefabDef(string[] items) {
            var resMgr = Toolbox.ResourcesManager;

            int idx = 1;
            // The type cell comes before the count, so every entry in one row shares the same
            // type. Character-effect rows have four cells per entry (key, file, fade-out time,
            // follow key); other rows have three.
            var prefabType = (ScenarioFormat.PREFAB_TYPE)int.Parse(items[idx]);
            bool isCharaEffect = prefabType == ScenarioFormat.PREFAB_TYPE.キャラエフェクト;

            System.Action onAllLoaded = null;
            var fileList = new List<string>();
            var prefabObjList = new Dictionary<string, GameObject>();

            int num = int.Parse(items[++idx]);
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var fileName = items[++idx];
                var fadeoutTime = float.Parse(items[++idx]);
                // For [def, type, 1, k, f, 0.5, c] with the character-effect type, idx reaches 6
                // and k is set to follow character c. A background-effect row stops at the
                // fade-out cell.
                var followParamsKey = isCharaEffect ? items[++idx] : null;

                if (!prefabObjList.ContainsKey(fileName)) {
                    prefabObjList.Add(fileName, null);
                    fileList.Add(resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.Effect2D));
                }

                onAllLoaded += delegate () {
                    var effectFullName = prefabObjList[fileName];
                    // The object is added through AddCharaEffectPrefab or AddBgEffectPrefab
                    // according to the row's type.
                    var gameObj = isCharaEffect ? s_scenarioUI.AddCharaEffectPrefab(effectFullName) : s_scenarioUI.AddBgEffectPrefab(effectFullName);
                    m_loadingNum++;
                    // Shader setup is a further async step with its own count. That count is
                    // raised before the outer callback lowers m_loadingNum, so IsValid waits for
                    // it, and the PrefabData is registered only in its callback.
                    m_unloadList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(gameObj, delegate () {
                        var param = new PrefabData(params_key, gameObj, prefabType, fadeoutTime);
                        var list = isCharaEffect ? m_charaEffectList : m_bgEffectList;
                        list.Add(params_key, param);
                        // A follow key of "-" means no follow. The target is looked up in
                        // m_charaList when the shader callback runs, so that character must
                        // already be registered by then or the lookup throws.
                        if (followParamsKey != null && followParamsKey != "-") {
                            param.SetFollowChara(m_charaList[followParamsKey]);
                        }
                        m_loadingNum--;
                    }, false, false));
                };
            }
            m_unloadList.AddRange(fileList);
            m_loadingNum++;
            resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                foreach(var items2 in new List<string>(prefabObjList.Keys)) {
                    prefabObjList[items2] = resMgr.LoadObject(resMgr.GetAssetTypePath(items2, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
                }
                onAllLoaded();
                m_loadingNum--;
            }, true);
        }

        // メッセージ定義のセットアップ
        private void Setup_MessageDef(string[] items) {
            // Entry layout is key, name position, name key, character key. Nothing is loaded, so
            // this row adds nothing to m_loadingNum.
            int idx = 1;
            int num = int.Parse(items[idx]);
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var pos = (ScenarioFormat.NAME_DISP_POS)int.Parse(items[++idx]);
                var name = items[++idx];
                var charaId = items[++idx];
                m_messageList.Add(params_key, new MessageData(pos, name, charaId));
            }
        }

        // 3Dオブジェクト定義のセットアップ
        private void Setup_3dObjectDef(string[] items) {
            var resMgr = Toolbox.ResourcesManager;

            System.Action onAllLoaded = null;
            var fileList = new List<string>();
            var prefabObjList = new Dictionary<string, GameObject>();

            // Entry layout is key, file, fade-out time. The prefabs load from the Effect2D path
            // and follow the same load-then-shader chain as effect prefabs.
            int idx = 1;
            int num = int.Parse(items[idx]);
            for (int i = 0; i < num; i++) {
                var params_key = items[++idx];
                var fileName = items[++idx];
                var fadeoutTime = float.Parse(items[++idx]);

                if (!prefabObjList.ContainsKey(fileName)) {
                    prefabObjList.Add(fileName, null);
                    fileList.Add(resMgr.GetAssetTypePath(fileName, ResourcesManager.AssetLoadPathType.Effect2D));
                }

                onAllLoaded += delegate () {
                    var effectFullName = prefabObjList[fileName];
                    var gameObj = s_scenarioUI.Add3dObjectPrefab(effectFullName);
                    m_loadingNum++;
                    m_unloadList.AddRange(GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(gameObj, delegate () {
                        var param = new _3dObjectData(params_key, gameObj, fadeoutTime);
                        _3dObjectList.Add(params_key, param);
                        m_loadingNum--;
                    }, false, false));
                };
            }
            m_unloadList.AddRange(fileList);
            m_loadingNum++;
            resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                foreach (var items2 in new List<string>(prefabObjList.Keys)) {
                    prefabObjList[items2] = resMgr.LoadObject(resMgr.GetAssetTypePath(items2, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
                }
                onAllLoaded();
                m_loadingNum--;
            }, true);
        }

        // シナリオ定義のセットアップ
        private void Setup_ScenarioDef(string[] items) {
            // 次にシナリオ終了がくるまで見出し行は飛ばす
            for (int i = 1; i < items.Length; i++) {
                // Copies the row's cells after the DEF number: the command number, then key/value
                // pairs. The null added after them ends this command in Update_Exec.
                m_dataList.Add(items[i]);
            }
            m_dataList.Add(null);
        }

        // シナリオ定義(終了)のセットアップ
        private void Setup_ScenarioDefEnd(string[] items) {
            // The extra null closes the step. Update_Exec stops at the first null it reads
            // directly after finishing a command.
            m_dataList.Add(null);
        }

        // エンディング定義のセットアップ
        private void Setup_EndingDef(string[] items) {
            // The ending is created at setup time; ending commands later only switch the UI and
            // start playback.
            s_scenarioUI.CreateEnding();
        }

        // 動画定義のセットアップ
        private void Setup_MovieDef(string[] items) {
            var resMgr = Toolbox.ResourcesManager;
            var movieFullScreen = Toolbox.MovieTextureManager.fullScreen;

            System.Action onAllLoaded = null;
            var fileList = new List<string>();

            int idx = 1;
            int num = int.Parse(items[idx]);
            for (int i = 0; i < num; i++) {
                // Builds the path m/<cell>.usm for each movie cell.
                string file = "m/" + items[++idx] + ".";
                file += "usm";
                fileList.Add(file);
                // One count is added per movie and lowered by the player's ready callback, on top
                // of the count for the group load.
                m_loadingNum++;
                onAllLoaded += delegate () {
                    // Each movie registers its ready callback and then loads into the same
                    // full-screen player. These closures run in entry order once the group has
                    // loaded.
                    movieFullScreen.SetCallbackReady(delegate () {
                        m_loadingNum--;
                    });
                    movieFullScreen.Load(file);
                };
            }
            m_unloadList.AddRange(fileList);
            m_loadingNum++;
            resMgr.StartCoroutine_LoadAssetGroupAsync(fileList, delegate () {
                onAllLoaded();
                m_loadingNum--;
            }, true);
        }

        //=========================
        // 実行
        //=========================
        private void InitExecTbl() {
            // Each slot is indexed by a CMD number, so the command cell in m_dataList must parse
            // to one of these numbers.
            m_execTbl[(int)ScenarioFormat.CMD.BGM_音量] = Exec_BGM_Volume;
            m_execTbl[(int)ScenarioFormat.CMD.BGM_再生] = Exec_BGM_Play;
            m_execTbl[(int)ScenarioFormat.CMD.BGM_停止] = Exec_BGM_Stop;
            m_execTbl[(int)ScenarioFormat.CMD.BGM_クロスフェード] = Exec_BGM_CrossFade;
            m_execTbl[(int)ScenarioFormat.CMD.環境音_音量] = Exec_EnvSound_Volume;
            m_execTbl[(int)ScenarioFormat.CMD.環境音_再生] = Exec_EnvSound_Play;
            m_execTbl[(int)ScenarioFormat.CMD.環境音_停止] = Exec_EnvSound_Stop;
            m_execTbl[(int)ScenarioFormat.CMD.ボイス] = Exec_Voice;
            m_execTbl[(int)ScenarioFormat.CMD.SE_再生] = Exec_SE_Play;
            m_execTbl[(int)ScenarioFormat.CMD.SE_停止] = Exec_SE_Stop;
            m_execTbl[(int)ScenarioFormat.CMD.背景] = Exec_Bg;
            m_execTbl[(int)ScenarioFormat.CMD.キャラ] = Exec_Chara;
            m_execTbl[(int)ScenarioFormat.CMD.プレハブ] = Exec_Prefab;
            m_execTbl[(int)ScenarioFormat.CMD.背景揺れ] = Exec_Swing_Bg;
            m_execTbl[(int)ScenarioFormat.CMD.メッセージ] = Exec_Message;
            m_execTbl[(int)ScenarioFormat.CMD.遷移条件] = Exec_TransCondition;
            m_execTbl[(int)ScenarioFormat.CMD.フェードイン_黒] = Exec_FadeIn_Black;
            m_execTbl[(int)ScenarioFormat.CMD.フェードアウト_黒] = Exec_FadeOut_Black;
            m_execTbl[(int)ScenarioFormat.CMD.フェードイン_白] = Exec_FadeIn_White;
            m_execTbl[(int)ScenarioFormat.CMD.フェードアウト_白] = Exec_FadeOut_White;
            m_execTbl[(int)ScenarioFormat.CMD.エンディング_UI変更] = Exec_Ending_ChangeUI;
            m_execTbl[(int)ScenarioFormat.CMD.エンディング_再生] = Exec_Ending_Play;
            m_execTbl[(int)ScenarioFormat.CMD.動画_UI変更] = Exec_Movie_ChangeUI;
            m_execTbl[(int)ScenarioFormat.CMD.動画_音量] = Exec_Movie_Volume;
            m_execTbl[(int)ScenarioFormat.CMD.動画_再生] = Exec_Movie_Play;
            m_execTbl[(int)ScenarioFormat.CMD.動画_表示終了] = Exec_Movie_DisplayEnd;
            m_execTbl[(int)ScenarioFormat.CMD._3Dカメラ] = Exec_3dCamera;
            m_execTbl[(int)ScenarioFormat.CMD._3Dオブジェクト] = Exec_3dObject;
        }

        // 実行処理の開始
        private void Exec(float delayTime, Timer.OnEndDelegate execFunc) {
            // A positive delay schedules the closure on m_timerMgr. Zero or a negative delay runs
            // it now, inside Update_Exec's loop, before the step ends and the typewriter starts.
            if(delayTime > 0f) {
                m_timerMgr.Add(new Timer(delayTime, execFunc));
            } else {
                execFunc();
            }
        }

        // BGM音量の実行
        private void Exec_BGM_Volume(int start, int end) {
            // Every Exec_ handler has the same shape: locals hold defaults, the loop overwrites
            // them from the pairs between start and end, and a closure applies them now or after
            // the delay.
            float? volume = null;
            float delayTime = 0f;

            // Pairs sit at i and i+1 for i = start, start+2, and so on up to end; a key outside
            // the switch is skipped. For start 1 and end 5 the pairs are (1,2) and (3,4).
            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.BGM_VOLUME_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.BGM_VOLUME_KEY.音量:
                        volume = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_VOLUME_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            // The closure captures the parsed locals, so a delayed command still uses this
            // command's values when the timer fires.
            Timer.OnEndDelegate execFunc = delegate () {
                SetBgmVolume(volume.Value);
            };

            Exec(delayTime, execFunc);
        }

        // BGM再生の実行
        private void Exec_BGM_Play(int start, int end) {
            string id = null;
            float startPos = 0f;
            float? fadeinTime = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.BGM_PLAY_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.BGM_PLAY_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.BGM_PLAY_KEY.開始位置:
                        startPos = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_PLAY_KEY.フェードイン時間:
                        fadeinTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_PLAY_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                // The default is chosen when the command runs: a start position of 0 uses the
                // play-from-top fade-in, and any other start uses the play-from-middle one.
                if (!fadeinTime.HasValue) {
                    fadeinTime = startPos == 0f ? m_bgmPlayTop_FadeInTime : m_bgmPlayMiddle_FadeInTime;
                }
                // The start position is multiplied by 1000 and truncated to long, so 12.5 becomes
                // 12500 and 0.0015 becomes 1.
                GameMgr.GetIns().GetSoundMgrIns().PlayBGM(m_bgmList[id], fadeinTime.Value, (long)(startPos * 1000f));
            };

            Exec(delayTime, execFunc);
        }

        // BGM停止の実行
        private void Exec_BGM_Stop(int start, int end) {
            // The fade-out default is read when the command is parsed, not when a delayed stop
            // runs.
            float fadeoutTime = m_bgmStop_FadeOutTime;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.BGM_STOP_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.BGM_STOP_KEY.フェードアウト時間:
                        fadeoutTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_STOP_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().StopBGM(null, fadeoutTime);
            };

            Exec(delayTime, execFunc);
        }

        // BGMクロスフェードの実行
        private void Exec_BGM_CrossFade(int start, int end) {
            string id = null;
            float startPos = 0f;
            // Both crossfade times default to the common values, and either can be overridden on
            // its own.
            float fadeoutTime = m_bgmCrossFade_FadeOutTime;
            float fadeinTime = m_bgmCrossFade_FadeInTime;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.BGM_CROSSFADE_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.BGM_CROSSFADE_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.BGM_CROSSFADE_KEY.開始位置:
                        startPos = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_CROSSFADE_KEY.フェードアウト時間:
                        fadeoutTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_CROSSFADE_KEY.フェードイン時間:
                        fadeinTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.BGM_CROSSFADE_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().PlayCrossFadeBGM(m_bgmList[id], fadeoutTime, fadeinTime, (long)(startPos * 1000f));
            };

            Exec(delayTime, execFunc);
        }

        // 環境音音量の実行
        private void Exec_EnvSound_Volume(int start, int end) {
            float? volume = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.ENVSOUND_VOLUME_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.ENVSOUND_VOLUME_KEY.音量:
                        volume = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.ENVSOUND_VOLUME_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                SetEnvSoundVolume(volume.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 環境音再生の実行
        private void Exec_EnvSound_Play(int start, int end) {
            // The env sound ID is a parameter key; it is mapped to a file name through
            // m_envSoundList when playback starts.
            string id = null;
            float startPos = 0f;
            float fadeinTime = m_envSoundPlay_FadeInTime;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.ENVSOUND_PLAY_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.ENVSOUND_PLAY_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.ENVSOUND_PLAY_KEY.開始位置:
                        startPos = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.ENVSOUND_PLAY_KEY.フェードイン時間:
                        fadeinTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.ENVSOUND_PLAY_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().PlayEnvSound(m_envSoundList[id], fadeinTime, (long)(startPos * 1000f));
            };

            Exec(delayTime, execFunc);
        }

        // 環境音停止の実行
        private void Exec_EnvSound_Stop(int start, int end) {
            string id = null;
            float fadeoutTime = m_envSoundStop_FadeOutTime;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.ENVSOUND_STOP_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.ENVSOUND_STOP_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.ENVSOUND_STOP_KEY.フェードアウト時間:
                        fadeoutTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.ENVSOUND_STOP_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                // The stop goes through the sound manager's StopSe, using the env sound's file
                // name from m_envSoundList.
                GameMgr.GetIns().GetSoundMgrIns().StopSe(m_envSoundList[id], fadeoutTime);
            };

            Exec(delayTime, execFunc);
        }

        // ボイスの実行
        private void Exec_Voice(int start, int end) {
            string id = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.VOICE_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.VOICE_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.VOICE_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            // Recorded immediately rather than in the delayed closure, so the log-replay button at
            // step end is enabled even if the voice itself is delayed.
            m_nowMsgVoice = id;
            Timer.OnEndDelegate execFunc = delegate () {
                PlayVoice(id);
            };

            Exec(delayTime, execFunc);
        }

        // SE再生の実行
        private void Exec_SE_Play(int start, int end) {
            string id = null;
            float startPos = 0f;
            // Unlike BGM and env sound, SE fade-in has no common default and starts at 0. The ID
            // is a cue name passed straight to PlaySeByStr.
            float fadeinTime = 0f;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.SE_PLAY_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.SE_PLAY_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.SE_PLAY_KEY.開始位置:
                        startPos = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.SE_PLAY_KEY.フェードイン時間:
                        fadeinTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.SE_PLAY_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().PlaySeByStr(id, fadeinTime, (long)(startPos * 1000f));
            };

            Exec(delayTime, execFunc);
        }

        // SE停止の実行
        private void Exec_SE_Stop(int start, int end) {
            string id = null;
            // The stop ID is a cue name used directly, with the common SE fade-out as its default.
            float fadeoutTime = m_seStop_FadeOutTime;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.SE_STOP_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.SE_STOP_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.SE_STOP_KEY.フェードアウト時間:
                        fadeoutTime = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.SE_STOP_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().StopSe(id, fadeoutTime);
            };

            Exec(delayTime, execFunc);
        }

        // 背景の実行
        private void Exec_Bg(int start, int end) {
            string id = null;
            // The channels are nullable so a command can set one without touching the others;
            // isSetColor records that at least one was given.
            float? r = null, g = null, b = null;
            bool isSetColor = false;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.BG_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.BG_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.BG_KEY.R:
                        r = float.Parse(overwrite_val);
                        isSetColor = true;
                        break;
                    case ScenarioFormat.BG_KEY.G:
                        g = float.Parse(overwrite_val);
                        isSetColor = true;
                        break;
                    case ScenarioFormat.BG_KEY.B:
                        b = float.Parse(overwrite_val);
                        isSetColor = true;
                        break;
                    case ScenarioFormat.BG_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                // Without an ID only the color changes. With one, all three sprite layers are
                // replaced, including null for layers defined as "-".
                if(id != null) {
                    var bgData = m_bgList[id];
                    s_scenarioUI.SetBackBgSprite(bgData.m_backSprite);
                    s_scenarioUI.SetFrontBgSprite(bgData.m_frontSprite);
                    s_scenarioUI.SetFilterSprite(bgData.m_filterSprite);
                }
                if (isSetColor) {
                    // Starts from the camera's current background color, so R=0.5 alone sets red
                    // to 0.5 and keeps green and blue.
                    var color = s_scenarioUI.GetCamraBgColor();
                    if(r != null) {
                        color.r = r.Value;
                    }
                    if(g != null) {
                        color.g = g.Value;
                    }
                    if(b != null) {
                        color.b = b.Value;
                    }
                    s_scenarioUI.SetCameraBgColor(color);
                }
            };

            Exec(delayTime, execFunc);
        }

        // キャラの実行
        private void Exec_Chara(int start, int end) {
            string id = null;
            // Every setting is nullable, so a command changes only what it names and leaves the
            // rest of the character as it was.
            ScenarioFormat.SWITCH? sw = null;
            ScenarioFormat.CHARA_VALID_PERIOD? period = null;
            float? time = null;
            float? posX = null, posY = null, posZ = null;
            ScenarioFormat.CHARA_LAYER? layer = null;
            ScenarioFormat.DIR? dir = null;
            float? scale = null;
            string face = null;
            string motion = null;
            string faceOnEndVoice = null;
            string motionOnEndVoice = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.CHARA_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.CHARA_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.CHARA_KEY.スイッチ:
                        sw = (ScenarioFormat.SWITCH)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.有効期間:
                        period = (ScenarioFormat.CHARA_VALID_PERIOD)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.有効期間_時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.位置X:
                        posX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.位置Y:
                        posY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.位置Z:
                        posZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.前後関係:
                        layer = (ScenarioFormat.CHARA_LAYER)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.向き:
                        dir = (ScenarioFormat.DIR)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.スケール:
                        scale = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.CHARA_KEY.表情:
                        face = overwrite_val;
                        break;
                    case ScenarioFormat.CHARA_KEY.動き:
                        motion = overwrite_val;
                        break;
                    case ScenarioFormat.CHARA_KEY.ボイス終了後の表情:
                        faceOnEndVoice = overwrite_val;
                        break;
                    case ScenarioFormat.CHARA_KEY.ボイス終了後の動き:
                        motionOnEndVoice = overwrite_val;
                        break;
                    case ScenarioFormat.CHARA_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                var chara = m_charaList[id];

                if (sw != null) {
                    chara.SetActive(sw == ScenarioFormat.SWITCH.ON);
                }

                // A validity period takes precedence over a time: when both are given, only the
                // period is used. Message end hides the character through m_onEndMessageEvent, the
                // next step through m_onTransNextEvent, and a plain time through a timer.
                if (period != null) {
                    switch (period.Value) {
                        case ScenarioFormat.CHARA_VALID_PERIOD.メッセージが終わるまで:
                            m_onEndMessageEvent += delegate () {
                                InactiveChara(chara);
                            };
                            break;
                        case ScenarioFormat.CHARA_VALID_PERIOD.次に遷移するまで:
                            m_onTransNextEvent += delegate () {
                                InactiveChara(chara);
                            };
                            break;
                    }
                } else if (time != null) {
                    m_timerMgr.Add(new Timer(time.Value, delegate () {
                        InactiveChara(chara);
                    }));
                }

                // All three values are passed so that CharaData can keep the axes that are null.
                if (posX != null || posY != null || posZ != null) {
                    chara.SetPos(posX, posY, posZ);
                }

                if (layer != null) {
                    chara.SetLayer(layer.Value);
                }

                if (dir != null) {
                    chara.SetDir(dir.Value);
                }

                if (scale != null) {
                    chara.SetScale(scale.Value);
                }

                if (motion != null) {
                    chara.SetMotion(motion);
                }

                // Setting the face also decides lip sync: a face containing the speaking keyword
                // makes this character the one CheckVoiceEnd animates.
                if (face != null) {
                    chara.SetFace(face);
                    if (chara.IsSpeakFace()) {
                        m_speakChara = chara;
                    }
                }

                // On-end-voice changes wait in m_onEndVoiceEvent, which is cleared only when a
                // scenario voice stops (or in Dispose). They stay queued across steps until then.
                if (motionOnEndVoice != null) {
                    m_onEndVoiceEvent += delegate () {
                        chara.SetMotion(motionOnEndVoice);
                    };
                }

                if (faceOnEndVoice != null) {
                    m_onEndVoiceEvent += delegate () {
                        chara.SetFace(faceOnEndVoice);
                    };
                }
            };

            Exec(delayTime, execFunc);
        }

        // キャラを非表示にする
        private void InactiveChara(CharaData chara) {
            chara.SetActive(false);
        }

        // プレハブエフェクトの実行
        private void Exec_Prefab(int start, int end) {
            // The type key picks the table: the background-effect type uses m_bgEffectList, and
            // any other value, including no type at all, uses m_charaEffectList.
            ScenarioFormat.PREFAB_TYPE? type = null;
            string id = null;
            ScenarioFormat.SWITCH? sw = null;
            ScenarioFormat.VISIBILITY? visibility = null;
            ScenarioFormat.PREFAB_VALID_PERIOD? period = null;
            float? time = null;
            float? posX = null, posY = null, posZ = null;
            ScenarioFormat.DIR? dir = null;
            float? scale = null;
            string followCharaId = null;
            float? followOffsetPosX = null, followOffsetPosY = null;
            ScenarioFormat.CHARA_LAYER? layer = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.PREFAB_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.PREFAB_KEY.タイプ:
                        type = (ScenarioFormat.PREFAB_TYPE)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.PREFAB_KEY.スイッチ:
                        sw = (ScenarioFormat.SWITCH)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.可視:
                        visibility = (ScenarioFormat.VISIBILITY)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.有効期間:
                        period = (ScenarioFormat.PREFAB_VALID_PERIOD)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.有効期間_時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.位置X:
                        posX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.位置Y:
                        posY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.位置Z:
                        posZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.向き:
                        dir = (ScenarioFormat.DIR)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.スケール:
                        scale = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.キャラ追従:
                        followCharaId = overwrite_val;
                        break;
                    case ScenarioFormat.PREFAB_KEY.キャラ追従位置オフセットX:
                        followOffsetPosX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.キャラ追従位置オフセットY:
                        followOffsetPosY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.前後関係:
                        layer = (ScenarioFormat.CHARA_LAYER)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.PREFAB_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                var prefab = type == ScenarioFormat.PREFAB_TYPE.背景エフェクト ? m_bgEffectList[id] : m_charaEffectList[id];

                if (sw != null) {
                    prefab.SetActive(sw == ScenarioFormat.SWITCH.ON);
                }

                // Visibility changes alpha immediately without deactivating the object. The switch
                // key instead activates the object or fades it out over the prefab's fade-out
                // time.
                if (visibility != null) {
                    prefab.SetVisibility(visibility == ScenarioFormat.VISIBILITY.ON);
                }

                if (period != null) {
                    switch (period.Value) {
                        case ScenarioFormat.PREFAB_VALID_PERIOD.メッセージが終わるまで:
                            m_onEndMessageEvent += delegate () {
                                InactivePrefab(prefab);
                            };
                            break;
                        case ScenarioFormat.PREFAB_VALID_PERIOD.次に遷移するまで:
                            m_onTransNextEvent += delegate () {
                                InactivePrefab(prefab);
                            };
                            break;
                    }
                } else if(time != null) {
                    m_timerMgr.Add(new Timer(time.Value, delegate () {
                        InactivePrefab(prefab);
                    }));
                }

                if (posX != null || posY != null || posZ != null) {
                    prefab.SetPos(posX, posY, posZ);
                }

                if (dir != null) {
                    prefab.SetDir(dir.Value);
                }

                if (scale != null) {
                    prefab.SetScale(scale.Value);
                }

                // "-" clears following for all three aspects. Any other value makes the effect
                // follow that character's position, layer and direction at once.
                if (followCharaId != null) {
                    prefab.SetFollowChara(followCharaId != "-" ? m_charaList[followCharaId] : null);
                }

                // Offsets are stored even when nothing is followed, and they apply once a follow
                // target is set.
                if (followOffsetPosX != null || followOffsetPosY != null) {
                    prefab.SetFollowOffsetPos(followOffsetPosX, followOffsetPosY);
                }

                // Following is applied after position and direction, so a follow key in the same
                // command overrides both. Layer is applied last, so it wins over the followed
                // layer and ends layer following.
                if (layer != null) {
                    prefab.SetLayer(layer.Value);
                }
            };

            Exec(delayTime, execFunc);
        }

        // プレハブを非表示にする
        private void InactivePrefab(PrefabData prefab) {
            prefab.SetActive(false);
        }

        // メッセージの実行
        private void Exec_Message(int start, int end) {
            string id = null;
            string message = null;
            // Speed defaults to the common message speed. The message is shown right away rather
            // than through Exec, and this handler reads no delay.
            int speed = m_msgSpeed;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.MESSAGE_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.MESSAGE_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat.MESSAGE_KEY.内容:
                        message = overwrite_val;
                        break;
                    case ScenarioFormat.MESSAGE_KEY.スピード:
                        speed = int.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            // A message command without content does nothing, even if it has an ID.
            if (message != null) {
                var msgData = m_messageList[id];
                var name = msgData.m_name;
                // Both the name and the content are keys: the definition's name column goes
                // through _nameTextList, and the content goes through _individualTextList.
                name = _nameTextList[name];
                message = _individualTextList[message];
                m_nowMsgVoicePlayBtn = s_scenarioUI.SetMessage(msgData.m_pos, name, message, speed);

                // レイヤー制御
                if (msgData.m_charaId != "-") {
                    // The speaker comes to the front and every other character in the same group
                    // goes to the back; characters in other groups are untouched. A character key
                    // of "-" skips this.
                    string group = m_charaList[msgData.m_charaId].m_group;
                    foreach (var charaId in m_charaList.Keys) {
                        CharaData chara = m_charaList[charaId];
                        if (chara.m_group == group) {
                            chara.SetLayer(charaId == msgData.m_charaId ? ScenarioFormat.CHARA_LAYER.前面 : ScenarioFormat.CHARA_LAYER.背面);
                        }
                    }
                }
            }
        }

        // 遷移条件の実行
        private void Exec_TransCondition(int start, int end) {
            // Runs at once rather than through Exec. The flags it sets are read at the end of the
            // current step.
            ScenarioFormat.TRANS_CONDITION? condition = null;
            float? time = null;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.TRANS_CONDITION_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.TRANS_CONDITION_KEY.条件:
                        condition = (ScenarioFormat.TRANS_CONDITION)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.TRANS_CONDITION_KEY.条件_時間:
                        time = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            if (condition != null) {
                m_isTransCondition_Tap = condition == ScenarioFormat.TRANS_CONDITION.メッセージ終了後にタップされたら;
                m_isTransCondition_EndPlayMovie = condition == ScenarioFormat.TRANS_CONDITION.動画再生が終了したら;
            } else {
                m_isTransCondition_Tap = false;
                m_isTransCondition_EndPlayMovie = false;
                // Without a condition, the time is used. The timer starts now, while the step is
                // still being built. When it fires, it moves to ALL_END if nothing remains, or to
                // EXEC for the next step.
                m_timerMgr.Add(new Timer(time.Value, delegate () {
                    SetState(IsExecutedAllData() ? STATE.ALL_END : STATE.EXEC);
                }));
            }
        }

        // 黒フェードインの実行
        private void Exec_FadeIn_Black(int start, int end) {
            // All four fade commands need the time key; the delay is optional.
            float? time = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.FADEIN_BLACK_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.FADEIN_BLACK_KEY.時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.FADEIN_BLACK_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.FadeIn_Black(time.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 黒フェードアウトの実行
        private void Exec_FadeOut_Black(int start, int end) {
            float? time = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.FADEOUT_BLACK_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.FADEOUT_BLACK_KEY.時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.FADEOUT_BLACK_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.FadeOut_Black(time.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 白フェードインの実行
        private void Exec_FadeIn_White(int start, int end) {
            float? time = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.FADEIN_WHITE_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.FADEIN_WHITE_KEY.時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.FADEIN_WHITE_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.FadeIn_White(time.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 白フェードアウトの実行
        private void Exec_FadeOut_White(int start, int end) {
            float? time = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.FADEOUT_WHITE_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.FADEOUT_WHITE_KEY.時間:
                        time = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.FADEOUT_WHITE_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.FadeOut_White(time.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 背景揺らしの実行
        private void Exec_Swing_Bg(int start, int end) {
            int? times = null;
            float? cycleTime = null;
            float? vectorX = null;
            float? vectorY = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.SWING_BG_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.SWING_BG_KEY.ID:
                        {
                            // The ID loads all four swing values from the swing table at parse
                            // time; a command cannot override them individually.
                            var bgData = m_swingBgDataList[overwrite_val];
                            times = bgData.m_times;
                            cycleTime = bgData.m_cycleTime;
                            vectorX = bgData.m_vectorX;
                            vectorY = bgData.m_vectorY;
                        }
                        break;
                    case ScenarioFormat.SWING_BG_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.StartSwingBg(times.Value, cycleTime.Value, vectorX.Value, vectorY.Value);
            };

            Exec(delayTime, execFunc);
        }

        // エンディング_UI変更の実行
        private void Exec_Ending_ChangeUI(int start, int end) {
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.ENDING_CHANGEUI_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.ENDING_CHANGEUI_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }
            Timer.OnEndDelegate execFunc = delegate () {
                // Switches the UI to the ending layout. The separate ending-play command starts
                // the ending itself.
                s_scenarioUI.ChangeDispUiType(ScenarioUI.DISP_UI_TYPE.ENDING, false);
            };

            Exec(delayTime, execFunc);
        }

        // エンディング_再生の実行
        private void Exec_Ending_Play(int start, int end) {
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.ENDING_PLAY_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.ENDING_PLAY_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }
            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.PlayEnding();
            };

            Exec(delayTime, execFunc);
        }

        // 動画_UI変更の実行
        private void Exec_Movie_ChangeUI(int start, int end) {
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.MOVIE_CHANGEUI_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.MOVIE_CHANGEUI_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }
            Timer.OnEndDelegate execFunc = delegate () {
                s_scenarioUI.ChangeDispUiType(ScenarioUI.DISP_UI_TYPE.PLAY_MOVIE, false);
            };

            Exec(delayTime, execFunc);
        }

        // 動画音量の実行
        private void Exec_Movie_Volume(int start, int end) {
            float? volume = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.MOVIE_VOLUME_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.MOVIE_VOLUME_KEY.音量:
                        volume = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat.MOVIE_VOLUME_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                GameMgr.GetIns().GetSoundMgrIns().SetMovieVolume(volume.Value);
            };

            Exec(delayTime, execFunc);
        }

        // 動画再生の実行
        private void Exec_Movie_Play(int start, int end) {
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.MOVIE_PLAY_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.MOVIE_PLAY_KEY.ID:

                        break;
                    case ScenarioFormat.MOVIE_PLAY_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                var movieFullScreen = Toolbox.MovieTextureManager.fullScreen;
                // The end callback is registered just before Play, so OnEndPlayMovie runs when
                // this playback finishes.
                movieFullScreen.SetCallbackEnd(OnEndPlayMovie);
                movieFullScreen.Play();
            };

            Exec(delayTime, execFunc);
        }
        /// <summary>
        /// Advances to EXEC only if the step is waiting on the movie; in every case the normal UI
        /// is restored.
        /// </summary>
        private void OnEndPlayMovie() {
            if (IsState(STATE.TRANSWAIT_END_PLAYMOVIE)) {
                SetState(STATE.EXEC);
            }
            s_scenarioUI.ChangeDispUiType(ScenarioUI.DISP_UI_TYPE.NORMAL, false);
        }

        // 動画_表示終了の実行
        private void Exec_Movie_DisplayEnd(int start, int end) {
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat.MOVIE_DISPLAYEND_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat.MOVIE_DISPLAYEND_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                // Stops the full-screen player without touching the scenario state.
                Toolbox.MovieTextureManager.fullScreen.Stop();
            };

            Exec(delayTime, execFunc);
        }

        // 3Dカメラの実行
        private void Exec_3dCamera(int start, int end) {
            // All fields are nullable, and the closure changes only the named ones.
            ScenarioFormat.SWITCH? sw = null;
            float? posX = null, posY = null, posZ = null;
            float? rotateX = null, rotateY = null, rotateZ = null;
            float? fieldOfView = null, nearClip = null, farClip = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat._3DCAMERA_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat._3DCAMERA_KEY.スイッチ:
                        sw = (ScenarioFormat.SWITCH)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.位置X:
                        posX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.位置Y:
                        posY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.位置Z:
                        posZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.X軸回転:
                        rotateX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.Y軸回転:
                        rotateY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.Z軸回転:
                        rotateZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.視野:
                        fieldOfView = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.ニアクリップ:
                        nearClip = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.ファークリップ:
                        farClip = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DCAMERA_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                var _3dCamera = s_scenarioUI.Get3dCamera();
                if(sw != null) {
                    var backUiCamera = s_scenarioUI.GetBackUiCamera();
                    var charaCamera = s_scenarioUI.GetCharaCamera();
                    var isActive = sw.Value == ScenarioFormat.SWITCH.ON;
                    // The switch toggles the 3D camera and the character camera together.
                    _3dCamera.gameObject.SetActive(isActive);
                    charaCamera.gameObject.SetActive(isActive);

                    // キャラレイヤー変更
                    int charaLayer = isActive ? charaCamera.gameObject.layer : backUiCamera.gameObject.layer;
                    // When the cameras are on, characters and character effects move to the
                    // character camera object's layer; when off, to the back UI camera object's
                    // layer.
                    s_scenarioUI.SetCharaLayer(charaLayer);
                    s_scenarioUI.SetCharaEffectLayer(charaLayer);
                }

                // Position is rebuilt from its current value so unspecified axes keep their
                // settings. The transform is written only if an axis was given.
                var pos = _3dCamera.transform.localPosition;
                bool isChangedPos = false;
                if (posX != null) {
                    pos.x = posX.Value;
                    isChangedPos = true;
                }
                if (posY != null) {
                    pos.y = posY.Value;
                    isChangedPos = true;
                }
                if (posZ != null) {
                    pos.z = posZ.Value;
                    isChangedPos = true;
                }
                if (isChangedPos) {
                    _3dCamera.transform.localPosition = pos;
                }

                isChangedPos = false;
                // Rotation starts from the current local Euler angles. Only the named axes are
                // replaced before converting back with Quaternion.Euler.
                var rotate = _3dCamera.transform.localRotation.eulerAngles;
                if (rotateX != null) {
                    rotate.x = rotateX.Value;
                    isChangedPos = true;
                }
                if (rotateY != null) {
                    rotate.y = rotateY.Value;
                    isChangedPos = true;
                }
                if (rotateZ != null) {
                    rotate.z = rotateZ.Value;
                    isChangedPos = true;
                }
                if (isChangedPos) {
                    _3dCamera.transform.localRotation = Quaternion.Euler(rotate);
                }

                if (fieldOfView != null) {
                    _3dCamera.fieldOfView = fieldOfView.Value;
                }
                if (nearClip != null) {
                    _3dCamera.nearClipPlane = nearClip.Value;
                }
                if (farClip != null) {
                    _3dCamera.farClipPlane = farClip.Value;
                }
            };

            Exec(delayTime, execFunc);
        }

        // 3Dオブジェクトの実行
        private void Exec_3dObject(int start, int end) {
            string id = null;
            ScenarioFormat.SWITCH? sw = null;
            float? posX = null, posY = null, posZ = null;
            float? rotateX = null, rotateY = null, rotateZ = null;
            float? scale = null;
            float delayTime = 0f;

            for (int i = start; i < end; i += 2) {
                var params_key = (ScenarioFormat._3DOBJECT_KEY)int.Parse(m_dataList[i]);
                var overwrite_val = m_dataList[i + 1];

                switch (params_key) {
                    case ScenarioFormat._3DOBJECT_KEY.ID:
                        id = overwrite_val;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.スイッチ:
                        sw = (ScenarioFormat.SWITCH)int.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置X:
                        posX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置Y:
                        posY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置Z:
                        posZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.X軸回転:
                        rotateX = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.Y軸回転:
                        rotateY = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.Z軸回転:
                        rotateZ = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.スケール:
                        scale = float.Parse(overwrite_val);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.実行遅延時間:
                        delayTime = float.Parse(overwrite_val);
                        break;
                    default:
                        break;
                }
            }

            Timer.OnEndDelegate execFunc = delegate () {
                // The object is looked up when the command runs. Each group of settings is applied
                // only if one of its values was given, and _3dObjectData keeps any missing axes.
                var _3dObj = _3dObjectList[id];

                if (sw != null) {
                    _3dObj.SetActive(sw.Value == ScenarioFormat.SWITCH.ON);
                }
                if (posX != null || posY != null || posZ != null) {
                    _3dObj.SetPos(posX, posY, posZ);
                }
                if (rotateX != null || rotateY != null || rotateZ != null) {
                    _3dObj.SetRotate(rotateX, rotateY, rotateZ);
                }
                if (scale != null) {
                    _3dObj.SetScale(scale.Value);
                }
            };

            Exec(delayTime, execFunc);
        }

        //=========================
        // 更新
        //=========================
        private void InitUpdateTbl() {
            // Every STATE below MAX needs an entry here. States with empty handlers are left only
            // through callbacks: message end, tap, timer or movie end.
            m_updateTbl[(int)STATE.STARTWAIT] = Update_StartWait;
            m_updateTbl[(int)STATE.EXEC] = Update_Exec;
            m_updateTbl[(int)STATE.TRANSWAIT_END_MSG] = Update_TransWaitEndMsg;
            m_updateTbl[(int)STATE.TRANSWAIT_TAP] = Update_TransWaitTap;
            m_updateTbl[(int)STATE.TRANSWAIT_END_TIMER] = Update_TransWaitTimer;
            m_updateTbl[(int)STATE.TRANSWAIT_END_PLAYMOVIE] = Update_TransWaitEndPlayMovie;
            m_updateTbl[(int)STATE.ALL_END] = Update_AllEnd;
            m_updateTbl[(int)STATE.ENDWAIT] = Update_EndWait;
        }
        /// <summary>
        /// Each frame runs timers first, so a timer-driven transition is handled this frame; then
        /// the voice-end and lip-sync check; then the state handler.
        /// </summary>
        public void Update() {
            // タイマーの更新
            m_timerMgr.Update();

            // ボイスが終わったか
            CheckVoiceEnd();

            // 状態別の更新処理
            m_updateTbl[(int)m_state]();
        }

        private void Update_StartWait() {

        }

        private void Update_Exec() {
            // While paused, the state stays EXEC, and the step runs on the first frame after
            // unpausing.
            if (m_isPausing) {
                return;
            }

            // Per-step state is reset before any command is read: tap becomes the default
            // transition, the message box and voice are cleared, background shaking stops, and the
            // speaker and log-voice data are forgotten.
            m_isTransCondition_Tap = true;
            s_scenarioUI.ClearMessage();
            StopVoice();
            s_scenarioUI.StopSwingBg();
            m_nowMsgVoicePlayBtn = null;
            m_nowMsgVoice = null;
            m_speakChara = null;
            // Runs the next-step hides that character and prefab commands queued during the
            // previous step.
            if (m_onTransNextEvent != null) {
                m_onTransNextEvent();
                m_onTransNextEvent = null;
            }

            // Reads one step. For the list [c, k1, v1, null, null] with m_dataIdx at -1: index 0
            // is c; the scan finds null at 3; m_execTbl[c](1, 3) handles the pair at 1 and 2;
            // m_dataIdx becomes 3. The next increment reads index 4, a null, so the step ends
            // there.
            while (true) {
                m_dataIdx++;
                string cmd = m_dataList[m_dataIdx];

                // 終端
                if (cmd == null) {
                    // 終了状態への遷移
                    if (m_isTransCondition_Tap) {           // タップ待ちで実行する
                        // Tap takes precedence over movie end. With neither set, the step waits
                        // for the timer that the transition command started.
                        SetState(STATE.TRANSWAIT_END_MSG);
                    } else if (m_isTransCondition_EndPlayMovie) {   // ムービーの再生が終わったら
                        SetState(STATE.TRANSWAIT_END_PLAYMOVIE);
                    } else {                                // 指定した時間後に実行する
                        SetState(STATE.TRANSWAIT_END_TIMER);
                    }

                    // The typewriter starts after the state change and is told whether this step
                    // waits for a tap.
                    s_scenarioUI.StartTypewriter(m_isTransCondition_Tap);

                    // ログ再生ボタン
                    if (m_nowMsgVoicePlayBtn != null) {
                        // The log button is shown only if a voice command ran in this step.
                        bool isEnablePlayBtn = m_nowMsgVoice != null;
                        m_nowMsgVoicePlayBtn.SetActive(isEnablePlayBtn);
                        if (isEnablePlayBtn) {
                            // The ID is copied because m_nowMsgVoice is cleared at the start of
                            // the next step, while the button can still be clicked later. A click
                            // stops the scenario voice and any log voice before replaying.
                            string tmpNowMsgVoice = m_nowMsgVoice;
                            UIEventListener.Get(m_nowMsgVoicePlayBtn).onClick = delegate (GameObject g) {
                                StopVoice();
                                StopLogVoice();
                                PlayLogVoice(tmpNowMsgVoice);
                            };
                        }
                    }
                    break;
                }

                // 実行間隔の空白まで飛ばす
                int startIdx = m_dataIdx;

                // Scans forward to the null that ends this command. m_dataIdx then points at that
                // null, which the next loop iteration steps past.
                int? space = null;
                for (int i = startIdx; ; i++) {
                    if (m_dataList[i] == null) {
                        space = i;
                        break;
                    }
                }
                // The command cell is parsed, and the handler receives the index range of its
                // key/value pairs, start inclusive and end exclusive.
                m_dataIdx = space.Value;

                // 命令の実行
                m_execTbl[int.Parse(m_dataList[startIdx++])](startIdx, m_dataIdx);
            }
        }

        private void Update_TransWaitEndMsg() {

        }

        private void Update_TransWaitTap() {
            // 自動送りモード
            if (m_isAutoMessageMode && !m_isPlayingVoice && !m_isPausing && m_autoMessageIntervalTimer > 0f) {
                // The countdown runs only with auto mode on, no scenario voice playing, no pause
                // and time left; a voice freezes it without resetting it. With an interval of 2
                // and 0.016 per frame, about 125 frames pass before the scene advances.
                m_autoMessageIntervalTimer -= Time.deltaTime;
                if (m_autoMessageIntervalTimer <= 0f) {
                    // The interval is reloaded before advancing, so each message in auto mode
                    // waits the full interval again.
                    SetAutoMessageIntervalTimer();
                    GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_FEED_TEXT); // 画面遷移のSEを鳴らす
                    SetState(STATE.EXEC);
                }
            }
        }

        private void Update_TransWaitTimer() {

        }

        private void Update_TransWaitEndPlayMovie() {

        }

        private void Update_AllEnd() {

        }

        private void Update_EndWait() {

        }


        // メッセージ終了
        public void OnEndMessage() {
            // After the last step the state goes to ALL_END instead of waiting for a tap.
            if (IsState(STATE.TRANSWAIT_END_MSG)) {
                SetState(IsExecutedAllData() ? STATE.ALL_END : STATE.TRANSWAIT_TAP);
            }
            // メッセージ終了後に非表示
            if(m_onEndMessageEvent != null) {
                // Runs the message-end hides whatever the current state, then empties the queue.
                m_onEndMessageEvent();
                m_onEndMessageEvent = null;
            }
        }

        // クリック
        public void OnClick() {
            // A tap advances only while the scene is waiting for one. During the typewriter it
            // shows the whole text instead, and other states ignore it.
            if (IsState(STATE.TRANSWAIT_TAP)) {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_FEED_TEXT); // 画面遷移のSEを鳴らす
                SetState(STATE.EXEC);
            } else if (IsState(STATE.TRANSWAIT_END_MSG)) {
                s_scenarioUI.ShowMessageToLast();
            }
        }

        // ボイスの終了
        private void OnStopVoice() {
            // Shared by StopVoice and CheckVoiceEnd. It closes the speaker's mouth and runs the
            // queued on-end-voice face and motion changes once.
            m_isPlayingVoice = false;
            if (m_speakChara != null) {
                m_speakChara.ChangeSpeakFace(false);
            }
            if (m_onEndVoiceEvent != null) {
                m_onEndVoiceEvent();
                m_onEndVoiceEvent = null;
            }
        }

        // キャラの移動後
        private void OnChangeCharaPos(CharaData chara) {
            // Each of the three handlers updates only the character effects whose matching follow
            // link is this character; background effects never follow.
            foreach (var key in m_charaEffectList.Keys) {
                PrefabData prefab = m_charaEffectList[key];
                if (prefab.GetFollowChara_Pos() == chara) {
                    prefab.UpdateFollowPos();
                }
            }
        }

        // キャラの前後関係変更後
        private void OnChangeCharaLayer(CharaData chara) {
            foreach (var key in m_charaEffectList.Keys) {
                PrefabData prefab = m_charaEffectList[key];
                if (prefab.GetFollowChara_Layer() == chara) {
                    prefab.UpdateFollowLayer();
                }
            }
        }

        // キャラの向き変更後
        private void OnChangeCharaDir(CharaData chara) {
            foreach (var key in m_charaEffectList.Keys) {
                PrefabData prefab = m_charaEffectList[key];
                if (prefab.GetFollowChara_Dir() == chara) {
                    prefab.UpdateFollowDir();
                }
            }
        }

        //=========================
        // 状態
        //=========================
        private void SetState(STATE state) {
            // A change to the current state is ignored, so nothing re-enters the same state.
            if (IsState(state)) {
                return;
            }
            if (IsState(STATE.ENDWAIT)) { // 一度、終了したらもう遷移しない
                return;
            }
            m_state = state;

            // Entering ALL_END notifies the UI only once, because a repeated ALL_END is ignored
            // above.
            if (IsState(Scenario.STATE.ALL_END)) {
                s_scenarioUI.OnAllEnd();
            }
        }

        private bool IsState(STATE state) {
            return m_state == state;
        }

        public bool IsExecutedAllData() {
            // True when m_dataIdx sits on the last element. After the step ending at index 4 of a
            // five-element list, 4+1 >= 5 holds.
            return (m_dataIdx + 1) >= m_dataList.Count;
        }

        public void SetAutoMessageMode(bool isAuto) {
            // Turning auto mode on restarts the interval. Turning it off leaves the timer value as
            // it is, and repeating the current mode is ignored.
            if (m_isAutoMessageMode == isAuto) {
                return;
            }
            m_isAutoMessageMode = isAuto;
            if (m_isAutoMessageMode) {
                SetAutoMessageIntervalTimer();
            }
        }

        private void SetAutoMessageIntervalTimer() {
            // The interval is fetched from the UI each time, so a change there applies from the
            // next wait.
            m_autoMessageIntervalTimer = s_scenarioUI.GetIntervalOnAutoMessageMode();
        }

        public void SetPause(bool isPause) {
            // Every pause change restarts the interval, so after unpausing a full interval passes
            // before auto-advance.
            m_isPausing = isPause;
            SetAutoMessageIntervalTimer();
        }

        // 動画をスキップする
        public void SkipMovie() {
            // Reuses the end handler, so a skip takes the same state and UI path as a finished
            // movie.
            OnEndPlayMovie();
        }

        private void PlayVoice(string id) {
            // Plays the scenario voice and sets the flag that CheckVoiceEnd watches for lip sync
            // and end-of-voice callbacks.
            GameMgr.GetIns().GetSoundMgrIns().PlayVoiceScenario(id, m_voiceStop_FadeOutTime);
            m_isPlayingVoice = true;
        }

        private void StopVoice() {
            // Stops only if a scenario voice is marked as playing. It calls OnStopVoice directly,
            // so end-of-voice callbacks run now rather than on the next CheckVoiceEnd.
            if (m_isPlayingVoice) {
                GameMgr.GetIns().GetSoundMgrIns().StopVoiceAll(m_voiceStop_FadeOutTime);
                OnStopVoice();
            }
        }

        private void CheckVoiceEnd() {
            if (!m_isPlayingVoice) {
                return;
            }

            // Once the sound manager reports no voice, OnStopVoice runs exactly once, because the
            // flag it clears stops further checks.
            if (!GameMgr.GetIns().GetSoundMgrIns().IsVoicePlaying()) {
                OnStopVoice();
            } else if (m_speakChara != null) {
                // 音声の大きさで口を開けているFaceを制御する
                float PeakOfAmplitudeLevel = CriAtom.GetBusAnalyzerInfo(VOICE_BUS_NO).peakLevels[0];
                var soundMgr = GameMgr.GetIns().GetSoundMgrIns();
                // The effective level is the voice volume, or 0 when the voice is muted or the
                // volume is below the UI's threshold.
                float nowSoundLevel = !soundMgr.IsVoiceMuted() ? soundMgr.GetVoiceVolume() : 0.0f;
                if (nowSoundLevel < s_scenarioUI.m_thresholdVoiceVolOpenMouth) {
                    nowSoundLevel = 0.0f;
                }
                // The mouth opens when peak >= peak threshold * level. With a threshold of 0.1 and
                // a level of 0.8 the peak must reach 0.08; with a level of 0 the right side is 0,
                // so any non-negative peak opens it.
                bool isSpeakFace = PeakOfAmplitudeLevel >= s_scenarioUI.m_thresholdPeakLevelOpenMouth * nowSoundLevel;
                m_speakChara.ChangeSpeakFace(isSpeakFace);
            }
        }

        private void PlayLogVoice(string id) {
            // Log replay uses the same player call but a separate flag, so it neither animates
            // lips nor triggers end-of-voice callbacks.
            GameMgr.GetIns().GetSoundMgrIns().PlayVoiceScenario(id, m_voiceStop_FadeOutTime);
            m_isPlayingVoice_Log = true;
        }

        public void StopLogVoice() {
            if (m_isPlayingVoice_Log) {
                // Public so the UI can cut a log replay short; it stops all voices through the
                // sound manager.
                GameMgr.GetIns().GetSoundMgrIns().StopVoiceAll(m_voiceStop_FadeOutTime);
                m_isPlayingVoice_Log = false;
            }
        }

        private void SetBgmVolume(float vol) {
            // BGM volume, from both the common file and BGM volume commands, is applied to the
            // CriAtom category named here.
            CriAtom.SetCategoryVolume("Sub_bgm", vol);
        }

        private void SetEnvSoundVolume(float vol) {
            // Env sound volume, from both the common file and env sound volume commands, is
            // applied to this CriAtom category.
            CriAtom.SetCategoryVolume("Sub_se", vol);
        }


        //=========================
        // データクラス
        //=========================
        private class BgData {
            /// <summary>
            /// Any layer may be null when its file was written as "-"; the UI setters receive null
            /// as is.
            /// </summary>
            public Sprite m_backSprite { get; private set; }
            public Sprite m_frontSprite { get; private set; }
            public Sprite m_filterSprite { get; private set; }

            public BgData(Sprite backSprite, Sprite frontSprite, Sprite filterSprite) {
                m_backSprite = backSprite;
                m_frontSprite = frontSprite;
                m_filterSprite = filterSprite;
            }
        }
        /// <summary>
        /// Wraps one character instance. Face names use _01 and _02 for a closed and an open mouth.
        /// Position changes are applied one frame late, and position, layer and direction changes
        /// raise events that Scenario uses to keep following effects aligned.
        /// </summary>
        public class CharaData {
            /// <summary>
            /// Lip sync swaps a face string between these two substrings, so f03_01 and f03_02
            /// alternate.
            /// </summary>
            private const string NOT_SPEAK_FACE_KEYWORD = "_01";
            private const string SPEAK_FACE_KEYWORD = "_02";
            private const string SPEAK_BOOL_KEYWORD = "SPEAK";
            private const string NONE_MOTION_NAME = "NONE";
            public string m_face { get; private set; }
            public string m_group { get; private set; }
            private readonly GameObject m_gameObj;
            private float m_posX = 0f;
            private float m_posY = 0f;
            private float _posZ = 0f;
            private ScenarioFormat.CHARA_LAYER m_layer = ScenarioFormat.CHARA_LAYER.中間;
            private float m_scale = 1f;
            private ScenarioFormat.DIR m_dir = ScenarioFormat.DIR.通常;
            private Spine.Unity.SkeletonAnimator m_skeletonAnimator;
            private Animator m_animator;
            private bool m_isSpeakFace;

            public delegate void OnChangePosDelegate(CharaData chara);
            public delegate void OnChangeLayerDelegate(CharaData chara);
            public delegate void OnChangeDirDelegate(CharaData chara);
            public event OnChangePosDelegate m_onChangePosEvent;
            public event OnChangeLayerDelegate m_onChangeLayerEvent;
            public event OnChangeDirDelegate m_onChangeDirEvent;

            public CharaData(string id, GameObject gameObj, string group) {
                m_gameObj = gameObj;
                m_group = group;
                // Both components are searched among the children. The Animator drives motions and
                // the speaking bool, while the SkeletonAnimator holds the skin and the renderer.
                m_skeletonAnimator = m_gameObj.transform.GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
                m_animator = m_gameObj.transform.GetComponentInChildren<Animator>();
                m_animator.SetTrigger(NONE_MOTION_NAME); // モーションがない場合でもBONEのセットアップが行われないので一度呼び出す
                // Forces all three axes to 0, so the first placement happens even though the
                // stored values already equal 0.
                SetPos(0f, 0f, 0f, true);
            }
            public void SetActive(bool active) {
                m_gameObj.SetActive(active);
            }
            public void SetPos(float? x, float? y, float? z, bool isForce = false) {
                bool hasChanged = false;
                // Without force, an axis is written only if it is given and differs from the
                // stored value. With force every axis is written, so force needs non-null values.
                if (isForce || (x != null && (m_posX != x.Value || x == null))) {
                    m_posX = x.Value;
                    hasChanged = true;
                }
                if (isForce || (y != null && (m_posY != y.Value || y == null))) {
                    m_posY = y.Value;
                    hasChanged = true;
                }
                if (isForce || (z != null && (_posZ != z.Value || z == null))) {
                    _posZ = z.Value;
                    hasChanged = true;
                }
                if (hasChanged) {
                    UpdatePos();
                }
            }
            public void UpdatePos() {
                // transformの値が変わるのが描画直前なのでコルーチンで1フレーム待つ
                UIManager.GetInstance().StartCoroutine(DelayUpdatePos());
            }
            IEnumerator DelayUpdatePos() {
                yield return null;
                // The position comes from the UI's conversion of the stored scenario coordinates.
                // The change event fires after the move, so followers read the new position.
                m_gameObj.transform.position = s_scenarioUI.ConvAbsolutePos(m_posX, m_posY, _posZ);
                if (m_onChangePosEvent != null) {
                    m_onChangePosEvent(this);
                }
            }
            public void SetLayer(ScenarioFormat.CHARA_LAYER layer) {
                if (m_layer == layer) {
                    return;
                }
                m_layer = layer;

                // The sorting layer name is set on the skeleton's MeshRenderer, which decides its
                // draw order against other characters and effects.
                m_skeletonAnimator.gameObject.GetComponent<MeshRenderer>().sortingLayerName = ScenarioFormat.GetCharaSortingLayerName(m_layer);

                if (m_onChangeLayerEvent != null) {
                    m_onChangeLayerEvent(this);
                }
            }
            /// <summary>
            /// Any change of direction flips the sign of the X scale, which assumes exactly two
            /// directions: normal to flipped negates it, and flipped back negates it again.
            /// </summary>
            public void SetDir(ScenarioFormat.DIR dir) {
                if (m_dir == dir) {
                    return;
                }
                m_dir = dir;

                var trans = m_gameObj.transform;
                var scale = trans.localScale;
                scale.x *= -1;
                trans.localScale = scale;

                if (m_onChangeDirEvent != null) {
                    m_onChangeDirEvent(this);
                }
            }
            public void SetScale(float scale) {
                if (m_scale == scale) {
                    return;
                }

                var trans = m_gameObj.transform;
                var localScale = trans.localScale;

                // 差分を計算
                float diff = scale / m_scale;

                // Scale is applied as a ratio to the current local scale, keeping the sign that
                // direction set. Going from 1 to 1.5 uses a ratio of 1.5, then going from 1.5 to
                // 0.75 uses 0.5. Z is left unchanged.
                localScale.x *= diff;
                localScale.y *= diff;

                trans.localScale = localScale;

                m_scale = scale;
            }
            public Vector3 GetPos() {
                return m_gameObj.transform.position;
            }
            public ScenarioFormat.CHARA_LAYER GetLayer() {
                return m_layer;
            }
            public bool IsDirNormal() {
                return m_dir == ScenarioFormat.DIR.通常;
            }
            public void SetFace(string face) {
                m_face = face;
                // The speaking state is read from the face name itself, so any face containing _02
                // counts as speaking.
                m_isSpeakFace = face.Contains(SPEAK_FACE_KEYWORD);

                // Spineの表情変更
                m_animator.SetBool(SPEAK_BOOL_KEYWORD, m_isSpeakFace);

                // Animator経由ではなくスキンを直接切り替える場合は以下
                m_skeletonAnimator.skeleton.SetSkin(ConvertSpineFaceKey(m_face));
                // The skin is the first three characters of the face, so f05_02 selects skin f05.
                // A face shorter than three characters makes Substring throw.
                m_skeletonAnimator.skeleton.SetSlotsToSetupPose();
            }
            public bool IsSpeakFace() {
                return m_isSpeakFace;
            }
            public void ChangeSpeakFace(bool isSpeakFace) {
                if (m_isSpeakFace == isSpeakFace) {
                    return;
                }

                // Changes the face only when the mouth state differs, by swapping the suffix:
                // f05_01 becomes f05_02 when the mouth opens.
                SetFace(isSpeakFace ? m_face.Replace(NOT_SPEAK_FACE_KEYWORD, SPEAK_FACE_KEYWORD) : m_face.Replace(SPEAK_FACE_KEYWORD, NOT_SPEAK_FACE_KEYWORD));
            }
            public void SetMotion(string motion) {
                m_animator.SetTrigger(motion);
            }
            /// <summary>
            /// Called from Dispose so the Scenario's handlers do not stay attached.
            /// </summary>
            public void ClearEvent() {
                m_onChangePosEvent = null;
                m_onChangeLayerEvent = null;
                m_onChangeDirEvent = null;
            }
            private string ConvertSpineFaceKey(string face) {
                return face.Substring(0, 3);
            }
        }
        /// <summary>
        /// Wraps one effect instance. Character effects convert positions through the UI and can
        /// follow a character's position, layer and direction separately; background effects use
        /// scaled raw coordinates. Deactivation can fade out, and reactivation undoes the fade.
        /// </summary>
        public class PrefabData {
            private readonly GameObject m_gameObj;
            /// <summary>
            /// MAX is only an initial value; the constructor sets the real type.
            /// </summary>
            private ScenarioFormat.PREFAB_TYPE m_type = ScenarioFormat.PREFAB_TYPE.MAX;
            private float m_fadeoutTime;
            private float m_posX = 0f;
            private float m_posY = 0f;
            private float _posZ = 0f;
            private ScenarioFormat.CHARA_LAYER m_layer = ScenarioFormat.CHARA_LAYER.中間;
            private float m_scale = 1f;
            private ScenarioFormat.DIR m_dir = ScenarioFormat.DIR.通常;

            /// <summary>
            /// Three separate links exist so that an explicit position, layer or direction on the
            /// effect breaks following for that aspect only.
            /// </summary>
            private CharaData m_followChara_Pos;
            private CharaData m_followChara_Layer;
            private CharaData m_followChara_Dir;
            private float m_followOffsetPosX = 0;
            private float m_followOffsetPosY = 0;

            private bool m_isDidFadeout;

            /// <summary>
            /// Filled only for character effects, including inactive children; layer changes
            /// iterate this list.
            /// </summary>
            private readonly ParticleSystemRenderer[] m_rendererList;

            public PrefabData(string id, GameObject gameObj, ScenarioFormat.PREFAB_TYPE type, float fadeoutTime) {
                m_gameObj = gameObj;
                m_type = type;
                m_fadeoutTime = fadeoutTime;
                // Local scale starts at SCALE on every axis and the object starts inactive.
                // SetScale later multiplies X and Y by ratios of the scenario scale.
                m_gameObj.transform.localScale = Vector3.one * SCALE;
				m_gameObj.SetActive(false);
                if (type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト) {
                    m_rendererList = m_gameObj.GetComponentsInChildren<ParticleSystemRenderer>(true);
                }
                SetPos(0f, 0f, 0f, true);
            }
            public void SetActive(bool active) {
                if (active) {
                    m_gameObj.SetActive(true);
                    // After a fade-out the alpha stays at 0, so reactivation restores it to 1
                    // instantly.
                    if (m_isDidFadeout) {
                        iTween.FadeTo(m_gameObj, 1f, 0f);
                        m_isDidFadeout = false;
                    }
                } else {
                    // With a fade-out time, the object fades to alpha 0 and the UI root receives
                    // OnEndFadeoutPrefab with this object; the object stays active here. Without a
                    // fade-out time it is deactivated at once.
                    if (m_fadeoutTime > 0f) {
                        if (m_gameObj.GetComponent<TweenColor>() == null) {
                            m_gameObj.AddComponent<TweenColor>();
                        }
                        iTween.FadeTo(m_gameObj, iTween.Hash("alpha", 0f, "time", m_fadeoutTime, "oncomplete", "OnEndFadeoutPrefab", "oncompleteparams", m_gameObj, "oncompletetarget", s_scenarioUI.GetRootObj()));
                        m_isDidFadeout = true;
                    } else {
                        m_gameObj.SetActive(false);
                    }
                }
            }
            /// <summary>
            /// Sets alpha to 1 or 0 instantly, without changing the active state or the fade-out
            /// flag.
            /// </summary>
            public void SetVisibility(bool isOn) {
                if (m_gameObj.GetComponent<TweenColor>() == null) {
                    m_gameObj.AddComponent<TweenColor>();
                }
                iTween.FadeTo(m_gameObj, isOn ? 1f : 0f, 0f);
            }
            public void SetPos(float? x, float? y, float? z, bool isForce = false) {
                // 独自座標を指定した時点で追従を削除する
                m_followChara_Pos = null;

                bool hasChanged = false;
                // Same rule as CharaData.SetPos: only given, differing axes are written unless
                // force is set. Position following has already been cleared above.
                if (isForce || (x != null && (m_posX != x.Value || x == null))) {
                    m_posX = x.Value;
                    hasChanged = true;
                }
                if (isForce || (y != null && (m_posY != y.Value || y == null))) {
                    m_posY = y.Value;
                    hasChanged = true;
                }
                if (isForce || (z != null && (_posZ != z.Value || z == null))) {
                    _posZ = z.Value;
                    hasChanged = true;
                }
                if (hasChanged) {
                    UpdatePos();
                }
            }
            public void UpdatePos() {
                Vector3 pos = Vector3.zero;
                if (m_type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト) {
                    pos = s_scenarioUI.ConvAbsolutePos(m_posX, m_posY, _posZ);
                } else {
                    // Background effects divide X and Y by SCALE, so (160, -320) becomes (0.5,
                    // -1). Both kinds then have Z divided by SCALE, after the UI conversion in the
                    // case of character effects.
                    pos.x = m_posX / SCALE;
                    pos.y = m_posY / SCALE;
                    pos.z = _posZ;
                }
                pos.z /= SCALE;
                m_gameObj.transform.position = pos;
            }
            public void SetDir(ScenarioFormat.DIR dir) {
                // 独自追従を指定した時点で削除する
                m_followChara_Dir = null;
                SetDirCommon(dir);
            }
            private void SetDirCommon(ScenarioFormat.DIR dir) {
                if (m_dir == dir) {
                    return;
                }
                m_dir = dir;

                // y軸回転に変更
                var rotation = m_gameObj.transform;
                Vector3 vec = Vector3.zero;
                // Unlike CharaData, direction here is absolute: Y rotation is 0 for normal and 180
                // for flipped, so repeated flips cannot drift.
                if (dir == ScenarioFormat.DIR.通常) {
                    vec.y = 0f;
                } else if (dir == ScenarioFormat.DIR.左右反転) {
                    vec.y = 180f;
                }
                rotation.localRotation = Quaternion.Euler(vec);
            }
            /// <summary>
            /// Same ratio rule as CharaData.SetScale, applied to the SCALE-based local scale: going
            /// from 1 to 2 doubles X and Y.
            /// </summary>
            public void SetScale(float scale) {
                if (m_scale == scale) {
                    return;
                }

                var trans = m_gameObj.transform;
                var localScale = trans.localScale;

                // 差分を計算
                float diff = scale / m_scale;

                localScale.x *= diff;
                localScale.y *= diff;

                trans.localScale = localScale;

                m_scale = scale;
            }
            /// <summary>
            /// Links all three aspects to the character, or clears them when given null, and
            /// synchronizes at once when a character is given.
            /// </summary>
            public void SetFollowChara(CharaData chara) {
                m_followChara_Pos = m_followChara_Layer = m_followChara_Dir = chara;

                // エフェクトをキャラと同じ状態にする
                if (chara != null) {
                    UpdateFollowPos();
                    UpdateFollowLayer();
                    UpdateFollowDir();
                }
            }
            /// <summary>
            /// Offsets are stored whether or not the effect follows anything. They are applied
            /// immediately only when position following is active.
            /// </summary>
            public void SetFollowOffsetPos(float? x, float? y) {
                bool isChanged = false;
                if (x != null) {
                    if (m_followOffsetPosX != x.Value || x == null) {
                        m_followOffsetPosX = x.Value;
                        isChanged = true;
                    }
                }
                if (y != null) {
                    if (m_followOffsetPosY != y.Value || y == null) {
                        m_followOffsetPosY = y.Value;
                        isChanged = true;
                    }
                }
                if (isChanged && m_followChara_Pos != null) {
                    UpdateFollowPos();
                }
            }
            public void SetLayer(ScenarioFormat.CHARA_LAYER layer) {
                // 独自追従を指定した時点で削除する
                m_followChara_Layer = null;
                SetLayerCommon(layer);
            }
            private void SetLayerCommon(ScenarioFormat.CHARA_LAYER layer) {
                if (m_layer == layer) {
                    return;
                }
                m_layer = layer;
                string layerName = ScenarioFormat.GetCharaSortingLayerName(m_layer);
                // Writes the sorting layer name to each collected particle renderer.
                for (int i = 0; i < m_rendererList.Length; i++) {
                    m_rendererList[i].sortingLayerName = layerName;
                }
            }
            public CharaData GetFollowChara_Pos() {
                return m_followChara_Pos;
            }
            public CharaData GetFollowChara_Layer() {
                return m_followChara_Layer;
            }
            public CharaData GetFollowChara_Dir() {
                return m_followChara_Dir;
            }
            public void UpdateFollowPos() {
                Vector3 pos = m_followChara_Pos.GetPos();
                Vector2 absSize = s_scenarioUI.GetAbsoluteSize();
                // Offsets are fractions of the UI's absolute size: an offset of 0.1 with a width
                // of 2 places the effect 0.2 to the right of the character's world position.
                pos.x += m_followOffsetPosX * absSize.x;
                pos.y += m_followOffsetPosY * absSize.y;
                m_gameObj.transform.position = pos;
            }
            public void UpdateFollowLayer() {
                SetLayerCommon(m_followChara_Layer.GetLayer());
            }
            /// <summary>
            /// Copies the character's direction, as normal or flipped.
            /// </summary>
            public void UpdateFollowDir() {
                SetDirCommon(m_followChara_Dir.IsDirNormal() ? ScenarioFormat.DIR.通常 : ScenarioFormat.DIR.左右反転);
            }
        }
        /// <summary>
        /// A message definition: where the name is shown, the name text key, and the character key
        /// used for layer control ("-" for none).
        /// </summary>
        private class MessageData {
            public ScenarioFormat.NAME_DISP_POS m_pos { get; private set; }
            public string m_name { get; private set; }
            public string m_charaId { get; private set; }

            public MessageData(ScenarioFormat.NAME_DISP_POS pos, string name, string charaId) {
                m_pos = pos;
                m_name = name;
                m_charaId = charaId;
            }
        }
        /// <summary>
        /// Wraps one 3D object. Positions are divided by SCALE, rotation is stored per axis and set
        /// absolutely, and scale multiplies every axis.
        /// </summary>
        public class _3dObjectData {
            private readonly GameObject _gameObj;
            private float _fadeoutTime;
            private float _posX = 0f;
            private float _posY = 0f;
            private float _posZ = 0f;
            private float _rotateX;
            private float _rotateY;
            private float _rotateZ;
            private float _scale = 1f;

            private bool _isDidFadeout;

            public _3dObjectData(string id, GameObject gameObj, float fadeoutTime) {
                _gameObj = gameObj;
                _fadeoutTime = fadeoutTime;
                // Local scale starts at SCALE. Positions are divided by SCALE, so (320, 0, 640)
                // becomes (1, 0, 2).
                _gameObj.transform.localScale = Vector3.one * SCALE;
                _gameObj.SetActive(false);
                SetPos(0f, 0f, 0f, true);
            }
            public void SetActive(bool active) {
                if (active) {
                    _gameObj.SetActive(true);
                    if (_isDidFadeout) {
                        iTween.FadeTo(_gameObj, 1f, 0f);
                        _isDidFadeout = false;
                    }
                } else {
                    if (_fadeoutTime > 0f) {
                        if (_gameObj.GetComponent<TweenColor>() == null) {
                            _gameObj.AddComponent<TweenColor>();
                        }
                        iTween.FadeTo(_gameObj, iTween.Hash("alpha", 0f, "time", _fadeoutTime, "oncomplete", "OnEndFadeoutPrefab", "oncompleteparams", _gameObj, "oncompletetarget", s_scenarioUI.GetRootObj()));
                        _isDidFadeout = true;
                    } else {
                        _gameObj.SetActive(false);
                    }
                }
            }

            public void SetVisibility(bool isOn) {
                if (_gameObj.GetComponent<TweenColor>() == null) {
                    _gameObj.AddComponent<TweenColor>();
                }
                iTween.FadeTo(_gameObj, isOn ? 1f : 0f, 0f);
            }

            public void SetPos(float? x, float? y, float? z, bool isForce = false) {
                bool hasChanged = false;
                if (isForce || (x != null && (_posX != x.Value || x == null))) {
                    _posX = x.Value;
                    hasChanged = true;
                }
                if (isForce || (y != null && (_posY != y.Value || y == null))) {
                    _posY = y.Value;
                    hasChanged = true;
                }
                if (isForce || (z != null && (_posZ != z.Value || z == null))) {
                    _posZ = z.Value;
                    hasChanged = true;
                }
                if (hasChanged) {
                    _gameObj.transform.position = new Vector3(_posX, _posY, _posZ) / SCALE;
                }
            }

            public void SetRotate(float? x, float? y, float? z, bool isForce = false) {
                bool hasChanged = false;
                if (isForce || (x != null && (_rotateX != x.Value || x == null))) {
                    _rotateX = x.Value;
                    hasChanged = true;
                }
                if (isForce || (y != null && (_rotateY != y.Value || y == null))) {
                    _rotateY = y.Value;
                    hasChanged = true;
                }
                if (isForce || (z != null && (_rotateZ != z.Value || z == null))) {
                    _rotateZ = z.Value;
                    hasChanged = true;
                }
                if (hasChanged) {
                    // Rotation is rebuilt from the three stored angles, so unspecified axes keep
                    // their last value.
                    _gameObj.transform.localRotation = Quaternion.Euler(new Vector3(_rotateX, _rotateY, _rotateZ));
                }
            }

            public void SetScale(float scale) {
                if (_scale == scale) {
                    return;
                }

                var trans = _gameObj.transform;
                // Scales all three axes by the ratio, so going from 1 to 2 doubles the whole local
                // scale, whereas PrefabData leaves Z alone.
                trans.localScale *= scale / _scale;
                _scale = scale;
            }
        }
        /// <summary>
        /// One row of the swing table; a repeat count of int.MaxValue came from "-".
        /// </summary>
        private class SwingBgData {
            public int m_times { get; private set; }
            public float m_cycleTime { get; private set; }
            public float m_vectorX { get; private set; }
            public float m_vectorY { get; private set; }

            public SwingBgData(int times, float cycleTime, float vectorX, float vectorY) {
                m_times = times;
                m_cycleTime = cycleTime;
                m_vectorX = vectorX;
                m_vectorY = vectorY;
            }
        }

        //=========================
        // デリゲート
        //=========================
        private delegate void SetupDelegate(string[] items); // セットアップ用
        /// <summary>
        /// A per-state handler, called once per Update for the current state.
        /// </summary>
        private delegate void UpdateDelegate();
        /// <summary>
        /// Receives the index range of one command's key/value pairs in m_dataList, start inclusive
        /// and end exclusive.
        /// </summary>
        private delegate void ExecDelegate(int start, int end);
        private delegate void OnTransNextDelegate(); // 次に遷移する前にセットされる場合
        private delegate void OnEndMessageDelegate(); // メッセージ終了後にセットされる場合
        private delegate void OnEndVoiceDelegate(); // ボイス終了後にセットされる場合
    }
}
