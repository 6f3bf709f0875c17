/*
 * Drives one computer-controlled side of a card battle. ExecuteEnemyAI starts EnemyAI_Move, which
 * repeats one decision pass at a time: it refreshes estimates, then tries in order an immediate
 * lethal attack, a hand play, a playout step, a turn-start attack, a logic-level attack or
 * evolution, a forced evolution and a turn-end attack, and ends the turn when none applies. Opr
 * methods only enqueue closures on AIOperationQueue, and the loop runs them one at a time once
 * visual effects finish. Scores come from AIParamQuery and AIStyleQuery, bitmask enumeration of
 * attacker and hand subsets, and AIBattleSimulator runs whose shared Cr_ results each run
 * overwrites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Operation;
using Wizard.Battle.Models;
using Wizard.Battle.Models.SkillCondition;
using Wizard.Battle.Infos;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>
    /// Per-game state lives in the fields below. InitOnGame must run before any turn because it
    /// assigns ALLY, OPPONENT, the environment query and the token manager. SetUpBattleState or
    /// LoadBufferedBattleState supplies the deck, style and emote data that the queries score with.
    /// </summary>
    public class EnemyAI : IEnemyAI
    {
        /// <summary>
        /// 評価値の比較精度
        /// </summary>
        public const int VALUE_PRECISION = 1000;

        /// <summary>
        /// バトルプレーンに配置できる上限
        /// </summary>
        public const int INPLAY_CARD_LIMIT = 5;

        /// <summary>
        /// プレイで余裕を削る際に用いる体力ボーダー.
        /// </summary>
        private const int REMAIN_LIFE_BORDER_ON_PLAY = 3;

        /// <summary>
        /// シナジースキルの補正基礎値
        /// </summary>
        private const float SYNCRO_BONUS_RATE = 0.3f;

        /// <summary>
        /// プレイアウト時の評価値
        /// </summary>
        private const float PLAYOUT_VALUE = 9999f;


        /// <summary>
        /// 同期処理用BattleMgr参照
        /// </summary>
        private BattleMgrBase m_BtlMgrIns = null;

        /// <summary>
        /// AIParamQuery参照
        /// </summary>
        private AIParamQuery paramQuery = null;

        /// <summary>
        /// AIStyleQuery参照
        /// </summary>
        private AIStyleQuery styleQuery = null;

        /// <summary>
        /// AIExecuteLineQuery参照
        /// </summary>
        private AIExecuteLineQuery executeLineQuery = null;

        /// <summary>
        /// シミュレータ
        /// </summary>
        private AIBattleSimulator battleSimulator = null;

        /// <summary>
        /// プレイアウトチェッカー
        /// </summary>
        private AIPlayOutChecker playOutChecker = null;

        /// <summary>
        /// スキルターゲット指定リスト
        /// </summary>
        List<AISkillTargetInfo> skillTargetPlot;

        /// <summary>
        /// ハンドカード評価視点での盤人数シミュレートデータ.
        /// </summary>
        private AIHandPlayEstimator[] handPlayEstimationList = null;

        /// <summary>
        /// 進化の評価値をキャッシュする
        /// </summary>
        private List<AIEvolutionEstimator> evolutionEstimationList = null;

        /// <summary>
        /// 感情表現
        /// </summary>
        private AIEmoteMng emoteMng = null;

        /// <summary>
        /// エモートイベントコントローラ
        /// </summary>
        private AIEmoteCtrl emoteCtrl = null;

        /// <summary>
        /// エモートクエリ
        /// </summary>
        private AIEmoteQuery emoteQuery = null;

        /// <summary>
        /// このターンに行ったプレイ数
        /// </summary>
        private int playedCount = 0;

        /// <summary>
        /// このターンに何かの進化をしたか
        /// </summary>
        private bool isUsedEvo = false;

        /// <summary>
        /// プレイスキップフラグ
        /// </summary>
        private bool isLockPlaySkip = false;

        /// <summary>
        /// プレイをスキップしたか.
        /// </summary>
        private bool isPlayedSkip = false;

        /// <summary>
        /// 進化してプレイするためにプレイをスキップしたか.
        /// </summary>
        private bool isPlaySkipWithEvo = false;

        /// <summary>
        /// 進化した後にプレイするためにプレイをスキップしたか.
        /// </summary>
        private bool isBreakBeforePlay = false;

        /// <summary>
        /// このターン中にプレイアウトするかどうか.
        /// </summary>
        private bool isPlayOutAct = false;

        /// <summary>
        /// プレイアウトするプレイ順.
        /// </summary>
        private List<int> playOutPlan = null;

        /// <summary>
        /// プレイアウトで使用する先行進化カード.
        /// </summary>
        private BattleCardBase evoUnitOnPlayOut = null;

        /// <summary>
        /// 残りの場スペース
        /// </summary>
        private int spareSpace = 0;

        /// <summary>
        /// インスタントアタッカー
        /// </summary>
        private BattleCardBase instantAttacker = null;

        /// <summary>
        /// インスタントアタック対象
        /// </summary>
        private BattleCardBase instantAttackTarget = null;

        /// <summary>
        /// インスタントアタックを実行するかどうか
        /// </summary>
        private bool isInstantAttackCarryOut = false;

        /// <summary>
        /// インスタントアタックによって生じるフィールドアドバンテージの変動量
        /// </summary>
        private Dictionary<int, float> instantAttackDiffs = null;

        /// <summary>
        /// プレイ前効果予測
        /// </summary>
        private int engagePreDebuff = 0;

        /// <summary>
        /// プレイ前の予測ダメージ
        /// </summary>
        private int engagePreDamage = 0;

        /// <summary>
        /// プレイアウトのアクションシークエンスを保持する
        /// </summary>
        private List<AIPlayOutAction> cr_playoutActionSequence;
        
        /// <summary>
        /// フィールドアドバンテージ
        /// </summary>
        private float m_fieldAdvantage = 0;

        /// <summary>
        /// 戦闘攻撃を実行しているか.
        /// </summary>
        private bool cr_isOprAtk = false;

        /// <summary>
        /// プレイカード選択
        /// </summary>
        private bool cr_isOprPlay = false;

        /// <summary>
        /// 終了フラグ制御
        /// </summary>
        private bool cr_isTerminate = false;

        /// <summary>
        /// スキルターゲット選択演出がかかっているかどうか
        /// </summary>
        private bool is_onSelectSkillTarget = false;

        /// <summary>
        /// プレイヤトークンコントローラ
        /// </summary>
        public AITokenManager tokenManager;

        /// <summary>
        /// 環境情報
        /// </summary>
        private IAIEnvironmentDataQuery _envQuery = null;

        /// <summary>
        /// プレイヤ
        /// </summary>
        public BattlePlayerBase ALLY = null;

        /// <summary>
        /// 敵
        /// </summary>
        public BattlePlayerBase OPPONENT = null;

        /// <summary>
        /// 優先順位が高いと判断されたプレイ手順
        /// </summary>
        public IList<int> bestPlayPtn;

        /// <summary>
        /// デバッグログ出力フラグ
        /// </summary>
        private bool isDebugLog;

        /// <summary>
        /// AIコルーチン
        /// </summary>
        private IEnumerator aiCoroutine;

        /// <summary>
        /// 行動ループを強制終了するか
        /// </summary>
        private bool isForceBreak;

        /// <summary>
        /// AI操作キュー
        /// </summary>
        private Queue<Action> AIOperationQueue;

        /// <summary>
        /// AI操作処理
        /// </summary>
        private AIOperationProcessor OperationProcessor;

        /// <summary>
        /// シミュレートに依存しない乱数
        /// </summary>
        private System.Random stableRandom;

        /// <summary>
        /// スキルターゲット選択結果
        /// </summary>
        private BattleCardBase _Cr_SkillTarget;

        /// <summary>
        /// プレイ操作の準備ができているか
        /// </summary>
        private bool _isSetCardReady;

        /// <summary>
        /// 事前に決定されたスキルターゲット
        /// </summary>
        private BattleCardBase _preDecidedTarget;

        /// <summary>
        /// シミュレートで進化を許可するか
        /// </summary>
        private bool isEvoPermissionOnSimu = true;

        /// <summary>
        /// ターン開始時アタックの優先度閾値
        /// </summary>
        private float turnStartAttackLimit = 99f;

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public EnemyAI()
        {
            // The battle manager reference is taken once here. Its VfxMgr, TurnCount,
            // StableRandom, IsBattleEnd and OperateMgr are read throughout the turn logic through
            // this field.
            m_BtlMgrIns        = BattleMgrBase.GetIns();
            // Each query receives this instance so it can read ALLY, OPPONENT and the other AI
            // state while it scores cards.
            paramQuery         = new AIParamQuery(this);
            styleQuery         = new AIStyleQuery(this, paramQuery);
            executeLineQuery   = new AIExecuteLineQuery();
            playOutChecker     = new AIPlayOutChecker();
            skillTargetPlot    = new List<AISkillTargetInfo>();
            battleSimulator    = new AIBattleSimulator(this, paramQuery, styleQuery);
            emoteCtrl          = new AIEmoteCtrl(this);
            emoteMng           = new AIEmoteMng(this);
            emoteQuery         = new AIEmoteQuery(this);

            // SetUp comes only after styleQuery and executeLineQuery exist because it receives
            // both. Moving it above their creation would hand it null references.
            paramQuery.SetUp(styleQuery, executeLineQuery);

            // The emote random source is seeded from emoteMng, so emoteMng must be built first.
            // AIStableRandom draws from this generator, which keeps emote randomness apart from
            // the battle manager's StableRandom used for play decisions.
            stableRandom = new System.Random(emoteMng.EmoteRandomSeed);

            // Decisions made by the turn loop are stored here as closures and executed one per
            // loop pass. See EnemyAI_Move for the draining rule.
            AIOperationQueue  = new Queue<Action>();
            // The processor turns queued play and evolve decisions into OperateMgr operations and
            // their VFX for this AI's cards.
            OperationProcessor= new AIOperationProcessor(m_BtlMgrIns.OperateMgr, this);
        }

        /// <summary>
        /// このターン中に感情表現を行ったか.
        /// </summary>
        public bool IsThisTurnEmotePlayed { get ; private set; }

        /// <summary>
        /// インスタントアタックによるフィールド評価の変動量
        /// </summary>
        public Dictionary<int, float> InstantAttackDiffs {
            // Keys are the number of field slots freed by simulated instant attacks. Values are
            // the field-evaluation change at that point. _SimulateInstantAttack rebuilds the
            // dictionary on every loop pass, and CalcMostValuableHandPtn reads it.
            get { return instantAttackDiffs; }
        }
        /// <summary>
        /// 敵が先行か
        /// </summary>
        public bool IsAllyFirst {
            get { return !m_BtlMgrIns.m_FirstFlg; }
        }
        /// <summary>
        /// バトル終了判定
        /// </summary>
        public bool IsBattleEnd {
            get { return m_BtlMgrIns.IsBattleEnd; }
        }
        /// <summary>
        /// 環境情報検索クエリ
        /// </summary>
        public IAIEnvironmentDataQuery EnvironmentQuery {
            get { return this._envQuery; }
        }
        /// <summary>
        /// 行ったプレイ数
        /// </summary>
        public int PlayedCount {
            // Counts plays since the last _InitOnTurnStart. The counter is raised inside the
            // queued play closure, so it changes only once a play has actually executed, not when
            // it is decided.
            get { return playedCount; }
        }
        /// <summary>
        /// フィールドアドバンテージ.
        /// </summary>
        public float FieldAdvantage {
            // Holds the CalcFieldAdvantage result cached on the latest loop pass. It is zero at
            // turn start until the first pass computes it.
            get { return m_fieldAdvantage; }
        }
        /// <summary>
        /// 残りの場スペース.
        /// </summary>
        public int SpareSpace {
            // Free unit slots estimated by _SimulateInstantAttack after its simulated attacks,
            // plus one for each self-destroying attacker it counts.
            get { return spareSpace; }
        }
        /// <summary>
        /// ハンドカード評価視点での盤人数シミュレートデータ.
        /// </summary>
        public AIHandPlayEstimator[] HandPlayEstimationList {
            // Rebuilt on every loop pass by HandPlayEstimationCoroutine. Each entry corresponds to
            // a hand slot of ALLY.HandCardList at the time of the build.
            get { return handPlayEstimationList; }
        }
        /// <summary>
        /// 進化シミュレートデータ.
        /// </summary>
        public List<AIEvolutionEstimator> EvolutionEstimationList {
            get { return evolutionEstimationList; }
        }

        /// <summary>
        /// エモートコントローラを返す.
        /// </summary>
        public IAIEmoteCtrl EmoteCtrl() {
            return emoteCtrl;
        }

        /// <summary>
        /// エモートマネージャ.
        /// </summary>
        public AIEmoteMng EmoteMng {
            get { return emoteMng; }
        }

        /// <summary>
        /// エモートクエリ.
        /// </summary>
        public AIEmoteQuery EmoteQuery {
            get { return emoteQuery; }
        }
        /// <summary>
        /// パラメータクエリ.
        /// </summary>
        public AIParamQuery ParamQuery {
            get { return paramQuery; }
        }
        /// <summary>
        /// ストロング戦略クエリ.
        /// </summary>
        public AIStyleQuery StyleQuery {
            get { return styleQuery; }
        }

        /// <summary>
        /// 敵AI動作.
        /// </summary>
        public void ExecuteEnemyAI(bool useWait) {
            // The enumerator is kept so StopEnemyAI can stop this same coroutine. Each call
            // replaces the reference, so only the latest run can be stopped through it.
            aiCoroutine = EnemyAI_Move(useWait);
            BattleCoroutine.GetInstance().StartCoroutine(aiCoroutine);
        }

        /// <summary>
        /// AIコルーチンを停止させる
        /// </summary>
        public void StopEnemyAI()
        {
            // Does nothing when ExecuteEnemyAI has never been called, because the reference is
            // still null.
            if (aiCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(aiCoroutine);
            }
        }

        /// <summary>
        /// ai log
        /// </summary>
        public void AILog(string category, string log, DebugManager.LOG_LEVEL level = DebugManager.LOG_LEVEL.NORMAL)
        {
            if (isDebugLog == false)
            {
                return;
            }
        }

        /// <summary>
        /// クラスIDと使用ロジックの設定
        /// </summary>
        public bool SetUpBattleState(int classID, AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName)
        {
            // Deck, style and emote data all come from the shared AI data library owned by the
            // data manager.
            var dataMgr = GameMgr.GetIns().GetDataMgrIns();
            var aiLibrary = dataMgr.m_AIDataLibrary;

            var aiDeckData = aiLibrary.SearchDeckData(deckName);
            // A missing deck is the only failure. The method returns false before touching any
            // query, so setup from an earlier call stays in place.
            if (aiDeckData == null)
            {
                return false;
            }

            // The deck and the common dictionary go into paramQuery first. The style and emote
            // steps that follow do not affect the return value.
            paramQuery.SetDeck(classID, logicLv, aiDeckData, aiLibrary.GetCommonDic());

            var styleData = aiLibrary.SearchDeckStyle(styleName);
            // The style lookup result is passed on without a null check, so SetDeckStyle decides
            // what an unknown style name means.
            styleQuery.SetDeckStyle(styleData);

            // エモートセット
            if (emoteName != string.Empty)
            {
                // An empty emote name or an unknown set leaves the emote query as it was.
                var emoteSet = aiLibrary.SearchEmoteSet(emoteName);
                if (emoteSet != null)
                {
                    this.emoteQuery.SetEmoteSet(emoteSet);
                }
            }

            return true;
        }

        /// <summary>
        /// ゲーム中のデータをすべて初期化
        /// </summary>
        public void InitOnGame(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer) {
            // ALLY is the side this AI controls and OPPONENT the other. Every evaluation in this
            // class reads these two references.
            this.ALLY       = selfBattlePlayer;
            this.OPPONENT   = opponentBattlePlayer;
            // The environment query is rebuilt for each game and then refreshed on every loop pass
            // through UpdateEnvironment.
            this._envQuery= new AIEnvironmentDataQuery(selfBattlePlayer, opponentBattlePlayer, this);

            // isUsedEvo is cleared here and in no other method, so once any queued evolution has
            // run, GetEvoPenalty sees it as true for the rest of the game.
            isUsedEvo = false;
            playedCount = 0;
            evoUnitOnPlayOut = null;
            isEvoPermissionOnSimu = true;
            isPlayedSkip = false;
            isPlaySkipWithEvo = false;
            isBreakBeforePlay = false;
            isPlayOutAct = false;
            turnStartAttackLimit = 99f;
            this.bestPlayPtn   = new List<int>();
            m_fieldAdvantage   = 0f;
            is_onSelectSkillTarget = false;
            this.styleQuery.UpdateStyle();
            this.executeLineQuery.UpdateExecuteLine();

            this.IsThisTurnEmotePlayed = false;
            // A new token manager is bound to the two players. CalcMostValuableHandPtn draws
            // virtual token cards from it by card ID.
            tokenManager = new AITokenManager(selfBattlePlayer, opponentBattlePlayer);
        }

        /// <summary>
        /// ゲーム開始時にバッファしてあったデータをロードする
        /// </summary>
        public void LoadBufferedBattleState() {
            // Replays the setup stored in the library's SetupInfoBuf. With no buffer, nothing
            // changes.
            var aiLibrary = GameMgr.GetIns().GetDataMgrIns().m_AIDataLibrary;

            var setupInfoBuffer = aiLibrary.SetupInfoBuf;
            if (setupInfoBuffer != null) {
                // The success result is not checked, so the emote on/off setting is applied even
                // when the deck lookup failed.
                SetUpBattleState(
                    setupInfoBuffer.classID,
                    setupInfoBuffer.logicLv,
                    setupInfoBuffer.deckName,
                    setupInfoBuffer.styleName,
                    setupInfoBuffer.emoteName);

                emoteQuery.SetOnOffEmote(setupInfoBuffer.doesUseEmote);
            }
        }


        /// <summary>
        /// 行動回数の初期化.
        /// </summary>
        private void _InitOnTurnStart() {
            // プレイしたカードの枚数
            this.playedCount = 0;
            // プレイスキップフラグ
            this.isPlayedSkip = false;
            // スキップ進化プレイ
            this.isPlaySkipWithEvo = false;
            // 進化コンボのためプレイを中断して進化
            this.isBreakBeforePlay = false;
            // ターンスタートアタック制限
            this.turnStartAttackLimit = 99;
            // プレイアウトフラグをOFFにしておく
            this.isPlayOutAct = false;
            // プレイアウト先行進化ユニットをnullに
            this.evoUnitOnPlayOut = null;
            // 最優プレイパターンのクリア
            this.bestPlayPtn = new List<int>();
            // プレイスキップロック
            this.isLockPlaySkip = false;

            // フィールドアドバンテージ.
            this.m_fieldAdvantage = 0f;

            // Sized to the hand at turn start. HandPlayEstimationCoroutine replaces it with a
            // filled array on every loop pass.
            this.handPlayEstimationList = new AIHandPlayEstimator[this.ALLY.HandCardList.Count];
            this.evolutionEstimationList = new List<AIEvolutionEstimator>();

            // シミュレートにおける進化演算たち
            if (paramQuery.GetLogicLv() == AI_LOGIC_LV.MIDDLE) {
                // MIDDLE logic lets the simulations consider evolution only on some turns, and
                // more readily when the AI is behind on the field.
                float fieldAdvLevel = CalcFieldAdvantage();
                // A field advantage of -8 or less raises the threshold from 30 to 100. For
                // example, an advantage of -10 gives 100 and an advantage of -3 gives 30.
                int decisionRandValue = fieldAdvLevel <= (-8) ? 100 : 30;
                int tempRand = m_BtlMgrIns.StableRandom(100);
                // Permission holds when the roll is at or below the threshold. The result stays
                // fixed for the whole turn, because only this method and InitOnGame set it.
                this.isEvoPermissionOnSimu = tempRand <= decisionRandValue;
            }
            else {
                // Every other logic level allows evolution in simulation on every turn.
                this.isEvoPermissionOnSimu = true;
            }
        }

        /// <summary>
        /// マリガン
        /// </summary>
        public void Mulligan(IList<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
        {
            // Resets all game state through InitOnGame before looking at the opening hand.
            InitOnGame(selfBattlePlayer, opponentBattlePlayer);

            // Each hand slot gets a flag: 0 undecided, 1 keep, 2 change. Cards left at 0 or 2 are
            // added to dstList at the end; only flag 1 keeps a card out of it.
            int CARD_NUM = ALLY.HandCardList.Count;
            int allyKeepCount = 0;
            int[] allyMullFlag = new int[ALLY.HandCardList.Count];
            for (int i = 0; i < CARD_NUM; i++) {
                allyMullFlag[i] = 0;
            }

            // 1, 2, 3コストのユニット枚数の内訳
            // (要素数=最大コスト数)
            int[] unitCountPerCosts = new int[4];
            // maxCost is 4, the array length. Units costing more than that are left out of the
            // tally.
            int maxCost = unitCountPerCosts.GetLength(0);

            // 理想的なコスト内訳のマリガン
            int[,] ideaTenTwentyThirtyMulligan = new int[,]
            {
                { 1, 1, 1, 0 }, 
                { 0, 1, 1, 1 },
            };

            // 手札を見てコスト内訳をカウント
            foreach(var card in ALLY.HandCardList) {
                // Non-units and units above cost 4 are not counted. A unit of cost c lands in slot
                // c-1, so a 3-cost unit raises the third entry.
                if (!card.IsUnit || card.Cost > maxCost) {
                    continue;
                }

                unitCountPerCosts[card.Cost-1]++;
            }
            // If the tally equals one of the ideal rows exactly, the method returns with dstList
            // untouched and the whole hand is kept. For example, one unit each at cost 1, 2 and 3
            // and none at cost 4 matches the first row.
            for (int i=0; i<ideaTenTwentyThirtyMulligan.GetLength(0); i++) {
                int costIndex = 0;
                for (; costIndex < maxCost; costIndex++) {
                    // Any mismatching cost stops the row early, so costIndex reaches maxCost only
                    // on a full match.
                    if (ideaTenTwentyThirtyMulligan[i, costIndex] != unitCountPerCosts[costIndex]) {
                        break;
                    }
                }
                if (costIndex == maxCost) {
                    AILog("MULLIGAN", "Match", DebugManager.LOG_LEVEL.NORMAL);
                    return;
                }
            }

            // Every card that has a later copy with the same base card ID is marked for change.
            // With three copies, the first two are marked and the last one can still be kept by
            // the rules below.
            for (int i = 0; i < CARD_NUM - 1; i++) {
                BattleCardBase cardTemp1 = ALLY.HandCardList.ElementAt(i);

                for (int j = i + 1; j < CARD_NUM; j++) {
                    BattleCardBase cardTemp2 = ALLY.HandCardList.ElementAt(j);

                    if (cardTemp2.BaseParameter.BaseCardId == cardTemp1.BaseParameter.BaseCardId) {
                        allyMullFlag[i] = 2;
                        break;
                    }
                }
            }

            // Deck tags are checked only on undecided cards. The change tag is checked after the
            // keep tag and wins, although allyKeepCount was already raised for that card.
            for (int i = 0; i < CARD_NUM; i++) {
                if (allyMullFlag[i] != 0) continue;

                BattleCardBase cardTemp = ALLY.HandCardList.ElementAt(i);
                if (paramQuery.Tag_MulliganKeep(cardTemp))
                {
                    allyMullFlag[i] = 1;
                    allyKeepCount++;
                    AILog("MULLIGAN", "ingKeep:" + i, DebugManager.LOG_LEVEL.NORMAL);
                }
                if (paramQuery.Tag_MulliganChange(cardTemp))
                {
                    allyMullFlag[i] = 2;
                }
            }

            // At most one 2-cost card is kept. Scanning left to right, it is the first undecided
            // field card when IsCreric is true, or else the first undecided unit; the scan stops
            // at the first keep.
            for (int i = 0; i < CARD_NUM; i++)
            {

                BattleCardBase cardTemp = ALLY.HandCardList[i];

                if (allyMullFlag[i] != 0) continue;
                if (cardTemp.Cost != 2) continue;

                if (IsCreric() && cardTemp.IsField)
                {
                    allyMullFlag[i] = 1;
                    allyKeepCount++;
                    AILog("MULLIGAN", "SettingKeep:" + i, DebugManager.LOG_LEVEL.NORMAL);
                    break;
                }
                if (cardTemp.IsUnit)
                {
                    allyMullFlag[i] = 1;
                    allyKeepCount++;
                    AILog("MULLIGAN", "UnitKeep:" + i, DebugManager.LOG_LEVEL.NORMAL);
                    break;
                }
            }
            // Only when something was already kept does one more 1-cost or 3-cost card get kept,
            // chosen by the same field-card and unit rule and again stopping at the first match.
            if (allyKeepCount > 0)
            {
                AILog("MULLIGAN", "2Keep:" + allyKeepCount, DebugManager.LOG_LEVEL.NORMAL);
                for (int i = 0; i < CARD_NUM; i++)
                {

                    BattleCardBase cardTemp = ALLY.HandCardList[i];

                    if (cardTemp.Cost == 1 || cardTemp.Cost == 3)
                    {
                        if (allyMullFlag[i] != 0) continue;

                        if (IsCreric() && cardTemp.IsField)
                        {
                            allyMullFlag[i] = 1;
                            allyKeepCount++;
                            break;
                        }
                        if (cardTemp.IsUnit)
                        {
                            allyMullFlag[i] = 1;
                            allyKeepCount++;
                            break;
                        }
                    }
                }
            }
            AILog("MULLIGAN", "HandNum:" + CARD_NUM, DebugManager.LOG_LEVEL.NORMAL);
            // Undecided and change-flagged cards go to dstList in hand order.
            for (int i = 0; i < CARD_NUM; i++)
            {
                if (allyMullFlag[i] == 2 || allyMullFlag[i] == 0)
                {
                    dstList.Add(ALLY.HandCardList[i]);
                    BattleCardBase cardTemp1 = ALLY.HandCardList[i];
                    AILog("MULLIGAN", "CardID:" + cardTemp1.BaseParameter.BaseCardId + " cost:" + cardTemp1.BaseParameter.Cost + " true", DebugManager.LOG_LEVEL.NORMAL);
                }
                else
                {
                    BattleCardBase cardTemp2 = ALLY.HandCardList[i];
                    AILog("MULLIGAN", "CardID:" + cardTemp2.BaseParameter.BaseCardId + " cost:" + cardTemp2.BaseParameter.Cost + " false", DebugManager.LOG_LEVEL.NORMAL);
                }
            }
        }

        /// <summary>
        /// 敵AIの1ターン分の行動
        /// </summary>
        private IEnumerator EnemyAI_Move(bool useWait) {
            // Turn-level counters and flags are reset once per call. The per-pass flags are reset
            // again at the top of every loop pass.
            _InitOnTurnStart();
            // These waits are used only when useWait is true. Otherwise each pass yields a single
            // frame.
            var shortWait = new WaitForSeconds(0.2f);
            var longWait = new WaitForSeconds(0.5f);

            isForceBreak = false;
            // Each pass ends after at most one decision, which an Opr method places on the queue.
            // That decision runs on a later pass, and the whole evaluation is then repeated on the
            // changed board.
            while (true) {
                yield return useWait ? shortWait : null;

                // Pending operations are drained first, one per pass and only while the VFX
                // manager reports it has finished. The loop makes no new decision while an earlier
                // operation is still waiting.
                if (AIOperationQueue.Count > 0) {
                    if (m_BtlMgrIns.VfxMgr.IsEnd) {
                        AIOperationQueue.Dequeue().Call();
                    }
                    continue;
                }

                // isForceBreak is raised by a queued attack that found its attack no longer
                // allowed. The check comes after the queue drain, so any operations still queued
                // run before the turn ends.
                if (isForceBreak) {
                    break;
                }

                // ゲーム終了時は行動させない
                if (m_BtlMgrIns.IsBattleEnd) continue;

                // While a skill-target selection coroutine is active, the loop makes no decisions.
                // The queue above still drains, and that is how the queued target selection clears
                // this flag.
                if (is_onSelectSkillTarget) continue;

                // BattleAI_HandPlay rebuilds bestPlayPtn on this pass. Clearing it first keeps the
                // earlier steps of this pass from using the previous pass's play order.
                bestPlayPtn.Clear();

                this._envQuery.UpdateEnvironment(this.ALLY, this.OPPONENT);

                // プレイスキップフラグ
                isPlayedSkip = false;
                // スキップ進化プレイ
                isPlaySkipWithEvo = false;
                // 進化コンボのためプレイを中断して進化
                isBreakBeforePlay = false;
                // プレイアウトフラグをOFFにしておく
                isPlayOutAct = false;
                // The playout plan and the playout evolve unit are set again by
                // CalcMostValuableHandPtn on this pass when a playout qualifies.
                playOutPlan = null;
                evoUnitOnPlayOut = null;
                // ターンスタートアタック制限
                turnStartAttackLimit = 99;

                // インスタントアタックのキャッシュ
                instantAttacker = null;
                instantAttackTarget = null;
                isInstantAttackCarryOut = false;
                instantAttackDiffs = new Dictionary<int, float>();
                // A provisional value. _SimulateInstantAttack below overwrites it.
                spareSpace = 5;

                // 時間分割
                yield return BattleCoroutine.GetInstance().StartCoroutine(HandPlayEstimationCoroutine());

                // 時間分割
                yield return BattleCoroutine.GetInstance().StartCoroutine(EvolutionEstimationCoroutine());

                // 時間分割
                yield return BattleCoroutine.GetInstance().StartCoroutine(_SimulateInstantAttack());

                // プレイ前効果予測
                engagePreDamage = paramQuery.Tag_EngagePreDamage();
                // The three estimation coroutines above have already finished, because each one
                // was yielded. Pre-engage damage and debuff are read once here and reused by the
                // playout checks in CalcMostValuableHandPtn and BattleAI_OnPlayOutAct.
                engagePreDebuff = paramQuery.Tag_EngagePreDebuff();

                // フィールドアドバンテージ
                m_fieldAdvantage = CalcFieldAdvantage();

                // 感情表現を行う...
                AIEmoteCmd thinkingEmote = emoteCtrl.OnThinking();
                // The thinking emote is skipped when the previous pass ended in an immediate
                // attack, because cr_isTerminate is still set from that pass at this point.
                if (thinkingEmote != null && !cr_isTerminate) {
                    // 熟考表現
                    VfxBase longThinkingEmoteVfx = this.ALLY.Emotion.PlayEmotion(thinkingEmote.emoteType, 1.5f);
                    // 感情表現が終了するまでのdelay.
                    VfxBase thinkingWaitingVfx = WaitVfx.Create(5.0f);
                    // Both are registered as sequential VFX, so the queue drain waits for the
                    // emote and the five-second delay before it runs further operations.
                    m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(longThinkingEmoteVfx);
                    m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(thinkingWaitingVfx);
                    emoteMng.OnThinkingEmote();
                }

                // ターン開始時の感情表現...
                AIEmoteCmd emote = emoteCtrl.OnIterationStart();
                if (emote != null) {
                    VfxBase emotionVfx = AIPlayEmotion(emote);
                    ImmediateVfxMgr.GetInstance().Register(emotionVfx);
                }

                // Reset after the thinking-emote check that reads it and before the immediate
                // attack that sets it.
                cr_isTerminate = false;
                
                // 即時攻撃...
                yield return BattleCoroutine.GetInstance().StartCoroutine(Cr_BattleAI_ImmediateAttack());
                // A lethal line was found and its first attack is queued. The pass ends, and the
                // rest of the line is simulated again on the next pass from the new board.
                if (cr_isTerminate) continue;

                // プレイカードを選択するなら終了
                cr_isOprPlay = false;

                // プレイカード...
                yield return BattleCoroutine.GetInstance().StartCoroutine(BattleAI_HandPlay());
                if(cr_isOprPlay) continue;

                // プレイアウト行動...
                if(BattleAI_OnPlayOutAct()) continue;

                // ターンスタートアタック...
                if (BattleAI_TurnStartAttack()) continue;

                // 戦闘...
                if (paramQuery.GetLogicLv() == AI_LOGIC_LV.STRONG || paramQuery.GetLogicLv() == AI_LOGIC_LV.MIDDLE) {
                    // STRONG and MIDDLE use the full simulator. WEAK uses one-on-one trades and
                    // other levels use the subset search in BattleAI_AttackRe; both are followed
                    // by an optional pre-attack evolution.
                    cr_isOprAtk = false;
                    yield return BattleCoroutine.GetInstance().StartCoroutine(BattleAI_UseHighSimu());
                    if (cr_isOprAtk) continue;
                }
                else if (paramQuery.GetLogicLv() == AI_LOGIC_LV.WEAK) {
                    if (BattleAI_AttackWeak()) continue;
                    if (BattleAI_PreAttackEvo()) continue;
                }
                else {
                    if (BattleAI_AttackRe()) continue;
                    if (BattleAI_PreAttackEvo()) continue;
                }

                //進化
                if (BattleAI_PostForceEvo()) continue;

                //プレイスキップ時の処理
                if (isPlayedSkip || isBreakBeforePlay)
                {
                    // A play was held back so that attacks or an evolution could come first, but
                    // nothing acted on this pass. The skip is locked and the pass restarts, so the
                    // next hand-play evaluation cannot skip again. OprPlay lifts the lock when a
                    // play runs.
                    if (bestPlayPtn != null && bestPlayPtn.Count() > 0)
                    {
                        isLockPlaySkip = true;
                        continue;
                    }
                }

                //ターン終了時アタック
                if (BattleAI_TurnEndAttack()) continue;

                // The turn does not end while an operation is still waiting in the queue.
                if (AIOperationQueue.Count > 0) continue;

                // No step applied, so the turn ends.
                break;
            }

            yield return useWait ? longWait : null;

            // Turn end is registered only after all VFX started during this turn have finished.
            while (!m_BtlMgrIns.VfxMgr.IsEnd) { yield return null; }

            // ターン開始エモートのクールタイム減少
            this.emoteQuery.OnOperation();

            // ターン終了時の感情表現...
            AIEmoteCmd cmd = emoteCtrl.OnAllyTurnEnd();
            if (cmd != null) {
                VfxBase emotionVfx = AIPlayEmotion(cmd);
                ImmediateVfxMgr.GetInstance().Register(emotionVfx);
            }

            // 最初のターンのみ
            if (this.TurnCount == 1) {
                // 威嚇表現
                VfxBase provocationVfx = this.ALLY.Emotion.PlayEmotion(ClassCharaPrm.EmotionType.PROVOCATION, 1.5f);
                // On battle turn 1, a provocation emote is queued before the turn-end operation.
                m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(provocationVfx);
            }

            // Cleared before the turn is handed over, so the next turn starts without an emote
            // recorded.
            IsThisTurnEmotePlayed = false;

            // ターンエンドを呼ぶ
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(m_BtlMgrIns.OperateMgr.TurnEndOperation(ALLY.IsPlayer));
        }

        /// <summary>
        /// AIのプレイ前進化.
        /// </summary>
        private bool BattleAI_PreAttackEvo() {
            // 進化条件チェック
            if (IsAbleEvo() == false) {
                AILog("PreAtkEvo", "@@Cannot Evo!", DebugManager.LOG_LEVEL.NORMAL);
                return false;
            }
            // 進化.
            if (paramQuery.GetLogicLv() == AI_LOGIC_LV.WEAK) {
                // WEAK logic evolves here only when clearly behind. An advantage at or below -8
                // sets the threshold to 100, otherwise it is 0, and any roll at or above the
                // threshold ends the method.
                float fieldAdvLevel = CalcFieldAdvantage();
                int decisionRandValue = fieldAdvLevel <= (-8) ? 100 : 0;
                int tempRand = m_BtlMgrIns.StableRandom(100);
                if (tempRand >= decisionRandValue) {
                    // ここで終わり
                    return false;
                }
            }

            // Scores each ally unit played this turn that can still evolve by the best enemy it
            // could destroy with its evolved attack, and queues evolution of the top scorer if
            // that score is at least 0. fieldAdvBase decides whether the evolution penalty
            // applies.
            float fieldAdvBase = CalcFieldAdvantage();

            int oppoentInplayCount = OPPONENT.InPlayCards.Count();
            float[] oppoentInplayValues = new float[oppoentInplayCount];
            bool bEnemyGuard = false;
            int mostValuableEnemyIndex = 0;
            // Enemy values include the simulated advantage of each enemy's own attacks. Non-units,
            // sneak units and untargetable units come back as -1 and are skipped below.
            _EvaluateEnemyFieldUnits(ref oppoentInplayValues, ref bEnemyGuard, ref mostValuableEnemyIndex, true, true);

            BattleCardBase maxEvoCard = null;
            float maxValue = 0;
            foreach (BattleCardBase card in this.ALLY.InPlayCards) {
                // 進化可否チェック
                if (!card.SelfBattlePlayer.CanEvolution(card, false)) continue;

                // Only unevolved units that entered the field this turn are candidates, and a
                // quick unit must also still be able to attack.
                if (!card.IsUnit || card.IsEvolution) {
                    AILog("PreAtkEvo", "not Normal", DebugManager.LOG_LEVEL.NORMAL);
                    continue;
                }
                if (!card.IsFirstTurn) {
                    AILog("PreAtkEvo", "not Drunkness", DebugManager.LOG_LEVEL.NORMAL);
                    continue;
                }
                if (card.IsQuick && !card.Attackable) continue;

                // 除外チェック
                if (paramQuery.Tag_BanNormalEvo(card)) continue;

                // evoValue estimates what the evolved card is worth: evolved attack plus evolved
                // life plus the normal battle bonus, multiplied by the bonus rate. For example,
                // 4/4 evolved stats, bonus 1 and rate 1.5 give 13.5.
                float evoValue = (card.BaseParameter.EvoAtk + card.BaseParameter.EvoLife) + paramQuery.CalcNormalBattleBonus(card, bestPlayPtn);
                evoValue *= paramQuery.GetBattleBonusRate(card, bestPlayPtn);

                // Starts at -1, so a card that can destroy nothing scores -1 and is never chosen,
                // because maxValue starts at 0.
                float tempAdv = -1f;
                for (int oppoentIndex = 0; oppoentIndex < oppoentInplayCount; oppoentIndex++) {
                    BattleCardBase oppoentCard = OPPONENT.InPlayCards.ElementAt(oppoentIndex);

                    float tempEnemyAdv = -1f;
                    float oppoentValue = oppoentInplayValues[oppoentIndex];
                    AILog("PreAtkEvo", "id:" + oppoentCard.BaseParameter.BaseCardId + " val:" + oppoentValue, DebugManager.LOG_LEVEL.NORMAL);
                    if (oppoentValue <= 0) continue;

                    // A kill needs evolved attack at least equal to the enemy's current life. The
                    // gain is the enemy's value, reduced by evoValue when the enemy's attack would
                    // also destroy the evolved card. For example, enemy value 6, life 3 and attack
                    // 5 against an evolved 4/4 with evoValue 8 gives -2.
                    if (card.BaseParameter.EvoAtk >= oppoentCard.Life) {
                        tempEnemyAdv = oppoentValue;
                        if (card.BaseParameter.EvoLife <= oppoentCard.Atk && evoValue > 0) {
                            tempEnemyAdv -= evoValue;
                        }
                    }

                    if (tempEnemyAdv > tempAdv) {
                        tempAdv = tempEnemyAdv;
                    }
                }

                // 優勢時は進化ペナルティを引く
                if(fieldAdvBase >= 0) {
                    // When even or ahead, the gain must cover the penalty, which is 4, or 2 from
                    // turn 6 while no evolution has been used. For example, a gain of 6 minus 4
                    // leaves 2, which still qualifies.
                    tempAdv -= GetEvoPenalty();
                }

                AILog("PreAtkEvo", "allyAdv:" + tempAdv + " id:" + card.BaseParameter.BaseCardId, DebugManager.LOG_LEVEL.NORMAL);
                // Uses >=, so a later card with an equal score replaces an earlier one, and a
                // score of exactly 0 still qualifies.
                if (tempAdv >= maxValue) {
                    maxEvoCard = card;
                    maxValue = tempAdv;
                }
            }

            if (maxEvoCard != null) {
                OprEvolution(maxEvoCard);
                return true;
            }

            return false;
        }


        /// <summary>
        /// ハンドカード評価視点での盤人数シミュレート.
        /// </summary>
        private IEnumerator HandPlayEstimationCoroutine() {
            // Builds one AIHandPlayEstimator per hand slot against the live board, yielding a
            // frame after each card to spread the work over frames.
            int handCardCount = this.ALLY.HandCardList.Count;
            this.handPlayEstimationList = new AIHandPlayEstimator[handCardCount];
            var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);
            int handCardIndex = 0;
            while (handCardIndex < handCardCount) {
                BattleCardBase card = this.ALLY.HandCardList[handCardIndex];
                var estimator = new AIHandPlayEstimator(paramQuery, handCardIndex, card, sourcePair);
                // Stored at the same index as the hand slot. GetHandPlayEstimator matches on
                // HandIndex rather than on array position.
                this.handPlayEstimationList[handCardIndex] = estimator;
                yield return null;

                handCardIndex++;
            }
        }

        /// <summary>
        /// 進化評価の初期化.
        /// </summary>
        private IEnumerator EvolutionEstimationCoroutine() {
            this.evolutionEstimationList.Clear();
            this.evolutionEstimationList = new List<AIEvolutionEstimator>();

            // Estimators for cards already on the field use the real player pair.
            var realPair = new BattlePlayerPair(this.ALLY, this.OPPONENT);

            // フィールド上に存在するカード
            int inplayCount = this.ALLY.ClassAndInPlayCardList.Count;
            // Starts at 1 because slot 0 of ClassAndInPlayCardList holds the class card.
            int inplayIndex = 1;
            while (inplayIndex < inplayCount) {
                BattleCardBase inplayTemp = this.ALLY.ClassAndInPlayCardList[inplayIndex];
                // Only cards accepted by IsAbleEvoCard get an estimator, and a frame is yielded
                // only after one is built.
                if (paramQuery.IsAbleEvoCard(inplayTemp)) {
                    var estimator = new AIEvolutionEstimator(inplayTemp, realPair, paramQuery);
                    this.evolutionEstimationList.Add(estimator);
                    yield return null;
                }

                inplayIndex++;
            }

            // プレイアウトで先行プレイする可能性があるカード
            int handCount = this.ALLY.HandCardList.Count;
            int handIndex = 0;
            while (handIndex < handCount) {
                // For each hand card, the field cards that its play estimator predicts get their
                // own estimators, bound to the virtual player pair of those cards. This lets
                // evolution right after a planned play be scored as well.
                AIHandPlayEstimator handEstimator = this.GetHandPlayEstimator(handIndex);
                if (handEstimator != null && handEstimator.InplayEstimations != null) {
                    if (handEstimator.InplayEstimations.Count > 0) {
                        int inplayEstimationIndex = 0;
                        while (inplayEstimationIndex < handEstimator.InplayEstimations.Count) {
                            BattleCardBase baseCard = handEstimator.InplayEstimations[inplayEstimationIndex];
                            var virtualPair = new BattlePlayerPair(
                                baseCard.SelfBattlePlayer,
                                baseCard.OpponentBattlePlayer);
                            var estimator = new AIEvolutionEstimator(baseCard, virtualPair, paramQuery);
                            this.evolutionEstimationList.Add(estimator);
                            yield return null;
                            inplayEstimationIndex++;
                        }
                    }
                }

                handIndex++;
            }
        }

        /// <summary>
        /// ハンドカード評価視点での盤人数シミュレート.
        /// handIndex は手札内のハンドカードが持つハンド index　
        /// </summary>
        public AIHandPlayEstimator GetHandPlayEstimator(int handIndex) {
            // Returns null when no estimation has been built yet or no estimator has the requested
            // hand index, so callers must handle null.
            if (this.handPlayEstimationList == null || this.handPlayEstimationList.Length <= 0) {
                return null;
            }

            for (int estimatorIndex = 0; estimatorIndex < this.handPlayEstimationList.Length; estimatorIndex++) {
                AIHandPlayEstimator estimator = this.handPlayEstimationList[estimatorIndex];
                if (estimator.HandIndex == handIndex) {
                    return estimator;
                }
            }

            return null;
        }

        /// <summary>
        /// 進化理想度算出結果を返す.
        /// </summary>
        public AIEvolutionEstimator GetEvolutionEstimator(BattleCardBase card) {
            // Returns the first estimator whose BaseCard equals card, or null when the list is
            // empty or has no match.
            if (this.evolutionEstimationList == null || this.evolutionEstimationList.Count <= 0) {
                return null;
            }

            for (int estimatorIndex = 0; estimatorIndex < this.evolutionEstimationList.Count; estimatorIndex++) {
                AIEvolutionEstimator estimator = this.evolutionEstimationList[estimatorIndex];
                if (estimator.BaseCard == card) {
                    return estimator;
                }
            }

            return null;
        }

        /// <summary>
        /// 強制進化の実行.
        /// </summary>
        private bool BattleAI_PostForceEvo() {
            if (this.IsAbleEvo() == false) {
                return false;
            }

            // 現在誰に進化をさせられているか.
            foreach (BattleCardBase card in this.ALLY.InPlayCards) {
                // バインドされ先のターゲットのIDを受け取る.
                int targetID = 0;

                // Tag_ForceTargetEvo writes into targetID the base card ID that this card wants
                // evolved. Cards without the tag are skipped.
                if (!paramQuery.Tag_ForceTargetEvo(card, ref targetID)) {
                    continue;
                }

                // Evolves the first field card with that base ID that can evolve. If none
                // qualifies, the outer scan goes on to the next tagged card.
                foreach (BattleCardBase forceEvolutionCard in this.ALLY.InPlayCards) {
                    if (forceEvolutionCard.BaseParameter.BaseCardId == targetID && paramQuery.IsAbleEvoCard(forceEvolutionCard)) {
                        this.OprEvolution(forceEvolutionCard);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// シミュレートに依存しない、単純な演算による乱数.
        /// </summary>
        public int AIStableRandom() {
            // Next() returns a non-negative int from the emote-seeded generator. Drawing here does
            // not advance the battle manager's StableRandom, so emote choices do not shift the
            // random draws used for play decisions.
            return stableRandom.Next();
        }

        #region プレイ関連アクション

        /// <summary>
        /// 進化操作
        /// </summary>
        private void OprEvolution(BattleCardBase card)
        {
            // Nothing happens at call time. The closure runs on a later loop pass once VFX have
            // finished, so the card state is read when the evolution actually executes.
            AIOperationQueue.Enqueue(()=>{
                // isUsedEvo is set only when an evolution executes. InitOnGame is the only place
                // that clears it.
                this.isUsedEvo = true;

                // 使用時感情表現クールタイム操作
                emoteQuery.OnOperation();

                var seqVfx = SequentialVfxPlayer.Create();
                var playVfx = OperationProcessor.AIEvolutionCard(card);
                seqVfx.Register(playVfx);
                m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(seqVfx);

                // AI操作イベント…操作を行った
                this.emoteMng.OnOperationRequest();
            });
        }

        /// <summary>
        /// プレイ操作
        /// </summary>
        private void OprPlay(BattleCardBase card, IList<int> playPtn)
        {
            // Queued like every Opr method. When the closure runs, it lifts the play-skip lock,
            // reports the play to the emote manager, updates emote cooldowns and counts the play.
            AIOperationQueue.Enqueue(() => {
                // プレイスキップロック解除
                this.isLockPlaySkip = false;

                // AIのプレイイベントを評価
                this.emoteMng.EvalAllyOnCardPlay(card, playPtn);

                // 使用時感情表現クールタイム操作
                this.emoteQuery.OnOperation();

                // _isSetCardReady is false while the play is being registered and true afterwards.
                // A target-selection coroutine waiting for this card checks it before queuing its
                // choice.
                this._isSetCardReady = false;

                // プレイ
                var seqVfx = SequentialVfxPlayer.Create();
                seqVfx.Register(OperationProcessor.AIPlayCard(card));
                m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(seqVfx);

                this._isSetCardReady = true;
                this.playedCount++;

                // AI操作イベント…操作を行った
                this.emoteMng.OnOperationRequest();
            });
        }

        /// <summary>
        /// 攻撃操作
        /// </summary>
        private void OprAttack(BattleCardBase attacker, BattleCardBase target) {
            // The emote is registered ahead of the attack in the same sequential player, so it
            // plays before the attack.
            AIOperationQueue.Enqueue(() => {
                var seqVfx = SequentialVfxPlayer.Create();

                // 攻撃したときの感情表現...
                AIEmoteCmd cmd = emoteCtrl.OnAllyAttack(attacker, target);
                if (cmd != null) {
                    VfxBase emotionVfx = AIPlayEmotion(cmd);
                    seqVfx.Register(emotionVfx);
                }

                // 攻撃実行
                if (AttackSelectControl.CanCardAttackTarget(attacker, target, target.SelfBattlePlayer)) {
                    // The legality check above runs when the closure executes, so a target that
                    // was lost after the decision is caught here.
                    VfxBase attackVfx = m_BtlMgrIns.OperateMgr.Attack(attacker, target, ALLY.IsPlayer);
                    seqVfx.Register(attackVfx);
                    m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(seqVfx);
                }
                else {
                    string attackerName = target != null ? attacker.BaseParameter.CardName : "null";
                    string targetName = target != null ? target.BaseParameter.CardName : "null";
                    // When the attack is no longer possible, isForceBreak makes the turn loop exit
                    // once the queue is empty, ending the turn instead of deciding again.
                    isForceBreak = true;
                }

                // AI操作イベント…操作を行った
                this.emoteMng.OnOperationRequest();
            });
        }

        /// <summary>
        /// 選択操作
        /// </summary>
        private void OprTargetSelect(BattleCardBase actCard, BattleCardBase target, bool IsBanishSkill, bool isEvolving) {
            // Runs the chosen target through an evolve-with-target or a play-with-target
            // operation, depending on isEvolving.
            AIOperationQueue.Enqueue(() => {
                VfxBase playVfx = null;

                if (isEvolving) {
                    playVfx = OperationProcessor.AIEvolutionCardWithTargetSelect(actCard, new List<BattleCardBase>() { target });
                }
                else {
                    playVfx = OperationProcessor.AIPlayCardWithTargetSelect(actCard, new List<BattleCardBase>() { target });
                }

                // Clearing the flag when the queued selection runs is what lets the turn loop
                // resume making decisions.
                this.is_onSelectSkillTarget = false;

                m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(playVfx);

                // AI操作イベント…操作を行った
                this.emoteMng.OnOperationRequest();
            });
        }

        /// <summary>
        /// プレイアウトアクションの実行.
        /// </summary>
        private bool OprPlayOutAction(AIPlayOutAction action) {
            // Maps one simulated playout action back to live cards through their Index values and
            // queues it. Returns false when a card cannot be found or the action is no longer
            // possible.
            int cardIndex = action.UseCardIndex;
            int targetIndex = action.TargetCardIndex;
            var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);

            switch (action.Command) {
                case PlayOutCommand.ATTACK:
                    // Attack targets are looked up on the opponent side, in the hand first and
                    // then on the field.
                    BattleCardBase atkTarget = this.FindCardFromCardIndex(sourcePair, targetIndex, false);
                    if (atkTarget == null) {
                        return false;
                    }

                    BattleCardBase atkActor = null;
                    // A negative attacker index means any ally: the first field card, skipping the
                    // class slot, that can attack the target is used.
                    if (cardIndex < 0) {
                        // クラス以外から指定
                        for (int classOrInplayCardIndex = 1; classOrInplayCardIndex < this.ALLY.ClassAndInPlayCardList.Count; classOrInplayCardIndex++) {
                            BattleCardBase classOrInplayTemp = this.ALLY.ClassAndInPlayCardList[classOrInplayCardIndex];
                            if (this.paramQuery.IsAttackPossible(classOrInplayTemp, atkTarget, OPPONENT)) {
                                OprAttack(classOrInplayTemp, atkTarget);
                                return true;
                            }
                        }
                        return false;
                    }
                    else {
                        // 指定カード
                        atkActor = this.FindCardFromCardIndex(this.ALLY.ClassAndInPlayCardList, cardIndex);
                        if (atkActor != null && this.paramQuery.IsAttackPossible(atkActor, atkTarget, OPPONENT)) {
                            OprAttack(atkActor, atkTarget);
                            return true;
                        }
                        return false;
                    }
                case PlayOutCommand.EVOLVE:
                    BattleCardBase evoActor = this.FindCardFromCardIndex(this.ALLY.ClassAndInPlayCardList, cardIndex);
                    BattleCardBase evoSkillTarget = this.FindCardFromCardIndex(sourcePair, targetIndex, action.IsTargetAlly);
                    if (evoActor != null && paramQuery.IsAbleEvoCard(evoActor)) {
                        if (evoSkillTarget != null) {
                            // The target is stored for _Cr_SelectSkillTarget, which uses it when
                            // the skill later asks for a target and the card is among the
                            // selectable ones.
                            _preDecidedTarget = evoSkillTarget;
                        }
                        this.OprEvolution(evoActor);
                        return true;
                    }
                    return false;
                case PlayOutCommand.PLAY:
                    BattleCardBase playCard = this.FindCardFromCardIndex(this.ALLY.HandCardList, cardIndex);
                    BattleCardBase playSkillTarget = this.FindCardFromCardIndex(sourcePair, targetIndex, action.IsTargetAlly);
                    if (playCard != null && playCard.Movable(true)) {
                        if (playSkillTarget != null) {
                            _preDecidedTarget = playSkillTarget;
                        }
                        // The whole playout plan is passed as the play pattern, which the queued
                        // play hands to emote evaluation.
                        this.OprPlay(playCard, playOutPlan);
                        return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 攻撃対象カードを取得する.
        /// </summary>
        private BattleCardBase FindCardFromCardIndex(BattlePlayerPair pair, int index, bool isAlly) {
            // isAlly picks the pair's Self or Opponent side. The hand is searched before the
            // field, and the first card whose Index matches is returned, or null.
            if (isAlly) {
                if (pair.Self.HandCardList.Any(card => card.Index == index)) {
                    return pair.Self.HandCardList.First(card => card.Index == index);
                }
                else if (pair.Self.ClassAndInPlayCardList.Any(card => card.Index == index)) {
                    return pair.Self.ClassAndInPlayCardList.First(card => card.Index == index);
                }
            }
            else {
                if (pair.Opponent.HandCardList.Any(card => card.Index == index)) {
                    return pair.Opponent.HandCardList.First(card => card.Index == index);
                }
                else if (pair.Opponent.ClassAndInPlayCardList.Any(card => card.Index == index)) {
                    return pair.Opponent.ClassAndInPlayCardList.First(card => card.Index == index);
                }
            }
            return null;
        }

        /// <summary>
        /// 攻撃対象カードを取得する.
        /// </summary>
        private BattleCardBase FindCardFromCardIndex(List<BattleCardBase> cardList, int index) {
            // Returns the first card in the list whose Index matches, or null. This overload is
            // used for hand lists as well as field lists.
            if (cardList.Any(card => card.Index == index)) {
                return cardList.First(card => card.Index == index);
            }

            return null;
        }
        #endregion

        #region ユーティリティー

        /// <summary>
        /// 評価値が同値かどうか
        /// </summary>
        private static bool IsSameValue(float value1, float value2) {
            // Scales both values by 1000 and truncates toward zero before comparing. For example,
            // 1.2341 and 1.2349 both give 1234 and count as equal, while 1.2349 and 1.2351 give
            // 1234 and 1235 and do not.
            return (int)(value1 * VALUE_PRECISION) == (int)(value2 * VALUE_PRECISION);
        }

        /// <summary>
        /// 表現を行い、クールタイムを減少させる
        /// @return 感情表現のVfx
        /// </summary>
        public VfxBase AIPlayEmotion(AIEmoteCmd command, bool isForcePlay=false) {
            // isForcePlay skips the cooldown check, the early-turn block, the opponent-turn
            // notification and the interval setting.
            if (!isForcePlay) {
                // クールタイムであれば何もしない
                if (emoteQuery.GetCategoryInterval(command.CategoryKey) > 0) {
                    // A category still on cooldown yields NullVfx, so callers can register the
                    // result without checking it.
                    return NullVfx.GetInstance();
                }

                // ターン経過が少ないなら何もしない
                if (AIEmoteUtility.IsSystemEmoteKey(command.CategoryKey) && m_BtlMgrIns.TurnCount < 4) {
                    // System emotes are suppressed before battle turn 4.
                    return NullVfx.GetInstance();
                }

                // 相手ターンにエモートが行われた
                if(ALLY.IsSelfTurn == false) {
                    emoteMng.OnOpponentTurnEmote();
                }

                // インターバルを設定する．
                if (AIEmoteUtility.IsSystemEmoteKey(command.CategoryKey)) {
                    // Next() is non-negative, so the modulo gives 0 or 1 and the interval is 1 or
                    // 2.
                    emoteQuery.SetInterval(command.CategoryKey, (AIStableRandom() % 2) + 1);	// 1-2TURN おき
                }
            }

            // Set whenever an emote is produced, including forced ones.
            IsThisTurnEmotePlayed = true;
            return ALLY.Emotion.PlayEmotion((ClassCharaPrm.MotionType)command.motionID, (ClassCharaPrm.FaceType)command.faceID, command.voiceID, command.textID);
        }

        // BattleManagerからの依存度を下げる
        public bool IsCreric() { return paramQuery.GetClassID() == 7; }
        public bool IsNecromancer() { return paramQuery.GetClassID() == 5; }
        public bool IsRoyal() { return paramQuery.GetClassID() == 2; }

        // 進化可能かどうかを判定する．
        public bool IsAbleEvo() {
            // Evolution needs a wait counter of zero or less and the player's NowTurnEvol flag.
            return ALLY.EvolveWaitTurnCount <= 0 && ALLY.NowTurnEvol;
        }

        #endregion

        #region Asinchronous Methods...
        public int TurnCount {
            get { return m_BtlMgrIns.TurnCount; }
        }

        // アリーカードか
        public bool IsAllyCard(BattleCardBase card) {
            // Sides are compared through IsPlayer, so a card belongs to this AI when its flag
            // matches ALLY's.
            return this.ALLY.IsPlayer == card.IsPlayer;
        }
        public bool IsOpponentCard(BattleCardBase card) {
            return this.ALLY.IsPlayer != card.IsPlayer;
        }


        /// <summary>
        /// 最強ロジック
        /// </summary>
        private IEnumerator BattleAI_UseHighSimu() {
            // The field is copied into a list first, so positions stay fixed across the yields
            // below.
            List<BattleCardBase> allyInplayCards = ALLY.InPlayCards.ToList();
            int allyNum = ALLY.InPlayCards.Count();
            int enemyNum = OPPONENT.InPlayCards.Count();
            float[] allyValues = new float[allyNum];
            float[] enemyValues = new float[enemyNum];
            bool bGuard = false;

            _EvaluateAllyFieldUnits(ref allyValues, true);

            int mostValuableEnemyIndex = 0;
            _EvaluateEnemyFieldUnits(ref enemyValues, ref bGuard, ref mostValuableEnemyIndex, true);

            // Evolution in simulation needs this turn's permission. It is refused after a play
            // skip that was not made for evolution, and while play is paused to break a card
            // first. For example, isPlayedSkip true with isPlaySkipWithEvo false gives false.
            bool isEvol = isEvoPermissionOnSimu && !((isPlayedSkip && !isPlaySkipWithEvo) || isBreakBeforePlay);

            // 先行進化ユニットを攻撃する盤面の最高点を計算する
            float fastEvoMaxValue = float.MinValue;
            // fastEvoMaxValue starts at float.MinValue, so any simulated result beats it.
            AIVirtualCard fastEvoFirstAttacker = null;
            // Every field card tagged for immediate evolution is first evolved in simulation, once
            // per selectable target or once without one. The best field value and the matching
            // virtual attacker are kept.
            if (isEvol) {
                var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);
                // 敵フィールドの状態を考慮しない場でシミュレートを行うことで,先行進化を優先する行動を作る.
                UseEvoPenaltyType useEvoPenaltyType = UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD;
                bool simuNextPlay = false;
                int allyCardIndex = 0;

                while (allyCardIndex < allyNum) {
                    float dummySpareValue = 0;
                    BattleCardBase card = allyInplayCards[allyCardIndex];
                    if (paramQuery.Tag_ImmediateEvo(card, ref dummySpareValue)) {
                        if (paramQuery.IsAbleEvoCard(card)) {
                            // 対象を選択する場合は対象選択を介してValueを求める
                            List<BattleCardBase> selectableCards = paramQuery.GetEvoSelectCandidates(card, sourcePair);
                            if (selectableCards != null) {
                                // 対象を選択する場合は対象選択を介してValueを求める
                                int cardIndex = 0;
                                while (cardIndex < selectableCards.Count()) {
                                    BattleCardBase targetCard = selectableCards[cardIndex];
                                    yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTarget(sourcePair, card, targetCard, useEvoPenaltyType, isEvol, simuNextPlay));
                                    // Cr_MaxFieldValue and allyFollowerSequence are overwritten by
                                    // every simulation, so they are read right after each run.
                                    if (battleSimulator.Cr_MaxFieldValue > fastEvoMaxValue) {
                                        fastEvoMaxValue = battleSimulator.Cr_MaxFieldValue;
                                        // The virtual attacker is found by Index in the simulated
                                        // sequence. It is null when the card is not in that
                                        // sequence.
                                        fastEvoFirstAttacker = this.battleSimulator.allyFollowerSequence.Find(c => c.originCard.Index == card.Index);
                                    }
                                    cardIndex++;
                                }
                            } else {
                                // 対象選択が必要ないスキルの進化
                                yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTarget(sourcePair, card, null, useEvoPenaltyType, isEvol, simuNextPlay));
                                if (battleSimulator.Cr_MaxFieldValue > fastEvoMaxValue) {
                                    fastEvoMaxValue = battleSimulator.Cr_MaxFieldValue;
                                    fastEvoFirstAttacker = this.battleSimulator.allyFollowerSequence.Find(c => c.originCard.Index == card.Index);
                                }
                            }
                            // 仮想カードの参照元を実カードに差し替える
                            if (fastEvoFirstAttacker != null && fastEvoFirstAttacker.originCard.Index == card.Index) {
                                // originCard is pointed back at the live card, so a queued
                                // evolution or attack acts on the real field card.
                                fastEvoFirstAttacker.originCard = card;
                            }
                        }
                    }

                    allyCardIndex++;
                }
            }

            // The normal simulation then runs on a new clone of the live board, with evolution
            // allowed as computed above.
            battleSimulator.CloneGameField();
            yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulate(isEvol, useEvoPenaltyType: UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD));

            // プレイスキップでのプレイプランを崩す場合は評価値がアドバンテージを取る盤面が出来なければやめる
            if (isBreakBeforePlay && battleSimulator.Cr_MaxField != null) {
                // When play was paused to break a card first, an action is taken only if the best
                // simulated field records that the card was destroyed. Otherwise nothing is queued
                // and the loop moves on to the next step.
                if (battleSimulator.Cr_MaxField.isBreakBeforePlayKilled == false) {
                    cr_isOprAtk = false;
                    yield break;
                }
            }

            // 先行進化による評価値かどうか?
            AIVirtualCard firstAttacker = battleSimulator.Cr_MaxFieldValue > fastEvoMaxValue ? battleSimulator.Cr_FirstAttacker : fastEvoFirstAttacker;

            // The normal plan wins only when it is strictly better; on a tie, the
            // immediate-evolution attacker is used. With no attacker from either source, nothing
            // is queued.
            if (firstAttacker == null) {
                cr_isOprAtk = false;
                yield break;
            }

            // An attacker flagged to evolve is only evolved now. Its attack is chosen again on a
            // later pass.
            if (firstAttacker.isUseEvo) {
                this.OprEvolution(firstAttacker.originCard);
                cr_isOprAtk = true;
                yield break;
            }

            if (firstAttacker.attackTarget != null) {
                this.OprAttack(firstAttacker.originCard, firstAttacker.attackTarget);
                cr_isOprAtk = true;
                yield break;
            }

            cr_isOprAtk = false;
        }


        /// <summary>
        /// 弱層ロジックの攻撃
        /// </summary>
        private bool BattleAI_AttackWeak() {
            // WEAK logic picks the best one-on-one trade. If no trade is at least even, it
            // sometimes attacks the top enemy unit anyway.
            int ALLY_NUM = ALLY.InPlayCards.Count();
            int OPPONENT_NUM = OPPONENT.InPlayCards.Count();
            float[] allyValues = new float[ALLY_NUM];
            float[] enemyValues = new float[OPPONENT_NUM];
            int enemyMaxIndex = 0; // 弱層ロジックにおいてはシミュレートなどは考慮しない

            // 人数シミュレート
            bool bGuard = false;
            float tempVal = 0;
            tempVal = _EvaluateAllyFieldUnits(ref allyValues, true);
            // A maximum below 0 means no ally unit can attack.
            if (tempVal < 0) {
                return false;
            }
            int tempEnemyMaxIndex = 0;
            _EvaluateEnemyFieldUnits(ref enemyValues, ref bGuard, ref tempEnemyMaxIndex, true, true);
            enemyMaxIndex = tempEnemyMaxIndex;
            // -1 means no enemy qualifies as a target.
            if (enemyMaxIndex < 0) {
                return false;
            }

            int dstPtnIndex = 0;
            int dstEnemyIndex = 0;
            float tempWeakAdv = -1f;
            int tempMinEnemyLife = 0;

            _CalcMostValuableUnitBattle_OneVsOne(allyValues, enemyValues, bGuard, ref dstPtnIndex, ref dstEnemyIndex, ref tempWeakAdv, ref tempMinEnemyLife);
            // A result of 0, with no loss and no kill, still attacks.
            if (tempWeakAdv >= 0) {
                OprAttack(ALLY.InPlayCards.ElementAt(dstPtnIndex), OPPONENT.InPlayCards.ElementAt(dstEnemyIndex));
                return true;
            }

            // A roll at or above 50 falls through to attacking enemyMaxIndex with the
            // lowest-valued ally that may hit the class. Below that, nothing happens.
            int weakIndex = m_BtlMgrIns.StableRandom(100);
            if (weakIndex >= 50) {
                int minIndex = _CalcMinClassAttackableAlly(allyValues);
                if (minIndex >= 0) {
                    OprAttack(ALLY.InPlayCards.ElementAt(minIndex), OPPONENT.InPlayCards.ElementAt(enemyMaxIndex));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 反復攻撃式で実装したロジック.
        /// </summary>
        private bool BattleAI_AttackRe() {
            // Tries a class attack when it is lethal or the AI's guards can absorb the reply.
            // Otherwise it searches all attacker subsets against each enemy and sends only the
            // cheapest member of the best subset.
            int ALLY_NUM = ALLY.InPlayCards.Count();
            int OPPONENT_NUM = OPPONENT.InPlayCards.Count();
            float[] allyValues = new float[ALLY_NUM];
            float[] allyValuesRe = new float[ALLY_NUM];
            float[] enemyValues = new float[OPPONENT_NUM];

            int enemyMaxIndex = 0;
            bool bGuard = false;

            // 人数シミュレート
            float tempVal = 0;
            tempVal = _EvaluateAllyFieldUnits(ref allyValues, true);
            if (tempVal < 0) {
                return false;
            }

            int tempEnemyMaxIndex = 0;
            _EvaluateEnemyFieldUnits(ref enemyValues, ref bGuard, ref tempEnemyMaxIndex, true, true);
            enemyMaxIndex = tempEnemyMaxIndex;
            if (enemyMaxIndex < 0) {
                return false;
            }

            // With no guard on the enemy side, the class is attacked when the field's total attack
            // can finish it or an ally guard can handle the counterattack.
            if (!bGuard) {
                // 仮決めでプレイヤーのクラスを攻撃できる場合、クラスを攻撃する。
                // これを行わないと落とせるクラスに攻撃しなかったり、無駄に逃げたりする。
                if (this._CanBurnDown() || this._CanGuardAttack()) {
                    int tempMinClassAttackableAlly = _CalcMinClassAttackableAlly(allyValues);
                    if (tempMinClassAttackableAlly >= 0) {
                        this.OprAttack(ALLY.InPlayCards.ElementAt(tempMinClassAttackableAlly), OPPONENT.Class);
                        return true;
                    }
                }
            }

            int dstPtnIndex = 0;
            int tempEnemyIndex = 0;
            float tempAdv = -1f;
            int tempMinEnemyLife = 0;

            // allyValuesRe receives each ally's best advantage over all the patterns it takes part
            // in.
            _CalcMostValuableUnitBattle(allyValues, enemyValues, bGuard, ref dstPtnIndex, ref tempEnemyIndex, ref tempAdv, ref tempMinEnemyLife, ref allyValuesRe, true);

            float tempEnemyClassAtk = -1f;
            if (!bGuard) {
                // The class attack value is the strongest single attack available at the class, or
                // -1 when the life margin is 5 or less.
                tempEnemyClassAtk = this._Atk_EvaluateClassAtk();

                AILog("ATK", "ClassAtkAdv:" + tempEnemyClassAtk, DebugManager.LOG_LEVEL.NORMAL);
                // If the class attack value is positive and beats the best trade, the method stops
                // without attacking a unit.
                if (tempEnemyClassAtk > 0 && tempEnemyClassAtk > tempAdv) {
                    // 受けるダメージが大きいならここで終わり.
                    return false;
                }
            }

            AILog("ATK", "MaxAtk PtnIndex:" + dstPtnIndex + " Value:" + tempAdv + " enemyIndex" + tempEnemyIndex, DebugManager.LOG_LEVEL.NORMAL);
            // tempMinEnemyLife is the target's life left after the best pattern. Above 0 means the
            // pattern does not destroy it, so no attack is made.
            if (tempMinEnemyLife > 0) {
                return false;
            }
            // With a positive life margin and a losing best trade, the method also stops when the
            // class attack value is the larger.
            if (this._CalcRemainLimit_AppliedCheck() > 0 && tempAdv < 0) {
                if (this._CalcRemainLimit_AppliedCheck() > 0) {
                    if (tempEnemyClassAtk > tempAdv) {
                        return false;
                    }
                }
            }

            // Only the lowest-valued member of the best pattern attacks now, and the pattern is
            // evaluated again on the next pass. Bits are read from the top: with 3 allies, pattern
            // 5 (binary 101) selects allies 0 and 2.
            float dstMinAdv = float.MaxValue;
            int dstMinAdvIndex = -1;
            int modPtnIndex = dstPtnIndex;
            for (int atkPtnFlagIndex = 0; atkPtnFlagIndex < ALLY_NUM; atkPtnFlagIndex++) {
                // flag is the bit for the ally at atkPtnFlagIndex, with the highest bit belonging
                // to position 0.
                int flag = (int)Mathf.Pow(2, ALLY_NUM - atkPtnFlagIndex - 1);
                if (modPtnIndex / flag <= 0) {
                    continue;
                }
                else {
                    modPtnIndex -= flag;
                    if (allyValues[atkPtnFlagIndex] < 0)
                        continue;
                }

                if (allyValues[atkPtnFlagIndex] < dstMinAdv) {
                    dstMinAdvIndex = atkPtnFlagIndex;
                    dstMinAdv = allyValues[atkPtnFlagIndex];
                }
            }

            if (dstMinAdvIndex < 0) {
                return false;
            }

            this.OprAttack(ALLY.InPlayCards.ElementAt(dstMinAdvIndex), OPPONENT.InPlayCards.ElementAt(tempEnemyIndex));
            return true;
        }


        /// <summary>
        /// クラスへの攻撃で与えられる最大攻撃力を評価する
        /// </summary>
        private float _Atk_EvaluateClassAtk() {
            // Starts at float.MinValue, so when no unit can attack the class the result stays
            // hugely negative.
            float tempMaxAtk = float.MinValue;

            // 体力に余裕がなければ評価しない
            if (this._CalcRemainLimit_AppliedCheck() <= 5) {
                // Returns -1 when class life minus the total attack of enemy units is 5 or less.
                // For example, 12 life against 7 attack gives 5.
                return -1;
            }

            foreach (BattleCardBase card in ALLY.InPlayCards) {
                if (!card.Attackable || card.IsCantAttackClass) {
                    continue;
                }

                if (card.Atk > tempMaxAtk) {
                    tempMaxAtk = card.Atk;
                }
            }

            // 軍団持ちがいれば，軍団分を引く.
            foreach (BattleCardBase unit in OPPONENT.InPlayCards) {
                // One legion-tribe unit on the enemy side lowers the value by 2. Further legion
                // units change nothing because the loop stops at the first.
                if (unit.BaseParameter.Tribe == CardBasePrm.TribeType.LEGION) {
                    tempMaxAtk -= 2;
                    break;
                }
            }

            return tempMaxAtk;
        }

        /// <summary>
        /// 単体のAI評価
        /// </summary>
        public float EvaluateUnitBase(BattleCardBase card, bool useStyle) {
            // Current attack plus life, then the style bonus is added and the style rate applied.
            // For example, a 3/2 with bonus 1 and rate 1.5 gives (5 + 1) * 1.5 = 9.
            float evalValue = card.Atk + card.Life;
            if (useStyle) {
                evalValue += styleQuery.GetUnitBonus(card);
                evalValue *= styleQuery.GetUnitRate(card);
            }
            return evalValue;
        }

        /// <summary>
        /// 単体のAI評価
        /// </summary>
        public float EvaluateFollowerPrimaryValue(BattleCardBase card, IList<int> playPtn, bool useStyle) {
            int addAtk, addLife;
            // Uses base stats plus what tags in the pattern would add, rather than current stats.
            // For example, a base 2/2 with +1/+1 gives 6 before style.
            paramQuery.Tag_AddBaseStats(card, playPtn, out addAtk, out addLife);
            float evalValue = card.BaseParameter.Atk + addAtk + card.BaseParameter.Life + addLife;

            if (useStyle) {
                evalValue += styleQuery.GetUnitBonus(card);
                evalValue *= styleQuery.GetUnitRate(card);
            }

            return evalValue;
        }

        /// <summary>
        /// 場に出す攻撃手続きを評価する。
        /// </summary>
        public float Atk_EvaluateBattleCard(BattleCardBase card, IList<int> playPtn, bool useStyle=true) {
            // Non-units score only their battle bonus times the bonus rate. Units add their stat
            // value first: (EvaluateUnitBase + bonus) * rate.
            if (!card.IsUnit)
            {
                return paramQuery.CalcNormalBattleBonus(card, playPtn) * paramQuery.GetBattleBonusRate(card, playPtn);
            }

            return (this.EvaluateUnitBase(card, useStyle) + paramQuery.CalcNormalBattleBonus(card, playPtn)) * paramQuery.GetBattleBonusRate(card, playPtn);
        }

        /// <summary>
        /// 破壊スキルに伴う戦闘情報を評価する。
        /// </summary>
        public float Atk_EvaluateBattleCardOnErase(BattleCardBase card, IList<int> playPtn) {
            // Stats are taken without style here. For example, a 3/3 with bonus 2, rate 1 and
            // break bonus 1 scores 9 as an opponent card and -9 as an own card.
            float tempBaseValue = card.IsUnit ? this.EvaluateUnitBase(card, false) + paramQuery.CalcNormalBattleBonus(card, playPtn) : paramQuery.CalcNormalBattleBonus(card, playPtn);

            tempBaseValue *= paramQuery.GetBattleBonusRate(card, playPtn);

            // 破壊時修正
            float tempBonus = paramQuery.GetBreakBonus(card);

            // 相手のカードなら有利
            if (IsOpponentCard(card)) {
                return tempBaseValue + tempBonus;
            }
            return -tempBaseValue - tempBonus;
        }

        /// <summary>
        /// 手戻しに伴う戦闘情報を評価する。
        /// </summary>
        public float Atk_EvaluateBattleCardOnReturn(BattleCardBase card, IList<int> playPtn, int restPp) {
            // Opponent cards score base plus break bonus minus bounce bonus. For own cards, the
            // base counts as a loss only when the card costs more than restPp, then the bounce
            // bonus is added. For example, an own card with base 7, cost 4 and bounce 2 scores -5
            // at restPp 3 and 2 at restPp 5.
            float penalty = 0;
            float tempBaseValue = 0;

            if (card.IsUnit) {
                tempBaseValue += this.EvaluateUnitBase(card, false) + paramQuery.CalcNormalBattleBonus(card, playPtn);
            }
            else {
                tempBaseValue += paramQuery.CalcNormalBattleBonus(card, playPtn);
            }

            tempBaseValue *= paramQuery.GetBattleBonusRate(card, playPtn);

            // 破壊時修正
            float tempBonus = paramQuery.GetBreakBonus(card);

            // 相手のカードなら有利
            if (IsOpponentCard(card)) {
                return tempBaseValue + tempBonus - paramQuery.Tag_GetBounceBonus(card);
            }

            // ペナルティ判定
            if (card.Cost > restPp) {
                penalty = 1;
            } else {
                penalty = 0;
            }

            return -(tempBaseValue * penalty) + paramQuery.Tag_GetBounceBonus(card);
        }


        /// <summary>
        /// 最弱・弱層ロジックの戦闘許容値.
        /// </summary>
        private float _Atk_EvaluateAtk_OneVsOne_Weak(int allyIndex, int enemyIndex, bool bGuard, float allyValue, float enemyValue, ref int dstEnemyRemainLife) {
            // Indices are positions in InPlayCards, and the value arrays must use the same order.
            BattleCardBase ally = ALLY.InPlayCards.ElementAt(allyIndex);
            BattleCardBase enemy = OPPONENT.InPlayCards.ElementAt(enemyIndex);
            // Initialised to the enemy's full life, so early returns report no damage dealt.
            dstEnemyRemainLife = enemy.Life;
            float tempAdv = 0f;

            // A negative value on either side marks a card that cannot attack or cannot be
            // attacked.
            if (enemyValue < 0 || allyValue < 0) {
                return -1f;
            }
            // ガード判定
            if (bGuard && !enemy.IsGuard) {
                // ガードリストに存在しない攻撃対象ユニットがある場合，ここで終了
                return -1f;
            }

            // 短期的視野による1 on 1のカードのアドバンテージを求める
            if (enemy.IsKiller || ally.Life <= enemy.Atk) {
                // The ally's value is lost when it dies, either to a killer or to enough attack,
                // and the enemy's value is gained when the enemy dies. For example, an ally 3/2
                // worth 5 into an enemy 2/3 worth 6 kills both, giving 6 - 5 = 1 and remaining
                // life 0.
                tempAdv -= allyValue;
            }
            if (ally.IsKiller || enemy.Life <= ally.Atk) {
                tempAdv += enemyValue;
                dstEnemyRemainLife = 0;
            }
            else {
                // Otherwise remaining life is life minus attack, for example 5 - 3 = 2.
                dstEnemyRemainLife = enemy.Life - ally.Atk;
            }

            return tempAdv;
        }

        /// <summary>
        /// 攻撃パターンのアドバンテージを評価する.
        /// </summary>
        /// <param name="ptnIndex">booleanで溜められたパターンindex</param>
        /// <param name="enemyIndex">攻撃対象</param>
        /// <param name="bGuard">ガード判定</param>
        /// <param name="enemyValue">攻撃対象の評価値</param>
        /// <param name="allyValues">味方ユニット評価値列</param>
        /// <param name="dstEnemyRemainLife">戦闘後の敵の体力</param>
        /// <param name="dstAllyCount">攻撃した味方の人数</param>
        /// <param name="isSelf">自分視点か</param>
        private float _Atk_EvaluateAtkPattern(int ptnIndex, int enemyIndex, bool bGuard, float enemyValue, float[] allyValues, ref int dstEnemyRemainLife, ref int dstAllyCount, bool isSelf) {
            // isSelf false swaps the sides, so the same routine can score the opponent's attacks
            // on this AI's field.
            BattlePlayerBase self;
            if (isSelf) {
                self = ALLY;
            } else {
                self = OPPONENT;
            }

            BattlePlayerBase opponent;
            if (isSelf) {
                opponent = OPPONENT;
            } else {
                opponent = ALLY;
            }

            // enemyIndex and the bits of ptnIndex are positions in the InPlayCards lists of the
            // opponent side and the self side.
            BattleCardBase enemy = opponent.InPlayCards.ElementAt(enemyIndex);
            int allyCount = self.InPlayCards.Count();
            dstEnemyRemainLife = enemy.Life;

            // A negative target value marks an excluded target and is returned unchanged.
            if (enemyValue < 0) {
                return enemyValue;
            }
            // ガード判定
            if (bGuard && !enemy.IsGuard) {
                AILog("EvalAtk", "not guard unit:" + enemyIndex, DebugManager.LOG_LEVEL.NORMAL);
                return -1f;
            }

            // tempAdv adds up the cost of the attack: the value of each attacker that dies, or the
            // enemy's attack, as damage taken, for each attacker that survives.
            int sumAtk = 0;
            float tempAdv = 0;
            int modPtnIndex = ptnIndex;
            int tempDstAllyCount = 0;
            bool isKillerAllExists = false;

            // 戦闘情報の収集
            for (int atkPtnFlagIndex = 0; atkPtnFlagIndex < allyCount; atkPtnFlagIndex++) {
                // The same top-down bit reading as in BattleAI_AttackRe. With 3 attackers, pattern
                // 6 (binary 110) selects positions 0 and 1.
                int flag = (int)Mathf.Pow(2, allyCount - atkPtnFlagIndex - 1);
                if (modPtnIndex / flag <= 0) {
                    continue;
                }
                else {
                    modPtnIndex -= flag;
                    tempDstAllyCount++;

                    BattleCardBase ally = self.InPlayCards.ElementAt(atkPtnFlagIndex);

                    // Any selected attacker with a negative value voids the whole pattern.
                    if (allyValues[atkPtnFlagIndex] < 0)  {
                        return -1f;
                    }

                    sumAtk += ally.Atk;

                    // 短期的視野による1 on 1のカードのアドバンテージを求める
                    if (enemy.IsKiller) {
                        AILog("ATK", "【LostAdvantage】allyIndex:" + atkPtnFlagIndex + " allyLife:" + ally.Life
                            + " enemyIndex:" + enemyIndex + " enemy has killer!!", DebugManager.LOG_LEVEL.NORMAL);
                        tempAdv += allyValues[atkPtnFlagIndex];
                    }
                    else if (ally.Life <= enemy.Atk) {
                        AILog("ATK", "【LostAdvantage】allyIndex:" + atkPtnFlagIndex + " allyLife:" + ally.Life
                            + " enemyIndex:" + enemyIndex + " enemyAtk:" + enemy.Atk, DebugManager.LOG_LEVEL.NORMAL);
                        tempAdv += allyValues[atkPtnFlagIndex];
                    }
                    else {
                        // A surviving attacker costs the damage it takes, so chip damage counts
                        // against the pattern.
                        tempAdv += enemy.Atk;
                    }

                    if (ally.IsKiller) {
                        isKillerAllExists = true;
                    }
                }
            }

            // A killer in the pattern guarantees the kill. Otherwise total attack must reach the
            // enemy's life or the pattern returns -1. Remaining life goes negative on overkill.
            if (isKillerAllExists) {
                dstEnemyRemainLife = 0;
            }
            else {
                if (sumAtk < enemy.Life) {
                    return -1f;
                }
                dstEnemyRemainLife = enemy.Life - sumAtk;
            }

            // dstAllyCount is written only on this path, so early returns leave the caller's value
            // as it was.
            dstAllyCount = tempDstAllyCount;
            // The result is the enemy's value minus the cost. For example, enemy value 10 with
            // attack 3 and life 5, attacked by a 3/4 worth 7 and a 2/2 worth 4: attack 5 kills it,
            // the 3/4 survives costing 3, the 2/2 dies costing 4, giving 10 - 7 = 3.
            return enemyValue - tempAdv;
        }
        #endregion


        /// <summary>
        /// プレイアウト行動を行うかどうか.
        /// </summary>
        private bool BattleAI_OnPlayOutAct() {
            // Active only after CalcMostValuableHandPtn flagged a hand pattern whose playout can
            // finish the opponent.
            if(!isPlayOutAct) {
                return false;
            }

            // 先行進化ユニットが存在する場合はそのユニットを進化してプレイアウトを行う.
            if (evoUnitOnPlayOut != null) {
                // The planned pre-evolution unit goes first, if it can still evolve.
                if (paramQuery.IsAbleEvoCard(evoUnitOnPlayOut)) {
                    OprEvolution(evoUnitOnPlayOut);
                    return true;
                }
            }

            // 攻撃できるならクラスを攻撃する.
            for (int i = 1; i < ALLY.ClassAndInPlayCardList.Count; i++) {
                BattleCardBase card = ALLY.ClassAndInPlayCardList[i];
                if (paramQuery.IsAttackPossible(card, OPPONENT.Class, OPPONENT)) {
                    int actorAtk = card.Atk;
                    int actorDef = card.Life;
                    int engagePreSelfBuff = 0;
                    int engagePreSelfHeal = 0;
                    bool engagePreImmortal = false;

                    IAICard selfActor = EnvironmentQuery.FindCardQuery(card, true);
                    IAICard opponentTarget = EnvironmentQuery.FindCardQuery(OPPONENT.Class, false);

                    // Self buffs triggered by engaging are added, then the known pre-engage debuff
                    // and damage are subtracted, with damage passed through
                    // CalculateFinalDamageAmount. For example, attack 2 with debuff 1 leaves 1,
                    // but life 3 taking 3 leaves 0 and the card is skipped.
                    if(paramQuery.Tag_EngagePreSelfBuff(selfActor, opponentTarget, ref engagePreSelfBuff, ref engagePreSelfHeal, ref engagePreImmortal)) {
                        actorAtk += engagePreSelfBuff;
                        actorDef += engagePreSelfHeal;
                    }

                    actorAtk -= this.engagePreDebuff;
                    actorDef -= card.CalculateFinalDamageAmount(this.engagePreDamage, true);

                    if(actorAtk > 0 && actorDef > 0) {
                        this.OprAttack(card, OPPONENT.Class);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ターン開始時アタックを行うかどうか.
        /// </summary>
        private bool BattleAI_TurnStartAttack() {
            // A limit of 99 means no play was skipped for a turn-start attack. BattleAI_HandPlay
            // lowers it to the skipped play's priority.
            if(turnStartAttackLimit >= 99)  {
                return false;
            }
            foreach (BattleCardBase card in ALLY.InPlayCards) {
                float atkPriority = 0f;
                // Only cards whose tag priority reaches the limit are tried.
                if(card.Attackable && paramQuery.Tag_TurnStartAttack(card, ref atkPriority)) {
                    if(atkPriority < turnStartAttackLimit) {
                        continue;
                    }

                    // プレイ前にターンスタートアタックすることによって上振れする場合にのみ実行する.
                    float maxValue = 0f;
                    // A new simulation is run, and the card attacks only if it appears in the best
                    // field's attacker sequence with a target.
                    battleSimulator.CloneGameField();
                    AIVirtualField field = battleSimulator.SimulateMostValuableField(ref maxValue, false);

                    if (field != null) {
                        AIVirtualCard attackCard = null;

                        // The scan stops at the first earlier attacker aimed at a guard unit, so a
                        // card whose planned attack comes after a guard has been dealt with is not
                        // used yet.
                        foreach(AIVirtualCard virtualCard in field.AttackerSequence) {
                            if(virtualCard.originCard.Equals(card)) {
                                attackCard = virtualCard;
                                break;
                            }

                            if(virtualCard.attackTarget != null) {
                                if (virtualCard.attackTarget.IsGuard) {
                                    break;
                                }
                            }
                        }

                        if (attackCard != null && attackCard.attackTarget != null) {
                            OprAttack(card, attackCard.attackTarget);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ターン終了時に残したくないカードを攻撃しておく.
        /// </summary>
        private bool BattleAI_TurnEndAttack() {
            // A unit attacks only when the evaluation of the board after the simulated attack
            // rises above the current one, and the target with the largest rise is chosen.
            BattleCardBase card;
            for (int i = 0; i < ALLY.InPlayCards.Count();i++) {
                card = ALLY.InPlayCards.ElementAt(i);
                // Skipped: non-units, cards tagged not to attack, sneak cards whose attack is at
                // most the sneak cancel penalty, cards without attack, and cards that damage
                // themselves when attacking.
                if (!card.IsUnit) continue;
                if (paramQuery.Tag_DoNotAttack(card, null)) continue;
                if (card.IsSneak && card.Atk <= paramQuery.Tag_GetSneakCancelPenalty(card)) continue;
                if (card.Atk <= 0) continue;
                if (paramQuery.GetAttackSelfDamage(card) > 0) continue;

                if (card.Attackable) {
                    AILog("TURN_END_ATK", "【true】:" + card.BaseParameter.BaseCardId, DebugManager.LOG_LEVEL.NORMAL);

                    int preEngageDamage = paramQuery.Tag_EngagePreDamage();
                    int preEngageDebuff = paramQuery.Tag_EngagePreDebuff();

                    // 交戦前効果で倒れる・攻撃力がなくなる場合は攻撃しない
                    if (card.Life <= preEngageDamage || card.Atk <= preEngageDebuff) continue;

                    // pair reflects the live board. OperationSimulator.Attack yields the
                    // after-attack pair that is compared against origFieldVal.
                    var pair = new BattlePlayerPair(this.ALLY, this.OPPONENT);
                    BattlePlayerPair simPair = null;
                    float tempMaxVal = 0;
                    BattleCardBase dstMaxCard = null;
                    float origFieldVal = this.paramQuery.EvaluateBattlePlayerPair(pair);
                    // Slot 0 is the opponent class, so the class is also a possible target.
                    for (int j = 0; j < OPPONENT.ClassAndInPlayCardList.Count; j++) {
                        BattleCardBase enemy = OPPONENT.ClassAndInPlayCardList[j];
                        if (paramQuery.IsAttackPossible(card, enemy, OPPONENT)) {
                            simPair = OperationSimulator.Attack(pair, card, enemy);
                            float tempEnemyMaxFieldValue = this.paramQuery.EvaluateBattlePlayerPair(simPair);

                            // 相手ターン攻撃後に破壊される予定のカードは、
                            // 体力が回復しない限りターンエンドアタックを行わない
                            if (card.IsIndependent == false && card.IsIndestructible == false) {
                                // If the opponent has an effect that destroys attackers at turn
                                // end and the card survives the simulated attack, its value is
                                // removed and its break bonus added back, treating it as lost.
                                bool isDestroyAttackerExist = paramQuery.IsDestroyAttackerAtTurnEndExist(OPPONENT);
                                if (isDestroyAttackerExist && simPair.Self.ClassAndInPlayCardList.Any(inplay => inplay.Index == card.Index)) {
                                    BattleCardBase simuCard = simPair.Self.ClassAndInPlayCardList.First(inplay => inplay.Index == card.Index);
                                    tempEnemyMaxFieldValue -= this.Atk_EvaluateBattleCard(simuCard, null, true);
                                    tempEnemyMaxFieldValue += paramQuery.GetBreakBonus(card);
                                }
                            }

                            int hFSBonus = 0; // helpFieldSpellBonus
                            tempEnemyMaxFieldValue += paramQuery.CalculateOutFieldResourceBonus(simPair, hFSBonus);

                            // The gain is the change in evaluation. For example, 12.5 before and
                            // 15 after gives 2.5. Only gains above 0 can select a target.
                            float tempHighValue = tempEnemyMaxFieldValue - origFieldVal;

                            if (tempHighValue > tempMaxVal) {
                                tempMaxVal = tempHighValue;
                                dstMaxCard = enemy;
                            }
                        }
                    }

                    if (dstMaxCard != null) {
                        OprAttack(card, dstMaxCard);
                        return true;
                    }
                }
            }

            AILog("TURN_END_ATK", "【AI】【TURN_END_ATK】【false】", DebugManager.LOG_LEVEL.NORMAL);
            return false;
        }

        /// <summary>
        /// ターン中に決着をつけられる場合の即時攻撃.
        /// </summary>
        private IEnumerator Cr_BattleAI_ImmediateAttack() {
            // If the opponent has at least as many guards as this AI has units able to attack, no
            // lethal search is made.
            int playerGuardCount = OPPONENT.InPlayCards.Count(card => card.IsGuard);
            int allyAttackableCount = ALLY.InPlayCards.Count(card => card.Attackable);
            if (playerGuardCount >= allyAttackableCount) {
                cr_isTerminate = false;
                yield break;
            }

            battleSimulator.CloneGameField();
            // The termination simulation looks for a line that ends the game this turn. Its first
            // attacker is queued, and the rest is found again on later passes.
            yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulateTermination());

            AIVirtualCard firstAttacker = battleSimulator.Cr_FirstAttacker;

            if (firstAttacker != null) {
                this.OprAttack(firstAttacker.originCard, firstAttacker.attackTarget);
                cr_isTerminate = true;
                yield break;
            }

            cr_isTerminate = false;
        }


        /// <summary>
        /// プレイプランのシミュレート.
        /// </summary>
        private IEnumerator _Cr_SimulatePlayoutPlan(BattlePlayerPair sourcePair_, List<BattleCardBase> playPlan) {
            // Searches, step by step along the plan, for evolve, attack and play actions that
            // bring the opponent class to 0 life in simulation. On success the steps are left in
            // cr_playoutActionSequence; otherwise the field keeps the value the caller set.
            if (this.playOutPlan == null) {
                yield break;
            }

            // All simulation works on a VirtualClone of the live pair.
            var sourcePair = sourcePair_.VirtualClone();
            // Stat-rate tags are applied to the clone once, before any trial.
            paramQuery.Tag_PlayptnBaseStatsRate(sourcePair.Self.ClassAndInPlayCardList.ToList(), sourcePair.Self.HandCardList, null);

            // プレイアウトによって進化がされることを加味して進化を行う.
            int inplayCount = sourcePair.Self.ClassAndInPlayCardList.Count;
            // inplayCount bounds how many field slots are tried as the evolution candidate: the
            // current slots plus the units the plan's estimators expect to add, capped at 6 (class
            // plus five).
            int index = 0;
            while (index < playPlan.Count) {
                BattleCardBase realHandCard = playPlan[index];
                var estimator = this.GetHandPlayEstimator(this.ALLY.HandCardList.IndexOf(realHandCard));
                if (estimator.InplayEstimations != null && estimator.InplayEstimations.Count() > 0) {
                    inplayCount += estimator.InplayEstimations.Count();
                }

                index++;
            }
            inplayCount = Mathf.Min(inplayCount, 6);

            // シミュレートに進化が取り込まれるケースでは部分的なシミュレートを行う.
            int evoIndex = 0;
            // Each trial restarts from the same sourcePair and tries evolving the card at slot
            // evoIndex. Slot 0 is the class card, for which IsAbleEvoCard decides.
            while (evoIndex < inplayCount) {
                // シミュレート進化があるかどうかのフラグ
                var resultPair = sourcePair;
                var playoutActionSequence = new List<AIPlayOutAction>();

                // 行動順に行う.
                int playIndex = 0;
                while (playIndex < playPlan.Count) {
                    BattleCardBase realHandCard = playPlan[playIndex];
                    // Hand cards are matched by both Index and CardId. Cards that are gone or
                    // cannot move are passed over.
                    if (resultPair.Self.HandCardList.Any(card => card.Index == realHandCard.Index && card.CardId == realHandCard.CardId)) {
                        BattleCardBase virtualHandCard = resultPair.Self.HandCardList.First(card => card.Index == realHandCard.Index && card.CardId == realHandCard.CardId);
                        // 移動可能かどうかを判定する.
                        if (virtualHandCard.Movable(true)) {
                            // playPtn is the rest of the plan from this card on, expressed as real
                            // hand positions.
                            List<int> playPtn = playPlan.Skip(playIndex).Select(card => ALLY.HandCardList.IndexOf(card)).ToList();
                            bool isUseEvo = false;

                            // 進化スキップ判定
                            if (paramQuery.Tag_PlaySkip(realHandCard, playPtn, ref isUseEvo)) {
                                // 進化チェック
                                if (resultPair.Self.ClassAndInPlayCardList.Count > evoIndex) {
                                    // When the card's play-skip tag applies, the trial's evolution
                                    // happens before the card is played, followed by class attacks
                                    // from every field card that would survive its own attack
                                    // damage.
                                    BattleCardBase evoCard = resultPair.Self.ClassAndInPlayCardList[evoIndex];
                                    if (paramQuery.IsAbleEvoCard(evoCard)) {
                                        BattleCardBase skillTarget = null;
                                        bool isTargetAlly = false;

                                        // 進化実行
                                        resultPair = this._AIPlayoutEvolution(resultPair, evoCard, ref skillTarget, ref isTargetAlly);
                                        playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.EVOLVE, evoCard, skillTarget, isTargetAlly));
                                        // Each step checks the opponent class. At 0 or below, the
                                        // sequence so far is kept and the search ends.
                                        if (resultPair.Opponent.Class.Life <= 0) {
                                            cr_playoutActionSequence = playoutActionSequence;
                                            yield break;
                                        }


                                    }
                                }

                                // 進化判定後に攻撃をする
                                int attackerIndex = 1;
                                for (; attackerIndex < resultPair.Self.ClassAndInPlayCardList.Count; attackerIndex++) {
                                    BattleCardBase attacker = resultPair.Self.ClassAndInPlayCardList[attackerIndex];
                                    if (attacker.CalculateFinalDamageAmount(this.paramQuery.GetAttackSelfDamage(attacker), true) >= attacker.Life) {
                                        continue;
                                    }
                                    if (this.paramQuery.IsAttackPossible(attacker, resultPair.Opponent.Class, resultPair.Opponent)) {
                                        resultPair = OperationSimulator.Attack(resultPair, attacker, resultPair.Opponent.Class);
                                        // The action records the live opponent class as target,
                                        // and OprPlayOutAction resolves targets by Index.
                                        playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.ATTACK, attacker, this.OPPONENT.Class, false));
                                        if (resultPair.Opponent.Class.Life <= 0) {
                                            cr_playoutActionSequence = playoutActionSequence;
                                            yield break;
                                        }
                                    }
                                }
                            }

                            // プレイ
                            BattleCardBase playSkillTarget = null;
                            bool isPlayTargetAlly = false;
                            // The play's target is chosen class-first by _AIPlayoutPlayCard and
                            // recorded with the action.
                            resultPair = this._AIPlayoutPlayCard(resultPair, virtualHandCard, ref playSkillTarget, ref isPlayTargetAlly);
                            playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.PLAY, realHandCard, playSkillTarget, isPlayTargetAlly));
                            if (resultPair.Opponent.Class.Life <= 0) {
                                cr_playoutActionSequence = playoutActionSequence;
                                yield break;
                            }
                        }
                    }

                    playIndex++;
                }

                // 手札をすべてプレイし終えて進化処理評価を終えたならば, 進化をしてもよい.
                if (resultPair.Self.ClassAndInPlayCardList.Count > evoIndex) {
                    BattleCardBase evoCard = resultPair.Self.ClassAndInPlayCardList[evoIndex];
                    if (paramQuery.IsAbleEvoCard(evoCard)) {
                        BattleCardBase skillTarget = null;
                        bool isTargetAlly = false;

                        // 進化実行
                        resultPair = this._AIPlayoutEvolution(resultPair, evoCard, ref skillTarget, ref isTargetAlly);
                        playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.EVOLVE, evoCard, skillTarget, isTargetAlly));
                        if (resultPair.Opponent.Class.Life <= 0) {
                            cr_playoutActionSequence = playoutActionSequence;
                            yield break;
                        }
                    }
                }

                // 可能ならゲームエンドまで攻撃をし続ける
                while (true) {
                    // Finally, the first field card able to hit the class without dying to its own
                    // attack damage keeps attacking, until none qualifies or the class falls.
                    BattleCardBase attacker = resultPair.Self.ClassAndInPlayCardList.FirstOrDefault(card => this.paramQuery.IsAttackPossible(card, resultPair.Opponent.Class, resultPair.Opponent)
                    && card.CalculateFinalDamageAmount(this.paramQuery.GetAttackSelfDamage(card), true) < card.Life);
                    if (attacker == null) {
                        break;
                    }
                    resultPair = OperationSimulator.Attack(resultPair, attacker, resultPair.Opponent.Class);
                    playoutActionSequence.Add(new AIPlayOutAction(PlayOutCommand.ATTACK, attacker, this.OPPONENT.Class, false));
                    if (resultPair.Opponent.Class.Life <= 0) {
                        cr_playoutActionSequence = playoutActionSequence;
                        yield break;
                    }
                }

                // One frame is yielded per trial.
                yield return null;

                evoIndex++;
            }
        }

        /// <summary>
        /// プレイアウト時の進化ロジック
        /// </summary>
        private BattlePlayerPair _AIPlayoutEvolution(BattlePlayerPair sourcePair, BattleCardBase evoCard, ref BattleCardBase skillTarget, ref bool isTargetAlly) {
            // ターゲットを選択できる場合にはターゲットを選択する
            List<BattleCardBase> selectableCards = paramQuery.GetEvoSelectCandidates(evoCard, sourcePair);
            // Prefers the opponent class when it is a candidate, else takes the first candidate.
            // isTargetAlly records whether the target belongs to the simulated self side.
            if (selectableCards != null && selectableCards.Count > 0) {
                skillTarget = selectableCards.Contains(sourcePair.Opponent.Class) ? sourcePair.Opponent.Class : selectableCards[0];
                isTargetAlly = skillTarget.SelfBattlePlayer == sourcePair.Self ? true : false;

                return OperationSimulator.Evolve(sourcePair, evoCard, skillTarget);
            }
            else {
                return OperationSimulator.Evolve(sourcePair, evoCard, null);
            }
        }

        /// <summary>
        /// プレイアウト時のプレイロジック
        /// </summary>
        private BattlePlayerPair _AIPlayoutPlayCard(BattlePlayerPair sourcePair, BattleCardBase playCard, ref BattleCardBase skillTarget, ref bool isTargetAlly) {
            // ターゲットを選択できる場合にはターゲットを選択する
            if (playCard.Skills.CheckWhenPlaySelectTargetSkillCondition) {
                // Uses the same class-first rule as evolution, applied to the candidates left
                // after FilteredCards. Without a target-select condition, the card is played with
                // a null target.
                SkillBase dummy = null;
                var candidates = ActionProcessor.GetSkillUserSelectableTargets(playCard.Skills, sourcePair, ref dummy).ToList();
                if (candidates != null && candidates.Count > 0) {
                    var filteredCandidates = paramQuery.FilteredCards(candidates, playCard);

                    skillTarget = filteredCandidates.Contains(sourcePair.Opponent.Class) ? sourcePair.Opponent.Class : filteredCandidates.First();
                    isTargetAlly = skillTarget.SelfBattlePlayer == sourcePair.Self ? true : false;
                }
            }

            return OperationSimulator.Play(sourcePair, playCard, skillTarget);
        }


        /// <summary>
        /// インスタントアタックのシミュレート.
        /// </summary>
        private IEnumerator _SimulateInstantAttack() {
            // Estimates attacks made before playing cards in order to free field space. It picks
            // the first such attack, records the field value change for each number of freed
            // slots, and sets spareSpace.
            battleSimulator.CloneGameField();
            // breakIndex is the all-ones bitmask over the simulator's enemy sequence; for example,
            // 3 entries give 7.
            int breakIndex = (int)Mathf.Pow(2, battleSimulator.enemyNormalSequence.Count) - 1;
            float maxValue = 0;
            AIVirtualField bestField = battleSimulator.MostValuableAttackPattern(ref maxValue, UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD, -1, breakIndex);
            BattleCardBase firstInstantAttacker = null;
            BattleCardBase firstInstantAttackTarget = null;

            var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);
            var virtualPair = sourcePair.VirtualClone();
            // The baseline for every recorded difference.
            float originalFieldValue = paramQuery.EvaluateBattlePlayerPair(virtualPair);
            int originalInplayCount = virtualPair.Self.ClassAndInPlayCardList.Count;

            // 自殺攻撃プランをインスタントアタックから除外する
            var suicideByAttackSelfDamageFollowersIndexList = new List<int>();
            // Attackers whose own attack damage would destroy them are set aside here and handled
            // last, one at a time.
            int index = 1;
            while (index < originalInplayCount) {
                BattleCardBase inplayTemp = virtualPair.Self.ClassAndInPlayCardList[index];
                if (inplayTemp.Attackable && inplayTemp.IsUnit && paramQuery.GetAttackSelfDamage(inplayTemp) >= inplayTemp.Life) {
                    suicideByAttackSelfDamageFollowersIndexList.Add(inplayTemp.Index);
                }
                index++;
            }

            // シミュレートを優先する
            if (bestField != null && bestField.AttackerSequence.Count(virtualAttacker => virtualAttacker.attackTarget != null) > 0) {
                // The simulator's best attack pattern contains at least one attack, so its attacks
                // are replayed in order on the clone.
                AIVirtualCard attacker;
                int attackerIndex = 0;
                for (; attackerIndex < bestField.AttackerSequence.Count; attackerIndex++) {
                    attacker = bestField.AttackerSequence[attackerIndex];
                    if (suicideByAttackSelfDamageFollowersIndexList.Contains(attacker.CardIndex)) {
                        continue;
                    }
                    if (attacker != null && attacker.attackTarget != null) {
                        // Attacks whose attacker or target is no longer on the clone are skipped.
                        if (!virtualPair.Self.ClassAndInPlayCardList.Any(c => c.Index == attacker.CardIndex)) {
                            continue;
                        }
                        if (!virtualPair.Opponent.ClassAndInPlayCardList.Any(c => c.Index == attacker.attackTarget.Index)) {
                            continue;
                        }

                        // The first attack aimed at a unit rather than the class becomes the
                        // instant-attack candidate.
                        if (firstInstantAttacker == null && firstInstantAttackTarget == null && attacker.attackTarget.IsUnit) {
                            firstInstantAttacker = attacker.originCard;
                            firstInstantAttackTarget = attacker.attackTarget;
                        }

                        var pairTemp = OperationSimulator.Attack(virtualPair, attacker.originCard, attacker.attackTarget);
                        virtualPair = pairTemp;
                        // Each time the AI's field shrinks, the difference for that number of
                        // freed slots is stored, but only the first time that count is reached.
                        // For example, 4 slots originally, now 3, and value 11 against baseline 13
                        // stores 1 → -2.
                        if (virtualPair.Self.ClassAndInPlayCardList.Count < originalInplayCount) {
                            int spaceSpared = originalInplayCount - virtualPair.Self.ClassAndInPlayCardList.Count;
                            float currentFieldValue = paramQuery.EvaluateBattlePlayerPair(virtualPair);
                            if (!instantAttackDiffs.ContainsKey(spaceSpared)) {
                                instantAttackDiffs.Add(spaceSpared, currentFieldValue - originalFieldValue);
                            }
                        }
                        yield return null;
                    }
                }
            }
            else {
                // With no simulated pattern, the lowest-valued attackable unit that is not
                // self-destroying repeatedly attacks the target picked by
                // GetEnemyMaxAttackTargetWithMinLife.
                while (virtualPair.Self.ClassAndInPlayCardList.Count(inplay => inplay.IsUnit && inplay.Attackable && !suicideByAttackSelfDamageFollowersIndexList.Contains(inplay.Index)) > 0) {
                    float allyMinValue = float.MaxValue;
                    BattleCardBase minAllyAttacker = null;
                    int allyInplayCount = virtualPair.Self.ClassAndInPlayCardList.Count;
                    int allyIndex = 1;
                    while (allyIndex < allyInplayCount) {
                        BattleCardBase allyInplayTemp = virtualPair.Self.ClassAndInPlayCardList[allyIndex];
                        if (allyInplayTemp.IsUnit && allyInplayTemp.Attackable && !suicideByAttackSelfDamageFollowersIndexList.Contains(allyInplayTemp.Index)) {
                            float value = this.Atk_EvaluateBattleCard(allyInplayTemp, null, true);
                            if (value < allyMinValue) {
                                minAllyAttacker = allyInplayTemp;
                                allyMinValue = value;
                            }
                        }

                        allyIndex++;
                    }

                    if (minAllyAttacker != null) {
                        BattleCardBase target = this.GetEnemyMaxAttackTargetWithMinLife(minAllyAttacker, virtualPair.Opponent);
                        if (target != null) {
                            if (firstInstantAttacker == null && firstInstantAttackTarget == null) {
                                firstInstantAttacker = minAllyAttacker;
                                firstInstantAttackTarget = target;
                            }
                            var pairTemp = OperationSimulator.Attack(virtualPair, minAllyAttacker, target);
                            virtualPair = pairTemp;
                            if (virtualPair.Self.ClassAndInPlayCardList.Count < originalInplayCount)
                            {
                                int spaceSpared = originalInplayCount - virtualPair.Self.ClassAndInPlayCardList.Count;
                                float currentFieldValue = paramQuery.EvaluateBattlePlayerPair(virtualPair);
                                if (!instantAttackDiffs.ContainsKey(spaceSpared))
                                {
                                    instantAttackDiffs.Add(spaceSpared, currentFieldValue - originalFieldValue);
                                }
                            }
                            yield return null;
                        }
                        else {
                            // 削り切っていないにも関わらずターゲットが取れない状態
                            break;
                        }
                    }
                    else {
                        // 攻撃できるカードがない状態
                        break;
                    }
                }
            }

            // 空きスペース
            this.spareSpace = 6 - virtualPair.Self.ClassAndInPlayCardList.Count - this.paramQuery.GetFillSpaceSum();
            // spareSpace is 6 minus the clone's class-and-field count minus reserved fill space;
            // for example, class plus 3 units with 1 reserved gives 1. maxSparedSpace is the
            // largest freed-slot key so far.
            int maxSparedSpace = instantAttackDiffs.Count > 0 ? instantAttackDiffs.Keys.Max() : 0;

            // 可能なら自己破壊攻撃を行っていき, プレイアウトを多く実行する.
            while (suicideByAttackSelfDamageFollowersIndexList.Count > 0) {
                float allyMinValue = float.MaxValue;
                BattleCardBase minSuicideAttacker = null;
                for (int i = 0; i < suicideByAttackSelfDamageFollowersIndexList.Count; i++) {
                    int cardIndex = suicideByAttackSelfDamageFollowersIndexList[i];
                    BattleCardBase allyInplayTemp = virtualPair.Self.ClassAndInPlayCardList.FirstOrDefault(card => card.Index == cardIndex);
                    if (allyInplayTemp != null && allyInplayTemp.IsUnit && allyInplayTemp.Attackable) {
                        float value = this.Atk_EvaluateBattleCard(allyInplayTemp, null, true);
                        if (value < allyMinValue) {
                            minSuicideAttacker = allyInplayTemp;
                            allyMinValue = value;
                        }
                    }
                }

                if (minSuicideAttacker == null) break;

                if (firstInstantAttacker == null && firstInstantAttackTarget == null) {
                    // If no instant attack was chosen yet, this attacker becomes it when it has
                    // any legal target; otherwise it is dropped without being counted.
                    BattleCardBase firstTarget = virtualPair.Opponent.ClassAndInPlayCardList.FirstOrDefault(card => this.paramQuery.IsAttackPossible(minSuicideAttacker, card, virtualPair.Opponent));

                    if (firstTarget == null) {
                        suicideByAttackSelfDamageFollowersIndexList.Remove(minSuicideAttacker.Index);
                        continue;
                    }
                    else {
                        firstInstantAttacker = minSuicideAttacker;
                        firstInstantAttackTarget = firstTarget;
                    }
                }

                float attackerSuicideValue = this.paramQuery.GetBreakBonus(minSuicideAttacker) - this.Atk_EvaluateBattleCard(minSuicideAttacker, null, true);
                float maxDiff = instantAttackDiffs.Count > 0 ? instantAttackDiffs[maxSparedSpace] : 0f;
                instantAttackDiffs.Add(++maxSparedSpace, maxDiff + attackerSuicideValue);

                suicideByAttackSelfDamageFollowersIndexList.Remove(minSuicideAttacker.Index);
                this.spareSpace++;
            }


            // The greedy and self-destroying plans pick cards of the virtual copy: the attack is
            // carried out by the live cards of the same index.
            instantAttacker = firstInstantAttacker == null ? null : FindCardFromCardIndex(this.ALLY.ClassAndInPlayCardList, firstInstantAttacker.Index);
            instantAttackTarget = firstInstantAttackTarget == null ? null : FindCardFromCardIndex(sourcePair, firstInstantAttackTarget.Index, false);
        }

        private IEnumerator _InstantAttack() {
            battleSimulator.CloneGameField();
            yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulate(false, useEvoPenaltyType: UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD));
            AIVirtualCard firstAttacker = battleSimulator.Cr_FirstAttacker;
            if (firstAttacker != null && firstAttacker.attackTarget != null) {
                OprAttack(firstAttacker.originCard, firstAttacker.attackTarget);
                yield break;
            }else  {
                // シュミレートが不可能な場合
                float allyMinValue = float.MaxValue;
                BattleCardBase minAllyAttacker = null;
                int allyInplayCount = ALLY.InPlayCards.Count();
                int allyIndex = 0;
                while (allyIndex < allyInplayCount) {
                    BattleCardBase allyInplayTemp = ALLY.InPlayCards.ElementAt(allyIndex);
                    if (allyInplayTemp.IsUnit && allyInplayTemp.Attackable) {
                        float value = this.Atk_EvaluateBattleCard(allyInplayTemp, bestPlayPtn, true);
                        if (value < allyMinValue) {
                            minAllyAttacker = allyInplayTemp;
                            allyMinValue = value;
                        }
                    }

                    allyIndex++;
                }


                if (minAllyAttacker != null) {
                    BattleCardBase target = this.GetEnemyMaxAttackTargetWithMinLife(minAllyAttacker);
                    if (target != null) {
                        this.OprAttack(minAllyAttacker, target);
                        yield break;
                    }
                }

                if (!isLockPlaySkip) {
                    isPlayedSkip = true;
                }
            }

        }

        /// <summary>
        /// 攻撃可能な敵のうち体力が低く, 評価が最も高いカードを返す.
        /// </summary>
        private BattleCardBase GetEnemyMaxAttackTargetWithMinLife(BattleCardBase attacker) {
            int minLife = int.MaxValue;
            float maxValue = float.MinValue;
            BattleCardBase maxCard = null;
            for (int i = 0, len = OPPONENT.InPlayCards.Count(); i < len; i++) {
                BattleCardBase enemy = OPPONENT.InPlayCards.ElementAt(i);
                if (paramQuery.IsAttackPossible(attacker, enemy, OPPONENT) && minLife >= enemy.Life) {
                    minLife = enemy.Life;
                    float enemyValue = this.Atk_EvaluateBattleCard(enemy, bestPlayPtn, true);
                    if (enemyValue > maxValue) {
                        maxCard = enemy;
                        maxValue = enemyValue;
                    }
                }
            }
            return maxCard;
        }

        /// <summary>
        /// 攻撃可能な敵フィールドのカード(クラス以外)のうち体力が低く, 評価が最も高いカードを返す.
        /// </summary>
        private BattleCardBase GetEnemyMaxAttackTargetWithMinLife(BattleCardBase attacker, BattlePlayerBase opponent) {
            // Scans the opponent's field units in order, skipping the class slot. Each attackable
            // one with life at or below the lowest seen so far lowers that bound and is taken if
            // its value beats the best so far. Returns null when none can be attacked.
            int minLife = int.MaxValue;
            float maxValue = float.MinValue;
            BattleCardBase maxCard = null;
            for (int i = 1, len = opponent.ClassAndInPlayCardList.Count; i < len; i++) {
                BattleCardBase enemy = opponent.ClassAndInPlayCardList[i];
                if (paramQuery.IsAttackPossible(attacker, enemy, opponent) && minLife >= enemy.Life) {
                    minLife = enemy.Life;
                    float enemyValue = this.Atk_EvaluateBattleCard(enemy, bestPlayPtn, true);
                    if (enemyValue > maxValue) {
                        maxCard = enemy;
                        maxValue = enemyValue;
                    }
                }
            }
            return maxCard;
        }

        private float _EvaluateAllyFieldUnits(ref float[] dstValues, bool bSelf) {
            // Fills one value per InPlayCards position, up to the array length, and returns the
            // largest, or float.MinValue for an empty field. On the AI's side, units that cannot
            // attack or are tagged not to attack get -1; on the opponent's side, only non-units
            // get -1.
            int allyNum = dstValues.GetLength(0);

            BattlePlayerBase ally;
            if (bSelf) {
                ally = ALLY;
            }
            else {
                ally = OPPONENT;
            }

            float tempVal = float.MinValue;
            int allyIndex = 0;
            foreach (BattleCardBase unit in ally.InPlayCards) {
                if (allyIndex >= allyNum) break;

                // 行動可能状態評価
                dstValues[allyIndex] = Atk_EvaluateBattleCard(unit, bestPlayPtn, true);
                if (bSelf) {
                    if (unit.Attackable == false || paramQuery.Tag_DoNotAttack(unit, null)) {
                        dstValues[allyIndex] = -1;
                    }
                }
                else {
                    if (unit.IsUnit == false) {
                        dstValues[allyIndex] = -1;
                    }
                }

                if (dstValues[allyIndex] > tempVal) {
                    tempVal = dstValues[allyIndex];
                }

                allyIndex++;
            }
            return tempVal;
        }


        /// <summary>
        /// 場に出ている敵ユニットの評価計算
        /// </summary>
        private float _EvaluateEnemyFieldUnits(ref float[] dstValues, ref bool dstBGuard, ref int dstMaxIndex, bool bSelf, bool bSimulateAdv = true) {
            // Values each target on the given side and reports whether any guard is present, plus
            // the best target: the top guard when guards exist, else the top unguarded unit with a
            // non-negative value, or -1 if there is none.
            int enemyNum = dstValues.GetLength(0);
            float[] enemyAdvValues = new float[enemyNum];
            for (int advIndex = 0; advIndex < enemyNum; advIndex++) {
                enemyAdvValues[advIndex] = float.MinValue;
            }
            BattlePlayerBase enemy;
            if (bSelf) {
                enemy = OPPONENT;
                // Only from the AI's view is each opponent unit's potential attack advantage
                // added, so units that threaten good attacks rank higher as targets.
                if (bSimulateAdv) {
                    float dummy = 0;
                    EvaluateEnemyBattleAdvantage(ref enemyAdvValues, ref dummy);
                }
            } else {
                enemy = ALLY;
            }


            float tempVal1 = float.MinValue;
            float tempVal2 = float.MinValue;
            bool bGuard = false;
            int idxUnGuard = -1;
            int idxGuard = -1;
            int index = 0;

            // 敵人数結果
            foreach (BattleCardBase unit in enemy.InPlayCards) {
                if (index >= enemyNum) break;

                // Non-units, sneak units and units protected from attacks get -1.
                if (!unit.IsUnit) {
                    dstValues[index] = -1;
                    index++;
                    continue;
                }
                if (unit.IsSneak || unit.SkillApplyInformation.NotBeAttackedInfoList.Count > 0) {
                    dstValues[index] = -1f;
                    index++;
                    continue;
                }

                dstValues[index] = this.Atk_EvaluateBattleCard(unit, null, true);
                // Only a positive attack advantage is added; for example, value 6 plus advantage
                // 2.5 gives 8.5.
                if (enemyAdvValues[index] > 0) {
                    dstValues[index] += enemyAdvValues[index];
                    AILog("EnemyAdv", enemy.InPlayCards.ElementAt(index).BaseParameter.BaseCardId + ":" + enemyAdvValues[index], DebugManager.LOG_LEVEL.NORMAL);
                }

                // Guards are ranked even when their values are negative, because the tempVal2
                // floor is float.MinValue.
                if (unit.IsGuard) {
                    bGuard = true;
                    if (dstValues[index] > tempVal2) {
                        tempVal2 = dstValues[index];
                        idxGuard = index;
                    }
                }
                else {
                    if (dstValues[index] < 0) {
                        // 評価値が負なら候補から外す
                        index++;
                        continue;
                    }
                    if (dstValues[index] > tempVal1) {
                        tempVal1 = dstValues[index];
                        idxUnGuard = index;
                    }
                }

                index++;
            }

            dstBGuard = bGuard;
            if (bGuard) {
                dstMaxIndex = idxGuard;
                return tempVal2;
            } else {
                dstMaxIndex = idxUnGuard;
                return tempVal1;
            }
        }

        /// <summary>
        /// 敵ユニットが攻撃した場合のアドバンテージを計算する．
        /// </summary>
        public void EvaluateEnemyBattleAdvantage(ref float[] dstEnemyUnitAdvantages, ref float dstEnemyMaxAdvantage) {
            // Runs the attack search with the sides swapped, to estimate for each opponent unit
            // the best advantage it could get by attacking this AI's field. Results go to
            // dstEnemyUnitAdvantages by opponent position.
            int enemyNum = OPPONENT.InPlayCards.Count();
            int allyNum = ALLY.InPlayCards.Count();
            float[] allyValues = new float[allyNum];
            float[] enemyValues = new float[enemyNum];

            // 入力の要素数チェック
            if (dstEnemyUnitAdvantages.GetLength(0) != enemyNum) {
                AILog("LOGIC ERROR", "EvaluateEnemyBattleAdvantage", DebugManager.LOG_LEVEL.VERY_HIGH2);
                return;
            }

            for (int i = 0; i < enemyNum; i++) {
                dstEnemyUnitAdvantages[i] = float.MinValue;
            }

            bool eBGuard = false;
            float tempVal = 0;
            // Opponent units act as attackers, with non-units at -1, and the AI's units as
            // targets. With bSelf false, no advantage simulation runs on the targets, so there is
            // no recursion.
            tempVal = _EvaluateAllyFieldUnits(ref enemyValues, false);
            // If no opponent unit has a value of at least 0, every output stays at float.MinValue.
            if (tempVal < 0) {
                return;
            }

            int eMaxIndex = 0;
            _EvaluateEnemyFieldUnits(ref allyValues, ref eBGuard, ref eMaxIndex, false, false);

            int dstAtkPtnIndex = 0;
            int tempEnemyIndex = 0;
            int tempMinEnemyLife = 0;

            _CalcMostValuableUnitBattle(enemyValues, allyValues, eBGuard, ref dstAtkPtnIndex, ref tempEnemyIndex, ref dstEnemyMaxAdvantage, ref tempMinEnemyLife, ref dstEnemyUnitAdvantages, false);
        }


        /// <summary>
        /// 攻撃で最もアドバンテージをとれるカード評価計算
        /// </summary>
        private void _CalcMostValuableUnitBattle(float[] allyValues, float[] enemyValues, bool bGuard, ref int dstAllyPtnIndex, ref int dstEnemyIndex, ref float dstAdvantage, ref int dstEnemyRemainLife, ref float[] dstUnitMaxAdvantages, bool isSelf) {
            // Tries every subset of attackers, 2^n bitmasks, against every target; 5 attackers and
            // 4 targets make 32 * 4 = 128 evaluations. Keeps the highest advantage, preferring
            // fewer attackers on a tie, and records for each attacker the best advantage among the
            // patterns containing it.
            int allyNum = allyValues.GetLength(0);
            int enemyNum = enemyValues.GetLength(0);

            if (dstUnitMaxAdvantages.GetLength(0) != allyNum) {
                AILog("LOGIC ERROR", "_CalcMostValuableUnitBattle", DebugManager.LOG_LEVEL.VERY_HIGH2);
                return;
            }

            for (int i = 0; i < allyNum; i++) {
                dstUnitMaxAdvantages[i] = float.MinValue;
            }

            int dstPtnIndex = 0;
            int dstEnemy = 0;
            int dstRemainLife = Int32.MinValue;
            int dstAllyCount = 0;
            float maxAdv = float.MinValue;
            for (int ptnIndex = 0, ptnMaxIndex = (int)Mathf.Pow(2, allyNum); ptnIndex < ptnMaxIndex; ptnIndex++) {
                for (int eIndex = 0; eIndex < enemyNum; eIndex++) {
                    int tempRemainLife = 0;
                    int tempAllyCount = 0;
                    float tempAdv = _Atk_EvaluateAtkPattern(ptnIndex, eIndex, bGuard, enemyValues[eIndex], allyValues, ref tempRemainLife, ref tempAllyCount, isSelf);

                    if (tempAdv > maxAdv) {
                        dstPtnIndex = ptnIndex;
                        dstEnemy = eIndex;
                        dstRemainLife = tempRemainLife;
                        dstAllyCount = tempAllyCount;
                        maxAdv = tempAdv;
                    }
                    // 人数による比較
                    else if (tempAdv == maxAdv && tempAllyCount < dstAllyCount) {
                        // On an equal score, the pattern with fewer attackers takes over.
                        dstPtnIndex = ptnIndex;
                        dstEnemy = eIndex;
                        dstRemainLife = tempRemainLife;
                        dstAllyCount = tempAllyCount;
                    }

                    // Every attacker in the pattern gets this pattern's score as its best if it is
                    // higher. This also runs for patterns that returned -1.
                    int modPtnIndex = ptnIndex;
                    for (int atkPtnFlagIndex = 0; atkPtnFlagIndex < allyNum; atkPtnFlagIndex++) {
                        int flag = (int)Mathf.Pow(2, allyNum - atkPtnFlagIndex - 1);
                        if (modPtnIndex / flag <= 0) {
                            continue;
                        }
                        else {
                            modPtnIndex -= flag;
                            if (tempAdv > dstUnitMaxAdvantages[atkPtnFlagIndex]) {
                                dstUnitMaxAdvantages[atkPtnFlagIndex] = tempAdv;
                            }
                        }
                    }
                }
            }

            dstAllyPtnIndex = dstPtnIndex;
            dstEnemyIndex = dstEnemy;
            dstAdvantage = maxAdv;
            dstEnemyRemainLife = dstRemainLife;
        }

        private void _CalcMostValuableUnitBattle_OneVsOne(float[] allyValues, float[] enemyValues, bool bGuard, ref int dstAllyIndex, ref int dstEnemyIndex, ref float dstAdvantage, ref int dstEnemyRemainLife) {
            // A plain pairwise search over positions in which ties keep the earliest pair.
            // dstEnemyRemainLife is the chosen target's life after that single attack.
            int allyNum = allyValues.GetLength(0);
            int enemyNum = enemyValues.GetLength(0);

            int dstAlly = 0;
            int dstEnemy = 0;
            int dstRemainLife = Int32.MinValue;

            float maxAdv = float.MinValue;
            for (int allyIndex = 0; allyIndex < allyNum; allyIndex++) {
                for (int enemyIndex = 0; enemyIndex < enemyNum; enemyIndex++) {
                    int tempRemainLife = 0;
                    float tempAdv = _Atk_EvaluateAtk_OneVsOne_Weak(allyIndex, enemyIndex, bGuard, allyValues[allyIndex], enemyValues[enemyIndex], ref tempRemainLife);

                    if (tempAdv > maxAdv) {
                        dstAlly = allyIndex;
                        dstEnemy = enemyIndex;
                        dstRemainLife = tempRemainLife;
                        maxAdv = tempAdv;
                    }
                }
            }

            dstAllyIndex = dstAlly;
            dstEnemyIndex = dstEnemy;
            dstAdvantage = maxAdv;
            dstEnemyRemainLife = dstRemainLife;
        }

        private void _CalcMostValuableUnitBattle_SpecifyEnemy(float[] allyValues, float[] enemyValues, bool bGuard, int enemyIndex, ref int dstAllyPtnIndex, ref float dstAdvantage, ref int dstMinEnemyLife) {
            // Searches attacker subsets against one given target. dstMinEnemyLife is the lowest
            // remaining life over all patterns, including those that fail and report full life.
            // For example, life 5 with patterns totalling 3 and 6 gives -1.
            int allyNum = allyValues.GetLength(0);
            int dstMin = int.MaxValue;

            int dstPtnIndex = 0;
            int dstAllyCount = 0;
            float maxAdv = float.MinValue;

            for (int ptnIndex = 0, ptnMaxIndex = (int)Mathf.Pow(2, allyNum); ptnIndex < ptnMaxIndex; ptnIndex++) {

                int tempRemainLife = 0;
                int tempAllyCount = 0;
                float tempAdv = _Atk_EvaluateAtkPattern(ptnIndex, enemyIndex, bGuard, enemyValues[enemyIndex], allyValues, ref tempRemainLife, ref tempAllyCount, true);

                if (dstMin > tempRemainLife) {
                    dstMin = tempRemainLife;
                }

                if (tempAdv > maxAdv) {
                    dstPtnIndex = ptnIndex;
                    maxAdv = tempAdv;
                    dstAllyCount = tempAllyCount;
                }
                // 人数による比較
                else if (tempAdv == maxAdv && tempAllyCount < dstAllyCount) {
                    dstPtnIndex = ptnIndex;
                    dstAllyCount = tempAllyCount;
                }
            }

            dstAllyPtnIndex = dstPtnIndex;
            dstAdvantage = maxAdv;
            dstMinEnemyLife = dstMin;
        }

        /// <summary>
        /// 相手フィールド上のユニット攻撃力だけで相打ちを取った場合のゲーム終了までの残り合計量.
        /// </summary>
        private int _CalcRemainLimit_AppliedCheck() {
            // Class life minus the summed attack of every opponent unit; for example, 20 life
            // against 4 + 5 attack leaves 11. Callers use it as a safety margin.
            int attackSum = 0;
            foreach (BattleCardBase unit in OPPONENT.InPlayCards) {
                if (unit.IsUnit) {
                    attackSum += unit.Atk;
                }
            }
            return ALLY.Class.Life - attackSum;
        }

        /// <summary>
        /// 場のユニットの攻撃で相手クラスの体力を削り切れるかどうか
        /// </summary>
        private bool _CanBurnDown() {
            // Sums the attack of attackable units that survive the pre-engage damage, each reduced
            // by the pre-engage debuff and floored at 0. True when the sum reaches the opponent
            // class life. For example, attacks 4 and 3 with debuff 1 give 5 against life 5, which
            // is true.
            int atkSum = 0;

            int preEngageDamage = paramQuery.Tag_EngagePreDamage();
            int preEngageDebuff = paramQuery.Tag_EngagePreDebuff();

            foreach(BattleCardBase ally in ALLY.InPlayCards) {
                if (ally.IsUnit && ally.Attackable && ally.Life > preEngageDamage) {
                    int actorAtk = ally.Atk > preEngageDebuff ? ally.Atk - preEngageDebuff : 0;
                    atkSum += actorAtk;
                }
            }
            AILog("BurnDown", "allyAtkSum:" + atkSum + " enemyLife:" + OPPONENT.Class.Life, DebugManager.LOG_LEVEL.NORMAL);
            return atkSum >= OPPONENT.Class.Life;
        }

        /// <summary>
        /// 守護ユニットで敵ユニットの攻撃を受けきれるかどうか
        /// </summary>
        private bool _CanGuardAttack() {
            // Asks whether one AI guard unit could deal with the opponent's units.
            BattleCardBase minEnemyAtkCard = null;
            float minEnemyAtk = float.MaxValue;
            int enemyUnitCount = 0;

            foreach (BattleCardBase enemy in OPPONENT.InPlayCards) {
                if (enemy.IsUnit) {
                    if (enemy.Atk < minEnemyAtk) {
                        minEnemyAtkCard = enemy;
                        minEnemyAtk = enemy.Atk;
                    }
                    enemyUnitCount++;
                }
            }

            // With no opponent units there is nothing to block.
            if (enemyUnitCount <= 0) return true;
            // With several attackers, if even the weakest could finish the class, no guard is
            // enough.
            if (enemyUnitCount > 1 && minEnemyAtk >= ALLY.Class.Life) return false;

            // 場数チェック
            foreach (BattleCardBase ally in ALLY.InPlayCards) {
                if (ally.IsUnit == false || ally.IsGuard == false) continue;
                
                // With several attackers, the guard, ignoring the weakest, must still be alive
                // before each other unit and strong enough to destroy it, taking its attack each
                // time. For example, a guard 4/6 against 3/4 and 2/3: 6 > 0 and 4 >= 4 leaves life
                // 3, then 3 > 0 and 4 >= 3, so true.
                if (enemyUnitCount > 1) {
                    int checkLife = ally.Life;
                    bool checkResult = true;
                    
                    foreach (BattleCardBase unit in OPPONENT.InPlayCards) {
                        if (!unit.IsUnit) continue;
                        if (minEnemyAtkCard == unit) continue;

                        if (checkLife <= 0 || ally.Atk < unit.Life) {
                            checkResult = false;
                            break;
                        }

                        checkLife -= unit.Atk;
                    }

                    if (checkResult) {
                        return true;
                    }
                }
                else {
                    // With a single attacker, the guard only needs attack at least equal to its
                    // life.
                    if (ally.Atk >= minEnemyAtkCard.Life) {
                        return true;
                    }
                }
            }

            return false;
        }

        // [DEPRECATED]
        private bool _CanBurnDown_Obsolete() {
            if (OPPONENT.EvolCount > 0) {
                return false;
            }

            // 敵最高攻撃力を求める
            int enemyMaxAtk = int.MinValue;
            foreach (BattleCardBase enemy in OPPONENT.InPlayCards) {
                if (enemy.IsUnit && enemy.Atk > enemyMaxAtk) {
                    enemyMaxAtk = enemy.Atk;
                }
            }

            // 攻撃力を足していく
            int atkSum = 0;
            foreach (BattleCardBase ally in ALLY.InPlayCards) {
                if (ally.IsUnit) {
                    if (ally.Life > enemyMaxAtk) {
                        atkSum += ally.Atk;
                    }
                    if (ally.Attackable) {
                        atkSum += ally.Atk;
                    }
                }
            }

            return atkSum >= OPPONENT.Class.Life;
        }


        /// <summary>
        /// 評価値が最小の味方を選ぶ
        /// </summary>
        private int _CalcMinAlly(float[] allyValues) {
            float dstAtk = Single.MaxValue;
            int dstIndex = -1;
            int allyNum = allyValues.GetLength(0);

            for (int i = 0; i < allyNum; i++) {
                if (allyValues[i] < 0) continue;
                if (dstAtk > allyValues[i]) {
                    dstAtk = allyValues[i];
                    dstIndex = i;
                }
            }

            return dstIndex;
        }

        /// <summary>
        /// クラスを攻撃できる味方のうち評価値が最小のものを選ぶ
        /// </summary>
        private int _CalcMinClassAttackableAlly(float[] allyValues) {
            // Returns the position of the lowest non-negative value among units that may attack
            // the class and have attack above 0, or -1 when there is none.
            float dstAtk = Single.MaxValue;
            int dstIndex = -1;
            int allyNum = allyValues.GetLength(0);

            for (int i = 0; i < allyNum; i++) {
                if (allyValues[i] < 0) continue;

                BattleCardBase cardTemp = ALLY.InPlayCards.ElementAt(i);

                if (cardTemp.IsCantAttackClass) continue;
                else if (cardTemp.Atk <= 0) continue;

                if (dstAtk > allyValues[i]) {
                    dstAtk = allyValues[i];
                    dstIndex = i;
                }
            }

            return dstIndex;
        }

        /// <summary>
        /// フィールドアドバンテージを計算する
        /// </summary>
        public float CalcFieldAdvantage() {
            // The sum of positive styled battle values on the AI's field minus the same sum for
            // the opponent. For example, 9 + 4 against 6 gives 7. Negative values are left out
            // rather than lowering a side's total.
            float allyValue = 0;

            foreach (BattleCardBase card in ALLY.InPlayCards) {
                float unitValue = Atk_EvaluateBattleCard(card, null, true);

                // 正の評価値のみ加算
                if (unitValue > 0) {
                    allyValue += unitValue;
                }
            }

            float enemyValue = 0f;

            foreach (BattleCardBase card in OPPONENT.InPlayCards) {
                float unitValue = Atk_EvaluateBattleCard(card, null, true);

                // 正の評価値のみ加算
                if (unitValue > 0) {
                    enemyValue += unitValue;
                }
            }

            return allyValue - enemyValue;
        }

        /// <summary>
        /// 場に出す行動を取った後の空きスペース数を計算する
        /// </summary>
        public int GetAllySpaceNum() {
            // Five unit slots minus current field units and reserved fill space; for example, 3
            // units with 1 reserved leaves 1.
            return INPLAY_CARD_LIMIT - ALLY.InPlayCards.Count() - paramQuery.GetFillSpaceSum();
        }

        #region プレイ行動行動の計算
        /// <summary>
        /// 手札のプレイを判定して実行する.
        /// </summary>
        private IEnumerator BattleAI_HandPlay() {
            // Decides one play on this pass, or a reason not to play. It picks the best hand
            // subset and its order, tries a playout, re-sorts, then passes the skip rules,
            // space-driven instant attacks and the simulation check before queuing the first card.
            int allyNum = ALLY.InPlayCards.Count();
            int enemyNum = OPPONENT.InPlayCards.Count();
            float[] allyValues = new float[allyNum];
            float[] enemyValues = new float[enemyNum];
            float allyValueMax = -1f;
            float enemyValueMax = -1f;
            int mostValuableEnemyIndex = -1;
            bool bGuard = false;
            float mostValuableEnemyAdvantage = float.MinValue; // 優先撃破対象への最高アドバンテージ
            int mostValuableEnemyRemainLife = 0; // 残存体力

            // An empty hand ends the method with no play.
            if (ALLY.HandCardList.Count <= 0) {
                AILog("HandPlay", "cannot", DebugManager.LOG_LEVEL.NORMAL);
                cr_isOprPlay = false;
                yield break;
            }

            // Field values and the most valuable enemy are computed before the hand search.
            allyValueMax = _EvaluateAllyFieldUnits(ref allyValues, true);
            enemyValueMax = _EvaluateEnemyFieldUnits(ref enemyValues, ref bGuard, ref mostValuableEnemyIndex, true, true);
            AILog("HandPlay", "allyValue:" + allyValueMax + " enemyValueMax:" + enemyValueMax, DebugManager.LOG_LEVEL.NORMAL);

            int dstAtkPtnIndex = -1;

            if (mostValuableEnemyIndex >= 0) {
                // 優先撃破対象の残存体力を算出
                mostValuableEnemyRemainLife = OPPONENT.InPlayCards.ElementAt(mostValuableEnemyIndex).Life;
            }

            if (allyValueMax >= 0 && mostValuableEnemyIndex >= 0) {
                _CalcMostValuableUnitBattle_SpecifyEnemy(allyValues, enemyValues, bGuard, mostValuableEnemyIndex, ref dstAtkPtnIndex, ref mostValuableEnemyAdvantage, ref mostValuableEnemyRemainLife);
            }
            AILog("HandPlay", "優先撃破対象:" + mostValuableEnemyIndex + " 残体力:" + mostValuableEnemyRemainLife + " Adv:" + mostValuableEnemyAdvantage, DebugManager.LOG_LEVEL.NORMAL);

            // 手札評価
            int playHandPtnIndex = -1;
            float playValueNormal = 0;

            // Also sets side results that the steps below read: playOutPlan, isPlayOutAct,
            // evoUnitOnPlayOut and isInstantAttackCarryOut.
            playHandPtnIndex = CalcMostValuableHandPtn(ref playValueNormal);
            List<int> priorityList = new List<int>();

            // シュミレーション過程でプレイ判定
            if (playHandPtnIndex > 0) {
                // Pattern 0 is the empty set and -1 means no pattern, so only a positive index
                // gives a list of hand positions.
                ConvertHandPtnIndexToList(playHandPtnIndex, priorityList);

                // 並び替えスクリプトトークンによる判定
                bool isSortBySimulationExist = false;
                bool isSorted = false;
                List<BattleCardBase> inplayCards = ALLY.InPlayCards.ToList();
                AIScriptTokenArgType argType = AIScriptTokenArgType.NONE;
                // A field card with a simulation sort tag may reorder the list by simulating its
                // permutations. The first tag that yields a positive result ends the scan.
                for (var index = 0; index < allyNum; index++) {
                    isSortBySimulationExist = paramQuery.Tag_SortBySimulation(inplayCards[index], priorityList, ref argType);
                    if (isSortBySimulationExist) {
                        // 並び替えスクリプトトークン
                        priorityList = GetSortedPlayPtn(priorityList, argType, ref isSorted);

                        if (isSorted)
                        {
                            break;
                        }
                    }
                }

                // シミュレーショントークンが存在しない場合は通常の並び替え
                if (isSortBySimulationExist == false || isSorted == false) {
                    // 通常の並び替え
                    this.PrioritySortHand(priorityList);
                }
            }

            // プレイアウト..
            if (playOutPlan != null) {
                // The playout plan's hand positions are turned into card references for the
                // simulation.
                List<BattleCardBase> playoutPlayPlan = new List<BattleCardBase>();
                int planIndex = 0;
                while (planIndex < playOutPlan.Count) {
                    playoutPlayPlan.Add(ALLY.HandCardList[playOutPlan[planIndex]]);

                    planIndex++;
                }

                // Cleared first, because the simulation writes this field only on success.
                cr_playoutActionSequence = null;
                yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SimulatePlayoutPlan(
                    new BattlePlayerPair(this.ALLY, this.OPPONENT), playoutPlayPlan));

                if (cr_playoutActionSequence != null && cr_playoutActionSequence.Count > 0) {
                    // プレイアウトするかどうかを判定している.
                    AIPlayOutAction firstAction = cr_playoutActionSequence[0];
                    // Only the first step is queued; later steps are planned again on the
                    // following passes.
                    if (OprPlayOutAction(firstAction)) {
                        cr_isOprPlay = true;
                        yield break;
                    }
                }
            }

            // プレイが存在しないならば終了
            if (priorityList.Count <= 0) {
                // Nothing to play, so the pass goes on to the other steps.
                cr_isOprPlay = false;
                yield break;
            }

            // After the final re-sort, the order becomes bestPlayPtn, which the simulations later
            // on this pass read as the planned play order.
            _ResortPlayPtn(ref priorityList);
            for (int priorityIndex = 0; priorityIndex < priorityList.Count; priorityIndex++) {
                this.bestPlayPtn.Add(priorityList.ElementAt(priorityIndex));
            }

            float playPriority = 0f;
            // playPriority receives the priority bonus of the chosen card, which the skip checks
            // compare against.
            BattleCardBase priorityCard = GetPriorCard(priorityList, ref playPriority);

            // No movable card was found, or a heal card was held back because no ally is damaged.
            if (priorityCard == null) {
                cr_isOprPlay = false;

                yield break;
            }

            // Number of units that can still attack, used to decide whether a turn-start attack is
            // possible.
            int allyAttackerCount = ALLY.InPlayCards.Count(unit => unit.IsUnit && unit.Attackable);

            // プレイスキップとその他の制約
            if (!isLockPlaySkip) {

                // ターンスタートアタックを優先して行い, エネミーのユニットを行動不能にする
                if (allyAttackerCount > 0) {
                    // If a unit's turn-start attack priority is at least the play's, the play is
                    // skipped and the limit is lowered so that BattleAI_TurnStartAttack can act on
                    // this same pass.
                    foreach (var card in ALLY.InPlayCards) {
                        if (card.IsUnit && card.Attackable) {
                            float attackPriority = 0f;
                            if (paramQuery.Tag_TurnStartAttack(card, ref attackPriority) && attackPriority >= playPriority) {
                                // 先行攻撃した方が良いのでスキップして先行攻撃
                                this.turnStartAttackLimit = playPriority;
                                isPlayedSkip = true;
                                cr_isOprPlay = false;
                                yield break;
                            }
                        }
                    }
                }

                BattleCardBase skillTarget = null;
                // A candidate-skip tag names a skill target, and the play waits while that target
                // can still attack.
                if (paramQuery.Tag_CandidateSkip(priorityCard, ref skillTarget)) {
                    if (skillTarget.Attackable) {
                        isPlayedSkip = true;
                        cr_isOprPlay = false;
                        yield break;
                    }
                }


                // A play-skip tag holds the play back and may record through isPlaySkipWithEvo
                // that an evolution should come first.
                if (paramQuery.Tag_PlaySkip(priorityCard, priorityList, ref isPlaySkipWithEvo)) {
                    isPlayedSkip = true;
                    cr_isOprPlay = false;
                    yield break;
                }

                // プレイを後にすることで敵のメリットを得るスキップ処理
                if (paramQuery.Tag_PlaySkipEnemy(priorityCard)) {
                    // The play is held so the opponent-side benefit tag can apply; the pass moves
                    // on to the attack steps.
                    isPlayedSkip = true;

                    cr_isOprPlay = false;
                    yield break;
                }

                // フィールド上の敵ユニットで進化前にプレイしたいカードを判定
                int enemyInplayCount = OPPONENT.ClassAndInPlayCardList.Count;

                // クラス以外の敵フィールド上のユニット
                int index = 1;
                // Any opponent or ally field card tagged break-before-play pauses play on this
                // pass, so the attack logic acts first.
                while (index < enemyInplayCount) {
                    BattleCardBase enemyInplayTemp = OPPONENT.ClassAndInPlayCardList[index];
                    if (paramQuery.Tag_BreakBeforePlay(enemyInplayTemp)) {
                        isBreakBeforePlay = true;
                        cr_isOprPlay = false;
                        yield break;
                    }

                    index++;
                }

                // クラス以外の味方フィールド上のユニット
                int allyInplayCount = ALLY.ClassAndInPlayCardList.Count;
                index = 1;
                while (index < allyInplayCount) {
                    BattleCardBase allyInplayTemp = ALLY.ClassAndInPlayCardList[index];
                    if (paramQuery.Tag_BreakBeforePlay(allyInplayTemp)) {
                        isBreakBeforePlay = true;
                        cr_isOprPlay = false;
                        yield break;
                    }

                    index++;
                }
            }

            // スペースに余裕がある場合の行動...
            if (spareSpace > 0) {
                // 死霊術の発動条件を満たしたい...
                bool isNecro = this.paramQuery.IsNecroCard(priorityCard);
                // With free space, a necromancy card whose cost exceeds the graveyard and which
                // gains from necromancy is held. The planned instant attack is made first if one
                // exists; otherwise the play is skipped unless the skip is locked.
                if (isNecro) {
                    int grave = ALLY.CemeteryList.Count;
                    int necroCost = paramQuery.GetNecromanceCost(priorityCard);
                    if (necroCost > grave && paramQuery.GetNecroBonus(priorityCard, priorityList) > 0) {
                        // Attacking first is preferred over skipping when an instant-attack pair
                        // was found.
                        if (instantAttacker != null && instantAttackTarget != null) {
                            OprAttack(instantAttacker, instantAttackTarget);
                            cr_isOprPlay = true;
                            yield break;
                        }

                        // 攻撃できない場合はプレイをスキップする
                        if (!isLockPlaySkip) {
                            isPlayedSkip = true;
                            cr_isOprPlay = false;
                            yield break;
                        }
                    }
                }

                // インスタントアタックを実行する設定ならプレイ前に攻撃する
                if (instantAttacker != null && instantAttackTarget != null && isInstantAttackCarryOut) {
                    // isInstantAttackCarryOut is set when playing the chosen card and its tokens
                    // would fill the field.
                    OprAttack(instantAttacker, instantAttackTarget);
                    cr_isOprPlay = true;
                    yield break;
                }
            }


            int evalSimuArg = 0;
            if (paramQuery.Tag_EvalSimulation(priorityCard, ref evalSimuArg, null)) {
                // フォロワーは5枚で出せなくする.
                if (!priorityCard.IsUnit || allyNum < 5) {
                    // Under the evaluation-simulation tag, the card is played only if its best
                    // simulated result with an attackable ally as target beats the no-play
                    // simulation plus the tag argument. For example, no-play 10 with argument 2
                    // needs more than 12. Units are not checked this way when five units are on
                    // the field.
                    BattlePlayerPair sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);
                    float maxValueWithTag = float.MinValue;
                    float maxValueWithoutTag = float.MinValue;
                    float criterion = 0f;

                    // 場にカードがある場合のみ評価する．
                    if (allyNum > 0) {
                        int index = 0;
                        List<BattleCardBase> inplayCards = ALLY.InPlayCards.ToList();
                        for (; index < allyNum; index++) {
                            BattleCardBase target = inplayCards[index];
                            if (!target.Attackable) {
                                continue;
                            }
                            // Each attackable ally is tried as the target, and the best value is
                            // kept.
                            yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTarget(sourcePair, priorityCard, target, UseEvoPenaltyType.DO_NOT_USE, false, false));
                            if (battleSimulator.Cr_MaxFieldValue > maxValueWithTag) {
                                maxValueWithTag = battleSimulator.Cr_MaxFieldValue;
                            }
                        }

                        battleSimulator.CloneGameField(sourcePair);
                        // The no-play baseline uses this turn's evolution permission.
                        yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulate(this.isEvoPermissionOnSimu, UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD));

                        if (battleSimulator.Cr_FirstAttacker == null) {
                            battleSimulator.Cr_MaxFieldValue = battleSimulator.EvaluateCurField();
                        }
                        // The same resource bonus is added, so both sides of the comparison are
                        // measured alike.
                        battleSimulator.Cr_MaxFieldValue += paramQuery.CalculateOutFieldResourceBonus(sourcePair, 1);
                        maxValueWithoutTag = battleSimulator.Cr_MaxFieldValue;

                        // 一手先のプレイも加味して値決めをする
                        criterion = maxValueWithoutTag + evalSimuArg;
                        if (maxValueWithTag <= criterion) {
                            cr_isOprPlay = false;
                            yield break;
                        }
                    }
                }
            }


            // プレイカードの指定
            if (!priorityCard.Movable(true)) {
                // A card that cannot be moved right now is not played.
                cr_isOprPlay = false;
                yield break;
            }

            // 動かす操作の記録
            int playCardIndex = ALLY.HandCardList.IndexOf(priorityCard);
            AILog("HandPlay", "PtnIndex: " + playHandPtnIndex + " handIndex:" + playCardIndex, DebugManager.LOG_LEVEL.NORMAL);
            // The whole priority list is passed along for emote evaluation.
            OprPlay(priorityCard, priorityList);
            cr_isOprPlay = true;
        }

        public BattleCardBase GetPriorCard(List<int> priorityList, ref float priority) {
            // 手札情報
            if (priorityList.Count <= 0) {
                return null;
            }

            // 整列されたプレイ優先度リスト.
            BattleCardBase priorCard = null;
            // Takes the first card in priority order that can move: spells are checked with
            // Movable(true), other cards with BaseMovable.
            foreach (int ptnNum in priorityList) {
                BattleCardBase card = ALLY.HandCardList[ptnNum];

                bool isMovable = false;
                if (card is SpellBattleCard) {
                    isMovable = card.Movable(true);
                }
                else {
                    isMovable = card.BaseMovable;
                }


                if (isMovable) {
                    // priority is written only when a card is found.
                    priority = EvaluateHandPriority(ptnNum, priorityList);
                    priorCard = card;
                    break;
                }
                else {
                    AILog("GetPrior", "card in not movable!!:" + card.BaseParameter.BaseCardId, DebugManager.LOG_LEVEL.NORMAL);
                }
            }

            if (priorCard == null) {
                return null;
            }
            // 回復効果を持っているかどうかだけ判定
            IEnumerable<SkillBase> heals = priorCard.Skills.TakeWhile(s => s is Skill_heal);

            // TakeWhile keeps only the heal skills at the front of the skill list, so a heal
            // placed after another skill is not examined.
            if (heals.Count() > 0) {
                foreach (SkillBase skill in heals) {
                    // For a heal aimed at units, the card is played only if some field card is
                    // below its max life. Otherwise, with free space and no skip lock, the play is
                    // skipped on this pass and null is returned.
                    if (skill.ApplyCardFilterList.Any(s => s is SkillUnitFilter || s is SkillUnitAndClassFilter)) {
                        bool existDamaged = false;
                        foreach (BattleCardBase ally in ALLY.InPlayCards) {
                            int normalLife = ally.MaxLife;
                            if (ally.Life < normalLife) {
                                existDamaged = true;
                                break;
                            }
                        }

                        if (existDamaged) {
                            return priorCard;
                        }
                        else {
                            if (this.spareSpace > 0 && !isLockPlaySkip) {
                                isPlayedSkip = true;
                                return null;
                            }
                            else {
                                return priorCard;
                            }
                        }
                    }
                }
            }
            return priorCard;
        }

        /// <summary>
        /// ハンドパターンを総当りで判定してベストなパターンを特定する．
        /// </summary>
        public int CalcMostValuableHandPtn(ref float dstValue) {
            // Searches every hand subset. Each is sorted by priority, checked for affordability,
            // scored per card, given its best token and instant-attack combination, and checked
            // for playout; the bitmask index of the top total is returned.
            int handCount = ALLY.HandCardList.Count;

            // ハンドの組み合わせのパターン数
            int handPtnNum = (int)Mathf.Pow(2, handCount);
            // Logs the number of subsets and the hand size.
            AILog("HandPlay", "handPtnNum: " + handPtnNum + " handNum:" + handCount, DebugManager.LOG_LEVEL.NORMAL);

            int dstIndex = -1; // 最強手札パターンのindex
            List<BattleCardBase> dstTokens = null; // 最強手札パターンで展開するトークン
            BattleCardBase dstPriorCard = null; // 最強手札パターンの先頭カード
            float maxValue = float.MinValue; // 最強アドバンテージ値
            float priorityValue = 0; // 最強パターンの行動優先度
            // useCount is the free slot count including the class slot: 6 minus the
            // class-and-field count minus reserved fill space.
            int useCount = 6 - ALLY.ClassAndInPlayCardList.Count - paramQuery.GetFillSpaceSum(); // プレイで埋まったスロット優先検討数
            int playoutKillValue = 0;
            List<int> playoutList = new List<int>();
            // sumEnemyElement is the free unit slots, 5 minus the units on the field; for example,
            // 3 units leave 2.
            int sumEnemyElement = 5 - ALLY.InPlayCards.Count();
            int enemyElement = sumEnemyElement;
            List<int> handList = new List<int>();
            AIMathematicsLibrary mathLib = new AIMathematicsLibrary();
            // 2^n subsets: a hand of 8 gives 256 patterns, each sorted and scored.
            for (int handPtnIndex = 0; handPtnIndex < handPtnNum; handPtnIndex++) {
                this.ConvertHandPtnIndexToList(handPtnIndex, handList);

                // 優先度をセットして並び替える
                this.PrioritySortHand(handList);

                // プレイ判定
                if (!CheckPlayConditon(handList, ALLY.Pp)) {
                    continue;
                }

                // 並び替え完了したまとまりの先頭を取る
                BattleCardBase priorCard = null;
                if (handList.Count > 0) {
                    int priorCardIndex = handList[0];
                    priorCard = ALLY.HandCardList[priorCardIndex];
                    // A pattern whose first card cannot move is dropped.
                    if (!priorCard.BaseMovable) {
                        // 移動できないカードが先頭なら切る
                        continue;
                    }
                }

                // 通常評価
                // パターン別の追加利得を求める
                float evalValueAllyNormal = EvaluateHandPtn_Normal(handList);

                // ハンドパターンでの最高評価値に加算
                evalValueAllyNormal += paramQuery.GetPlayptnBonus(handList);
                evalValueAllyNormal += styleQuery.GetPlayptnBonus(handList);

                // リスクペナルティ.
                evalValueAllyNormal *= paramQuery.CalcExecutedRiskPenalty(handList);

                // ハンドパターンの軽減用に使用
                bool isPlayNecroCardInHandPattern = ALLY.HandCardList.Any(card => handList.Contains(ALLY.HandCardList.IndexOf(card)) && paramQuery.IsNecroCard(card));
                // needSpace is the shortfall beyond useCount. Playout damage is estimated only
                // when it is 0.
                int requireSpace = paramQuery.CalcHandPtnSpaceCost(handList, isPlayNecroCardInHandPattern);
                // 必要空間から最大許容空間を引く 
                int needSpace = Mathf.Max(requireSpace - useCount, 0);

                // インスタントアタックの排出優先性を判定する
                enemyElement = sumEnemyElement;
                int tokenIndex = 0;
                List<BattleCardBase> playParallelTokens = new List<BattleCardBase>();
                List<Tuple<int, List<BattleCardBase>>> tokenGroups = new List<Tuple<int, List<BattleCardBase>>>();
                List<BattleCardBase> tokens = new List<BattleCardBase>();
                List<BattleCardBase> tempMaxTokens = null;

                // 順次的に割り振る
                if (enemyElement > 0) {
                    // Walks the pattern in order, filling the free slots: each non-spell card
                    // takes one, then its fanfare or play tokens take slots. Tokens that do not
                    // fit go to the overflow list and the walk stops. For example, with 2 free
                    // slots and a unit making 2 tokens, the unit uses 1, one token fills the last
                    // slot and the other overflows.
                    for (int i = 0; i < handList.Count; i++) {
                        if (enemyElement <= 0) break;
                        tokenIndex++;
                        int cardIndex = handList[i];
                        BattleCardBase unitCard = ALLY.HandCardList[cardIndex];
                        if (!unitCard.IsSpell) {
                            enemyElement--;
                        }

                        List<int> playValueBonusIDs = paramQuery.GetFanfareOrPlayTokenIds(unitCard, handList);
                        if (playValueBonusIDs.Count <= 0) {
                            continue;
                        }

                        List<BattleCardBase> tokenCandidates = new List<BattleCardBase>();
                        for (int j = 0; j < playValueBonusIDs.Count; j++) {
                            BattleCardBase playTokenCard = this.tokenManager.getTokenFromId(playValueBonusIDs[j], this.IsAllyCard(unitCard));
                            if(playTokenCard == null) {
                                Debug.LogError("CalcMostValuableHandPtn: could not get a token from the tokenPool.");
                            } else {
                                tokenCandidates.Add(playTokenCard);
                            }
                        }

                        if(tokenCandidates.Count > enemyElement) {
                            for (int j = 0; j < enemyElement; j++) {
                                playParallelTokens.Add(tokenCandidates[j]);
                            }

                            for(int j = enemyElement; j < tokenCandidates.Count; j++) {
                                tokens.Add(tokenCandidates[j]);
                            }

                            enemyElement = 0;
                            break;
                        } else {
                            playParallelTokens.AddRange(tokenCandidates);
                            enemyElement -= tokenCandidates.Count;
                        }
                    }
                }

                // remainCost counts the remaining cards after the walk that need space, at most 1
                // each.
                int remainCost = 0;
                int unitPlayingIndex;
                for (unitPlayingIndex = tokenIndex; unitPlayingIndex < handList.Count; unitPlayingIndex++) {
                    int cardIndex = handList[unitPlayingIndex];
                    BattleCardBase unitCard = ALLY.HandCardList[cardIndex];
                    remainCost += Math.Min(paramQuery.GetPlaySpaceNeeds(unitCard, handList, false), 1);
                }

                // tokenCount2 is how many more tokens could fit if instant attacks freed the most
                // slots recorded; for example, a maximum key of 3 and remainCost 1 gives 2.
                int tokenCount2 = (instantAttackDiffs.Count > 0 ? instantAttackDiffs.Keys.Max() : 0) - remainCost;
                // If no more fit, a single group holds only the fitted tokens, keyed by the
                // largest freed-slot count.
                if (tokenCount2 <= 0) {
                    tokenGroups.Add(new Tuple<int, List<BattleCardBase>>{
                        first = instantAttackDiffs.Count > 0 ? instantAttackDiffs.Keys.Max() : 0,
                        second = playParallelTokens,
                    });
                }
                else {
                    // Otherwise overflow tokens from the remaining cards are gathered, and every
                    // choice of i of them, for i from 0 to tokenCount2, forms a group keyed by
                    // remainCost + i. If the tokens run out first, a final group is keyed by
                    // remainCost plus all of them.
                    for (int unitIndex2 = tokenIndex; unitIndex2 < handList.Count; unitIndex2++) {
                        int cardIndex = handList[unitIndex2];
                        BattleCardBase unitCard = ALLY.HandCardList[cardIndex];
                        List<int> playValueBonusIDs = paramQuery.GetFanfareOrPlayTokenIds(unitCard, handList);
                        for (int j = 0; j < playValueBonusIDs.Count; j++) {
                            BattleCardBase playTokenCard = this.tokenManager.getTokenFromId(playValueBonusIDs[j], this.IsAllyCard(unitCard));
                            if(playTokenCard == null) {
                                Debug.LogError("CalcMostValuableHandPtn: Could not get a token from the tokenPool.");
                            } else {
                                tokens.Add(playTokenCard);
                            }
                        }
                    }

                    for (int i = 0; i <= tokenCount2; i++) {
                        if (i >= tokens.Count) {
                            tokenGroups.Add(new Tuple<int, List<BattleCardBase>>{
                                first = remainCost + tokens.Count,
                                second = playParallelTokens}
                            );
                            playParallelTokens.AddRange(tokens);
                            break;
                        }

                        List<BattleCardBase> tempParallelTokens = new List<BattleCardBase>(playParallelTokens);
                        List<BattleCardBase[]> annexTokenPermutation = mathLib.EnumerateCombinations(tokens, i).ToList();
                        for (int j = 0; j < annexTokenPermutation.Count; j++) {
                            tokenGroups.Add(new Tuple<int, List<BattleCardBase>> {
                                first = remainCost + i,
                                second = tempParallelTokens.Concat(annexTokenPermutation[j].ToList()).ToList()
                            });
                        }
                    }
                }

                float maxTokenPlayValue = float.MinValue;
                float maxTokenScriptEvaluateValue = float.MinValue;

                // Each group scores its tokens as if played and adds the instant-attack difference
                // recorded for its slot key. The best total wins, with ties going to the larger
                // instant-attack difference.
                for (int tokenIndex2 = 0; tokenIndex2 < tokenGroups.Count; tokenIndex2++) {
                    float sumFanfareOrPlayValue = 0;
                    float ignoreScriptEstimation = 0f;
                    int adaptableRemaining = tokenGroups[tokenIndex2].first;
                    List<BattleCardBase> appliedTokensOneHand = tokenGroups[tokenIndex2].second;

                    // 各トークンのプレイ評価を合計する.
                    for(int i = 0; i < appliedTokensOneHand.Count; i++) {
                        BattleCardBase playTokenCard = appliedTokensOneHand[i];
                        sumFanfareOrPlayValue += paramQuery.GetPlayBonus(playTokenCard, handList) + Atk_EvaluateBattleCard(playTokenCard, handList, true) 
                            + (paramQuery.GetBreakBonus(playTokenCard) * 0.75f);
                    }

                    float allyValuePlaying = sumFanfareOrPlayValue;

                    if (adaptableRemaining != 0 && instantAttackDiffs.Count != 0 && instantAttackDiffs.TryGetValue(adaptableRemaining, out ignoreScriptEstimation)) {
                        allyValuePlaying += ignoreScriptEstimation;
                    }

                    if (allyValuePlaying >= maxTokenPlayValue) {
                        if (allyValuePlaying == maxTokenPlayValue) {
                            if (ignoreScriptEstimation > maxTokenScriptEvaluateValue) {
                                maxTokenScriptEvaluateValue = ignoreScriptEstimation;
                                tempMaxTokens = appliedTokensOneHand;
                            }
                        } else {
                            maxTokenPlayValue = allyValuePlaying;
                            maxTokenScriptEvaluateValue = ignoreScriptEstimation;
                            tempMaxTokens = appliedTokensOneHand;
                        }
                    }
                }

                float evalValueAllyPlaying = evalValueAllyNormal + maxTokenPlayValue;
                float instantAttackIgnoreScript = maxTokenScriptEvaluateValue;

                // プレイアウトの判定
                if (paramQuery.IsPlayPtnHasExculdePlayoutSimulation(handList)) {
                    // Patterns containing a card excluded from playout simulation are checked by
                    // CheckPlayOut. A hit adds 1000 and sets isPlayOutAct.
                    if (playOutChecker.CheckPlayOut(paramQuery, ALLY, OPPONENT, handList,
                        ref evoUnitOnPlayOut)) {
                        evalValueAllyPlaying += 1000;
                        isPlayOutAct = true;
                    }
                }
                else if (needSpace <= 0) {
                    // Otherwise, when space suffices, the pattern with the largest prospective
                    // damage, or the shortest on ties, is remembered as the playout candidate.
                    int currentPlayOutDamageProspected = playOutChecker.CalculatePlayOutDamageProspected(paramQuery, ALLY, OPPONENT, handList,
                        this, engagePreDamage, engagePreDebuff);
                    if (currentPlayOutDamageProspected > playoutKillValue) {
                        playoutKillValue = currentPlayOutDamageProspected;
                        playoutList = new List<int>(handList);
                    }
                    else if (currentPlayOutDamageProspected == playoutKillValue && handList.Count < playoutList.Count) {
                        playoutList = new List<int>(handList);
                    }
                }
                
                // A tie needs a strictly larger instant-attack difference to replace the current
                // leader.
                if (evalValueAllyPlaying >= maxValue) {
                    if (evalValueAllyPlaying == maxValue && instantAttackIgnoreScript <= priorityValue) {
                        continue;
                    }
                    maxValue = evalValueAllyPlaying;
                    dstIndex = handPtnIndex;
                    priorityValue = instantAttackIgnoreScript;
                    dstTokens = tempMaxTokens;
                    dstPriorCard = priorCard;
                    // Once isPlayOutAct is set, the first pattern that becomes the leader ends the
                    // search.
                    if (isPlayOutAct) {
                        break;
                    }
                }
            }

            // A playout plan is kept only when its damage reaches the opponent class life.
            if (playoutKillValue >= OPPONENT.Class.Life) {
                this.playOutPlan = playoutList;
            }

            dstValue = maxValue;
            // A best total of 0 or less means no play.
            if (maxValue <= 0f) return -1;

            // 先頭カードのトークン展開後にインスタントアタックを行うかを求める
            if (dstPriorCard != null) {
                // Counts how many leading tokens of the chosen group match the first card's token
                // IDs in order. If those plus the card itself (when not a spell) exceed the free
                // slots, the field would fill, so an attack is made before playing. For example, 1
                // free slot, a unit and 1 matching token give 2 > 1.
                List<int> playValueBonusIDs = paramQuery.GetFanfareOrPlayTokenIds(dstPriorCard, handList);
                if (playValueBonusIDs.Count != 0) {
                    int tokenIndex = 0;
                    for (int i = 0; i < dstTokens.Count; i++) {
                        if (tokenIndex >= playValueBonusIDs.Count || dstTokens[i].CardId != playValueBonusIDs[tokenIndex]) {
                            break;
                        } else {
                            tokenIndex++;
                        }
                    }

                    if (tokenIndex + (dstPriorCard.IsSpell ? 0 : 1) > sumEnemyElement) {
                        // トークンを展開しきると場が埋まるので，プレイ前アタックを行う
                        isInstantAttackCarryOut = true;
                    }
                } else if (sumEnemyElement < 1 && !dstPriorCard.IsSpell) {
                    // トークンがなくてもインスタントアタックを実行する．
                    isInstantAttackCarryOut = true;
                }
            }

            AILog("HandPlay", "【EvaluateHand】 handPtn:" + dstIndex + " value:" + maxValue, DebugManager.LOG_LEVEL.NORMAL);
            return dstIndex;
        }

        /// <summary>
        /// プレイ可能性チェック　コスト・体力・効果
        /// </summary>
        public bool CheckPlayConditon(List<int> handList, int Pp) {
            // PP不足
            int costSum = paramQuery.CalcHandPtnCost(handList, Pp);
            // Rejects a pattern when its cost is above current PP, its life cost reaches the class
            // life (for example 5 at 5 life), a playability tag refuses it, or a one-cost-keep
            // rule applies.
            if (costSum > ALLY.Pp) {
                return false;
            }

            // 体力不足
            int lifeSum = CalcHandPtnLifeCost(handList);
            if (lifeSum >= ALLY.Class.Life)
            {
                return false;
            }

            if (!paramQuery.isHandListPlayable(handList)) {
                return false;
            }

            // 1コストキープ不可能時の処理
            if (CheckOneCostKeep(handList)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 優先順位リストのソート
        /// </summary>
        private void PrioritySortHand(List<int> handList) {
            // Sorts hand positions with PriorityComparer. The log text is built only for AILog.
            IComparer<int> priorityComparer = new PriorityComparer(this, handList);
            handList.Sort(priorityComparer);

            string logText = string.Empty;
            int handIndex = 0;
            foreach (int index in handList) {
                BattleCardBase card = ALLY.HandCardList[index];
                logText = logText + "『" + card.BaseParameter.BaseCardId + "』:" + EvaluateHandPriority(index, handList);
                handIndex++;
            }

            AILog("Priority", "@@" + logText, DebugManager.LOG_LEVEL.NORMAL);
        }

        /// <summary>
        /// ハンドパターンの通常評価
        /// </summary>
        private float EvaluateHandPtn_Normal(IList<int> handList) {
            // Sums the card values for the pattern, subtracts the hand overflow penalty and adds
            // the best evolution value if evolving is available. Returns -1 if any spell scores 0
            // or less, or any card falls below its play limit.
            float OVER_LIMIT_PENALTY_VALUE = 2;
            float evalValue = 0;
            float[] handValues = new float[handList.Count];
            float[] necroValues = new float[handList.Count];

            // カード単体の評価
            for (int handPtnIndex = 0; handPtnIndex < handList.Count; handPtnIndex++) {
                int cardIndex = handList[handPtnIndex];
                handValues[handPtnIndex] = EvaluateHandValue(cardIndex, handList, false);
            }

            // オーバーリミット計算
            int aboveLimit = ALLY.HandCardList.Count;
            // aboveLimit comes back updated; it is the projected hand size used by the evolution
            // penalty below.
            float overLimitPenalty = paramQuery.CalcHandCardOverflowPenalty(handList, OVER_LIMIT_PENALTY_VALUE, ref aboveLimit);
            evalValue -= overLimitPenalty;

            // 進化評価
            if (ALLY.IsEvolve) {
                // bestEvoValue starts at 0, so negative evolution values add nothing.
                float bestEvoValue = 0;
                for (int handPtnIndex = 0; handPtnIndex < handList.Count; handPtnIndex++) {
                    int cardIndex = handList[handPtnIndex];
                    BattleCardBase handCard = ALLY.HandCardList.ElementAt(cardIndex);

                    if (!handCard.IsUnit) continue;

                    int dummySpareArg = 0;
                    // Units whose evolution needs more free slots than GetAllySpaceNum reports are
                    // skipped.
                    if (paramQuery.Tag_EvoSpaceRequired(handCard, ref dummySpareArg) && dummySpareArg > this.GetAllySpaceNum()) {
                        continue;
                    }

                    int bonusHandCount = paramQuery.Get_EvoHandCountBonus(handCard);
                    // A hand above 8 after evolution draws costs 2 per card. For example,
                    // aboveLimit 7 and bonus 3 make 2 over, a penalty of 4.
                    int aboveLimitTotal = bonusHandCount + aboveLimit - 8;
                    float aboveLimitPenalty = Mathf.Max(aboveLimitTotal, 0) * OVER_LIMIT_PENALTY_VALUE;
                    float evoValue = paramQuery.GetEvoBonus(handCard, handList) - aboveLimitPenalty;
                    if (evoValue > bestEvoValue) {
                        bestEvoValue = evoValue;
                    }

                    // 先行進化の評価
                    float immediateEvoArg = 0f;
                    if (paramQuery.Tag_ImmediateEvo(handCard, ref immediateEvoArg)) {
                        float immediateEvoValue = immediateEvoArg - aboveLimitPenalty;
                        if (immediateEvoValue > bestEvoValue) {
                            bestEvoValue = immediateEvoValue;
                        }
                    }

                }

                evalValue += bestEvoValue;
            }

            // カードごとの優先度付き計算
            // 死霊術先行評価
            _CalcMaxNecroBonus(handList, ref necroValues);
            // Necromancy bonuses from _CalcMaxNecroBonus are added per card before the limit
            // checks.
            for (int handPtnIndex = 0; handPtnIndex < handList.Count; handPtnIndex++) {
                float cardValue = handValues[handPtnIndex] + necroValues[handPtnIndex];
                int cardIndex = handList[handPtnIndex];
                BattleCardBase card = ALLY.HandCardList.ElementAt(cardIndex);

                // ※スペルの場合は評価が正でない場合は取り除く
                if (card.IsSpell && cardValue <= 0) {
                    return -1f;
                }

                // プレイ下限評価を下回る場合はパターンなしにする
                if (cardValue < paramQuery.GetPlayLimit(card, handList)) {
                    return -1f;
                }

                evalValue += cardValue;
            }

            return evalValue;
        }

        /// <summary>
        /// 死霊術系がハンドパターンに含まれるかどうか判定する
        /// </summary>
        private bool _IsNecroCard(IList<int> playList) {
            foreach (int cardIndex in playList) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(cardIndex);
                if (paramQuery.IsNecroCard(card)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 実際にプレイするカードの並び替え
        /// </summary>
        private void _ResortPlayPtn(ref List<int> priorityList) {
            // Splits the list by priority bonus: 50 or more at the front, from -50 up to below 50
            // in the middle, and below -50 at the tail.
            List<int> front = new List<int>();
            List<int> middle = new List<int>();
            List<int> tail = new List<int>();

            for (int plLen = priorityList.Count, pIndex = 0; pIndex < plLen; pIndex++) {
                int cardIndex = priorityList[pIndex];
                BattleCardBase card = ALLY.HandCardList[cardIndex];
                float priorBonus = paramQuery.GetPriorityBonus(card, priorityList);
                if (priorBonus >= 50) {
                    front.Add(cardIndex);
                }
                else if (priorBonus >= -50) {
                    middle.Add(cardIndex);
                }
                else {
                    tail.Add(cardIndex);
                }
            }

            // 部分最適で最適化
            int cardNum = ALLY.HandCardList.Count;
            // Per-hand-slot tables of necromancy cost and bonus, graveyard gain and hand-count
            // change, indexed by hand position.
            int[] cardNecromanceCosts = new int[cardNum];
            int[] gravePellets = new int[cardNum];
            float[] cardNecroBonuses = new float[cardNum];
            int[] newHandCards = new int[cardNum];
            for (int cardIndex = 0; cardIndex < cardNum; cardIndex++) {
                BattleCardBase card = ALLY.HandCardList[cardIndex];
                if (paramQuery.IsNecroCard(card)) {
                    cardNecromanceCosts[cardIndex] = paramQuery.GetNecromanceCost(card);
                    cardNecroBonuses[cardIndex] = paramQuery.GetNecroBonus(card, priorityList);
                } else {
                    cardNecromanceCosts[cardIndex] = 0;
                    cardNecroBonuses[cardIndex] = 0f;
                }
                gravePellets[cardIndex] = paramQuery.GetGraveProspects(card, priorityList);
                newHandCards[cardIndex] = paramQuery.Get_HandCountBonus(card);
            }

            // 中間部分の複数プレイを最適化
            if (middle.Count > 1) {
                // Only a middle group of two or more is reordered; otherwise the list keeps the
                // order it came in with.
                int handCount = ALLY.HandCardList.Count;
                int graveCount = ALLY.CemeteryList.Count;
                int priorityCount = front.Count;

                // Front cards are applied first. Their necromancy cost is paid only if the
                // graveyard is strictly larger, their graveyard gains and hand changes are added,
                // and hand size is capped at 9.
                for (int priorityPtnIndex = 0; priorityPtnIndex < priorityCount; priorityPtnIndex++) {
                    int cardIndex = front[priorityPtnIndex];
                    BattleCardBase card = ALLY.HandCardList[cardIndex];
                    bool isNecro = paramQuery.IsNecroCard(card);
                    if (isNecro) {
                        int cost = cardNecromanceCosts[cardIndex];
                        if (graveCount > cost) {
                            graveCount -= cost;
                        }
                    }
                    graveCount += gravePellets[cardIndex];
                    handCount += newHandCards[cardIndex] - 1;
                    if (handCount > 9) {
                        handCount = 9;
                    }
                }

                // 死霊術発生プロスペクトを求める
                float resultValue = float.MinValue;
                int[] dstIndices = null;
                AIMathematicsLibrary mathLibrary = new AIMathematicsLibrary();
                // Every permutation of the middle group is scored: n cards give n! orders, so 4
                // cards give 24.
                List<int[]> enumerateCombinations = mathLibrary.EnumeratePermutations(middle).ToList();
                for (int cIndex = enumerateCombinations.Count, pIndex = 0; pIndex < cIndex; pIndex++) {
                    // 結果保持配列
                    int[] indices = enumerateCombinations[pIndex];

                    int count = indices.Count();

                    // With no front cards, an order whose first card cannot move is dropped.
                    if (front.Count <= 0 && count > 0) {
                        int handPtnIndex = indices[0];
                        if (!ALLY.HandCardList[handPtnIndex].Movable(true)) {
                            continue;
                        }
                    }

                    // 一時変数余裕数・墓地枚数などなど
                    int tempHandCount = handCount;
                    int tempGraveCount = graveCount;
                    float lapResultValue = 0;

                    // 指定順にシミュレーション
                    for (int lapIndex = 0; lapIndex < count; lapIndex++) {
                        int cardIndex = indices[lapIndex];
                        BattleCardBase card = ALLY.HandCardList[cardIndex];
                        bool isNecro = paramQuery.IsNecroCard(card);
                        if (isNecro) {
                            // 墓地を消費
                            int cost = cardNecromanceCosts[cardIndex];
                            // Necromancy pays when the graveyard is large enough (equal suffices
                            // here) and adds its bonus, or -1 when the bonus is negative. An unmet
                            // cost adds nothing.
                            if (tempGraveCount >= cost) {
                                tempGraveCount -= cost;
                                float bonus1 = cardNecroBonuses[cardIndex];
                                if (bonus1 >= 0) {

                                    lapResultValue += bonus1;
                                }
                                else {
                                    lapResultValue -= 1;
                                }
                            }
                        }

                        // 墓地を増やす
                        tempGraveCount += gravePellets[cardIndex];

                        // 手札枚数を更新する
                        tempHandCount += newHandCards[cardIndex] - 1;
                        // A hand above 9 costs 2 per card; for example, 11 scores -4 and resets to
                        // 9.
                        if (tempHandCount > 9) {
                            int overLimitCount = tempHandCount - 9;
                            tempHandCount = 9;
                            lapResultValue -= overLimitCount * 2;
                        }

                    }

                    // 評価をすり合わせて
                    if (lapResultValue > resultValue) {
                        resultValue = lapResultValue;
                        dstIndices = indices;
                    }
                }

                // ソートを保存してすべてを統合
                priorityList.Clear();
                // The list is rebuilt as the front group, the best middle order (or the original
                // middle if none scored), then the tail.
                for (int pIndex = 0; pIndex < priorityCount; pIndex++) {
                    int index = front[pIndex];
                    priorityList.Add(index);
                }
                if (dstIndices != null) {
                    for (int sortIndex = dstIndices.Count(), pIndex = 0; pIndex < sortIndex; pIndex++) {
                        int index = dstIndices[pIndex];
                        priorityList.Add(index);
                    }
                }
                else {
                    for (int sortIndex = middle.Count, pIndex = 0; pIndex < sortIndex; pIndex++) {
                        int index = middle[pIndex];
                        priorityList.Add(index);
                    }
                }
                for (int sortIndex = tail.Count, pIndex = 0; pIndex < sortIndex; pIndex++) {
                    int index = tail[pIndex];
                    priorityList.Add(index);
                }
            }
        }

        /// <summary>
        /// 死霊術のイベントによる最大の点数計算
        /// </summary>
        private float _CalcMaxNecroBonus(IList<int> playList, ref float[] dstValues) {
            // dstValues must have one slot per pattern card; otherwise it is left unchanged and 0
            // is returned.
            if (dstValues.Length != playList.Count) {
                AILog("CalcMaxNecroBonus", "LogicError!", DebugManager.LOG_LEVEL.NORMAL);
                return 0;
            }

            // 消費数
            int sumCost = 0;
            int[] necromanceCosts = new int[playList.Count];
            for (int cardIndex = 0; cardIndex < playList.Count; cardIndex++) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(playList[cardIndex]);
                int cardCostAmount = paramQuery.GetNecromanceCost(card);
                necromanceCosts[cardIndex] = cardCostAmount;
                if (cardCostAmount > 0) {
                    sumCost += cardCostAmount;
                }
            }
            // If the pattern has no necromancy cost, no positive bonus or an empty projected
            // graveyard, the method returns 0 and leaves dstValues untouched.
            if (sumCost <= 0) return 0; // 使用しない

            // 各カードが単体で出したときに発動する死霊術のバフ評価
            float sumNecroBonus = 0;
            float[] necroBonus = new float[playList.Count];
            for (int cardIndex = 0; cardIndex < playList.Count; cardIndex++) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(playList[cardIndex]);
                float cardNecroBonus = paramQuery.GetNecroBonus(card, playList);
                necroBonus[cardIndex] = cardNecroBonus;
                if (cardNecroBonus > 0) {
                    sumNecroBonus += cardNecroBonus;
                }
            }
            if (sumNecroBonus <= 0) return 0; // 使用しない

            // 墓地評価
            int sumSource = 0; // 墓地増加分
            // Graveyard supply is the current graveyard plus the gains from the pattern's
            // non-necromancy cards.
            sumSource = ALLY.CemeteryList.Count();

            // 死霊術を使わないカードを出したときの墓地増加を加算
            for (int cardIndex = 0; cardIndex < playList.Count; cardIndex++) {
                if (necromanceCosts[cardIndex] <= 0) {
                    BattleCardBase card = ALLY.HandCardList.ElementAt(playList[cardIndex]);
                    sumSource += paramQuery.GetGraveProspects(card, playList);
                }
            }

            // 墓地不足
            if (sumSource <= 0) {
                return 0;
            }

            // 死霊術の組み合わせごとのバフ量
            float maxResultValue = 0;
            int dstValue = 0;
            int playLen = playList.Count;
            // Chooses the subset of necromancy bonuses with the highest total whose combined cost
            // fits the supply. For example, supply 4 with costs 2 and 3 and bonuses 3 and 4: both
            // together cost 5 and fail, so the second card alone wins with 4.
            for (int maxPattern = (int)Mathf.Pow(2, playLen), ptn = 0; ptn < maxPattern; ptn++) {
                int modPattern = ptn;
                int maxResultCost = 0;
                float maxLapValue = 0;

                for (int n = 0; n < playLen; n++) {
                    int flag = (int)Mathf.Pow(2, playLen - n - 1);
                    if (modPattern / flag <= 0) {
                        continue;
                    }
                    else {
                        modPattern -= flag;
                        maxResultCost += necromanceCosts[n];
                        maxLapValue += necroBonus[n];
                    }
                }

                // 死霊術で使用するコストが墓地以下ならばOK
                if (maxResultCost <= sumSource && maxLapValue > maxResultValue) {
                    maxResultValue = maxLapValue;
                    dstValue = ptn;
                }
            }

            int maxPlayLen = playList.Count;
            int modDstValue = dstValue;
            // dstValues gets each chosen card's bonus and 0 for every other card.
            for (int i = 0; i < maxPlayLen; i++) {
                int flag = (int)Mathf.Pow(2, maxPlayLen - i - 1);
                if (modDstValue / flag <= 0) {
                    dstValues[i] = 0;
                } else {
                    modDstValue -= flag;
                    dstValues[i] = necroBonus[i];
                }
            }

            return maxResultValue;
        }

        /// <summary>
        /// カード単体のベースのハンド評価値
        /// </summary>
        public float EvaluateHandValue(int handIndex, IList<int> handList, bool isOnBattleSimulate) {
            BattleCardBase card = ALLY.HandCardList[handIndex];
            // The card is scored through its VirtualClone, so the stat-rate tags from both fields
            // are applied to the clone rather than to the hand card itself.
            BattleCardBase deepCloneCard = card.VirtualClone(card.SelfBattlePlayer, card.OpponentBattlePlayer);

            // ハンドカードのプレイで増減する攻防計算
            paramQuery.Tag_PlayptnBaseStatsRate(ALLY.ClassAndInPlayCardList, new List<BattleCardBase> { deepCloneCard }, null);
            paramQuery.Tag_PlayptnBaseStatsRate(OPPONENT.ClassAndInPlayCardList, new List<BattleCardBase> { deepCloneCard }, null);

            return EvaluateHandValue(deepCloneCard, handList, isOnBattleSimulate);
        }

        public float EvaluateHandValue(BattleCardBase card, IList<int> handList, bool isOnBattleSimulate) {
            // Returns 0 when the card's only possible targets are ignored ones.
            if (paramQuery.IsOnlyIgnoreTargetExists(card, handList)) {
                return 0f;
            }
            if (card.IsUnit) {
                // Units score play bonus plus battle value plus three quarters of the break bonus;
                // for example, 2 + 6 + 0.75 * 4 = 11.
                float unitValue = paramQuery.GetPlayBonus(card, handList) + Atk_EvaluateBattleCard(card, handList, true) + paramQuery.GetBreakBonus(card) * 0.75f;
                return unitValue;
            } else if (card.IsSpell) {
                // シナジーのボーナス点を入れておく
                float synergyBonus = 0f;
                // Spells gain 0.3 for each other hand card tagged for synergy, so two such cards
                // add 0.6.
                foreach (BattleCardBase testCard in ALLY.HandCardList) {
                    if (testCard.Equals(card)) continue;
                    if (paramQuery.Tag_Syncro(testCard)) {
                        synergyBonus += SYNCRO_BONUS_RATE;
                    }
                }
                // Removal spells add their banish score unless called during a battle simulation,
                // and score 0 when that score is at or below the loss-limit tag.
                if (paramQuery.IsBanishCard(card)) {
                    float skillScore = 0f;
                    if (!isOnBattleSimulate) {
                        skillScore = paramQuery.EvalBanishCard(card, false, false, handList);

                        // 使う価値のあるスペルかチェック
                        float thresh = float.MinValue;
                        if (paramQuery.Tag_IsBanishLossLimit(card, ref thresh)) {
                            if (skillScore <= thresh) {
                                return 0f;
                            }
                        }
                    }

                    return skillScore + paramQuery.GetPlayBonus(card, handList) + synergyBonus;
                }
                else {
                    return paramQuery.GetPlayBonus(card, handList) + synergyBonus;
                }
            } else {
                // Cards that are neither units nor spells are scored like units.
                float instantValue = paramQuery.GetPlayBonus(card, handList) + Atk_EvaluateBattleCard(card, handList, true) + paramQuery.GetBreakBonus(card) * 0.75f;
                return instantValue;
            }
        }

        /// <summary>
        /// プレイの優先度を評価する
        /// ここにおける優先度とは, 進化・カードの起用の計算の対象となるものではなく, それらを含めたものの全体的な序列の優先度を評価するものである.
        /// </summary>
        public float EvaluateHandPriority(int handIndex, IList<int> playPtn) {
            return paramQuery.GetPriorityBonus(ALLY.HandCardList[handIndex], playPtn);
        }

        /// <summary>
        /// ハンドINDEXをリストに変換する
        /// </summary>
        private void ConvertHandPtnIndexToList(int handPtnIndex, IList<int> dstList) {
            // Bits are read from the top, with the highest bit meaning hand slot 0. For example, 4
            // cards and pattern 6 (binary 0110) give [1, 2]. dstList is cleared first.
            int handNum = ALLY.HandCardList.Count;
            int modToIndex = handPtnIndex;
            dstList.Clear();
            for (int handIndex = 0; handIndex < handNum; handIndex++) {
                int flag = (int)Mathf.Pow(2, handNum - handIndex - 1);
                if (modToIndex / flag <= 0) {
                    continue;
                } else {
                    modToIndex -= flag;
                    dstList.Add(handIndex);
                }
            }
        }
        /// <summary>
        /// ハンドパターンのライフコスト
        /// </summary>
        public int CalcHandPtnLifeCost(IList<int> handList) {
            // Sums the per-card life penalties; CheckPlayConditon rejects a total at or above the
            // class life.
            int totalLifeCost = 0;
            foreach (int handIndex in handList) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(handIndex);
                totalLifeCost += paramQuery.Get_LifePenaltyOnPlay(card);
            }
            return totalLifeCost;
        }

        private int CalcHandPtn_HandNumProspect(IList<int> handList) {
            int sum = ALLY.HandCardList.Count;

            foreach (int cardIndex in handList) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(cardIndex);
                sum += paramQuery.Get_HandCountBonus(card);
            }

            foreach(BattleCardBase card in ALLY.InPlayCards) {
                sum += paramQuery.Get_HandCountBonus(card);
            }

            return sum;
        }

        /// <summary>
        /// ハンドパターンから先行進化できるカードの最大評価を求める
        /// </summary>
        private float GetPlayPtnMaxEvoBonus(IList<int> playPtn) {
            float evoValue = 0;
            foreach (int handIndex in playPtn) {
                BattleCardBase testCard = ALLY.HandCardList.ElementAt(handIndex);
                if (paramQuery.IsAbleEvoCard(testCard)) {
                    float immediateEvoArg = 0f;
                    if (paramQuery.Tag_ImmediateEvo(testCard, ref immediateEvoArg) && immediateEvoArg > evoValue)
                        evoValue = immediateEvoArg;
                }
            }
            return evoValue;
        }

        /// <summary>
        /// 1コストカードをキープすべきかの判定
        /// </summary>
        private bool CheckOneCostKeep(IList<int> handList) {
            // Returns true, rejecting the pattern, when a keep rule wants cheap cards held back
            // and the pattern would spend too many of them.
            int maxOneCostVal = 0;
            foreach (BattleCardBase card in ALLY.HandCardList) {
                int dst = 0;
                if (paramQuery.Tag_OneCostKeep(card, handList, ref dst) && dst > maxOneCostVal) {
                    maxOneCostVal = dst;
                }
            }
            if (maxOneCostVal <= 0) {
                return false;
            }

            // Cheap means a cost of 1 or less.
            int allyForOneCostCount = ALLY.HandCardList.Count(c => c.Cost <= 1);

            int handPtnOneCost = 0;
            foreach (int handIndex in handList) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(handIndex);
                if (card.Cost <= 1) handPtnOneCost++;
            }
            // A pattern without cheap cards never conflicts with the rule.
            if (handPtnOneCost <= 0) {
                return false;
            }

            foreach (int handIndex in handList) {
                BattleCardBase card = ALLY.HandCardList.ElementAt(handIndex);
                int dstMinCost = 0;
                if (paramQuery.Tag_OneCostKeep(card, handList, ref dstMinCost)) {
                    // A tagged card in the pattern lifts the rule once the plays this turn
                    // (pattern size plus plays so far, minus one) reach its minimum. For example,
                    // 2 cards with 1 already played against a minimum of 2 passes.
                    if (handList.Count + playedCount - 1 >= dstMinCost) {
                        return false;
                    }
                }
            }

            // The pattern also passes when the cheap cards left outside it still meet the largest
            // keep value. For example, 3 cheap cards in hand, 1 in the pattern and a value of 2
            // passes.
            if (allyForOneCostCount - handPtnOneCost >= maxOneCostVal) {
                return false;
            }

            return true;
        }

        private void PlotSkillTarget(int playHandPtnIndex) {
            skillTargetPlot.Clear();
        }

        private bool IsSelectableSkillTarget(SkillBase skill, BattleCardBase target) {
            BattlePlayerReadOnlyInfoPair sourcePair = new BattlePlayerReadOnlyInfoPair(ALLY, OPPONENT);
            IEnumerable<BattleCardBase> selectable = skill.GetSelectableCards(sourcePair, new SkillConditionCheckerOption());
            foreach (BattleCardBase testCard in selectable) {
                if (testCard == target) {
                    AILog("SkillTarget", "Selectable:" + target.BaseParameter.BaseCardId, DebugManager.LOG_LEVEL.NORMAL);
                    return true;
                }
            }

            return false;
        }

        private float GetEvoPenalty() {
            // The penalty is 4, halved to 2 from turn 6 while isUsedEvo is false.
            float evolutionPenalty = 4f;

            if (!isUsedEvo && this.TurnCount >= 6) {
                evolutionPenalty /= 2f;
            }
            return evolutionPenalty;
        }
        #endregion

        /// <summary>
        /// 並び替えトークンがある場合の処理
        /// </summary>
        private List<int> GetSortedPlayPtn(List<int> playPtn, AIScriptTokenArgType argType, ref bool isSorted) {
            // Simulates every permutation of the play list with null targets and scores it by the
            // token argument; only ATTACKER_TOTAL_ATTACK produces a score. The highest positive
            // score wins, with ties broken by EvaluateBattlePlayerPair.
            List<int> maxArray = null;
            if (playPtn != null) {
                AIMathematicsLibrary mathLibrary = new AIMathematicsLibrary();
                List<int[]> enumeratePermutations = mathLibrary.EnumeratePermutations(playPtn).ToList();
                int playPatternNum = enumeratePermutations.Count;
                int maxSimuValue = 0;
                int simuValue = 0;
                for (int i = 0; i < playPatternNum; i++) {
                    int[] temp = enumeratePermutations[i];
                    int playNum = temp.Length;
                    var simu = new BattlePlayerPair(this.ALLY, this.OPPONENT);
                    for (int j = 0; j < playNum; j++) {
                        BattleCardBase playCard = ALLY.HandCardList[temp[j]];
                        simu = OperationSimulator.Play(simu, playCard, null);
                    }

                    // 後続プレイ寄与度取得
                    switch (argType) {
                        case AIScriptTokenArgType.ATTACKER_TOTAL_ATTACK:
                            simuValue = paramQuery.EvalAttackerTotalAttack(simu);
                            break;
                        default:
                            break;
                    }

                    if (simuValue > 0 && simuValue >= maxSimuValue) {
                        if (simuValue == maxSimuValue) {
                            float curTrialAdvantage = float.MinValue;
                            float maxTrialAdvantage = float.MinValue;
                            var curTrialSimu = new BattlePlayerPair(this.ALLY, this.OPPONENT);
                            for (int j = 0; j < maxArray.Count; j++) {
                                BattleCardBase maxSimuPlayCard = ALLY.HandCardList[maxArray[j]];
                                curTrialSimu = OperationSimulator.Play(curTrialSimu, maxSimuPlayCard, null);
                            }

                            maxTrialAdvantage = paramQuery.EvaluateBattlePlayerPair(curTrialSimu);
                            curTrialAdvantage = paramQuery.EvaluateBattlePlayerPair(simu);
                            if (curTrialAdvantage > maxTrialAdvantage) {
                                maxSimuValue = simuValue;
                                maxArray = new List<int>(temp);
                            }
                        }
                        else {
                            maxSimuValue = simuValue;
                            maxArray = new List<int>(temp);
                        }
                    }
                }

                // isSorted is set only when a positive score was found; otherwise playPtn is
                // returned unchanged.
                if (maxSimuValue > 0) {
                    isSorted = true;
                }
            }
            return maxArray ?? playPtn;
        }

        /// <summary>
        /// スキル選択によるターゲット選択
        /// </summary>
        private IEnumerator _Cr_SelectSkillTarget(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol) {
            // Started through SelectSkillTarget when a skill needs a target for this AI's card. It
            // chooses one and queues OprTargetSelect, and is_onSelectSkillTarget holds back new
            // decisions until that queued selection runs.
            BattleCardBase selectCard = null;
            _Cr_SkillTarget = null;

            this.is_onSelectSkillTarget = true;

            // Skills that fire on evolution do not wait for a play to be registered.
            bool isEvoSelect = skill.OnWhenEvolveStart != null;

            // The evolution penalty is judged in simulation only when the AI is ahead on the
            // field.
            UseEvoPenaltyType useEvoPenaltyType = CalcFieldAdvantage() > 0 ? UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD : UseEvoPenaltyType.DO_NOT_USE;
            WaitForSeconds wait = new WaitForSeconds(0.2f);
            // Waits in 0.2-second steps until VFX have finished, and keeps waiting while the
            // battle has ended.
            while (true) {
                yield return wait;

                if (m_BtlMgrIns.IsBattleEnd) continue;
                if (!m_BtlMgrIns.VfxMgr.IsEnd) continue;

                break;
            }

            // A target fixed earlier by the playout plan is used when it is selectable, and is
            // then cleared.
            if (_preDecidedTarget != null && selectableCards.Contains(_preDecidedTarget)) {
                selectCard = _preDecidedTarget;

                while (true) {
                    yield return wait;
                    // Waits for _isSetCardReady, which the queued play sets once the play is
                    // registered, unless this is an evolve skill.
                    if (!this._isSetCardReady && !isEvoSelect) {
                        continue;
                    }

                    break;
                }


                OprTargetSelect(actCard, selectCard, paramQuery.IsBanishSkill(skill), isEvol);
                _preDecidedTarget = null;
                yield break;
            }

            // 対象縛り効果はスキル選択対象フィルタの前にやらないと効かない.
            IEnumerable<BattleCardBase> candidatesTemp = selectableCards;
            // The ignore-target tag narrows the candidates only if some remain afterwards.
            if (paramQuery.Tag_IgnoreTarget(actCard, ref candidatesTemp) && candidatesTemp.Count() > 0) {
                selectableCards = candidatesTemp;
            }
            paramQuery.Tag_SpecifyTarget(actCard, ref selectableCards);

            ChoiceAndRandomParam tempChoiceParam = ParamQuery.Tag_ChoiceAndRandom(actCard, null);

            if (tempChoiceParam != null) {
                // Choice-and-random destroy skills are solved by direct field evaluation, and a
                // result skips the rest of the logic.
                this.SimulateChoiceAndRandom(tempChoiceParam, selectableCards, isEvol);

                if (_Cr_SkillTarget != null) {
                    this.OprTargetSelect(actCard, _Cr_SkillTarget, true, isEvol);
                    yield break;
                }
            }

            // If any candidate carries the break-random-select tag, targets are ranked by their
            // simulated value change.
            bool isBreakRandomSelect = selectableCards.Any(card => paramQuery.Tag_BreakRandomSelect(card, null));
            if (isBreakRandomSelect == true) {
                BattleCardBase target = this.SimulateBreakRandomSelect(actCard, selectableCards);
                if (target != null) {
                    this.OprTargetSelect(actCard, target, false, isEvol);
                    yield break;
                }
            }

            // The remaining candidates pass through FilteredCards before the skill-type handling.
            selectableCards = paramQuery.FilteredCards(selectableCards, actCard);

            bool IsBanishSkill = false;

            if (paramQuery.GetLogicLv() == AI_LOGIC_LV.STRONG || paramQuery.GetLogicLv() == AI_LOGIC_LV.MIDDLE) {
                // シュミレートを行う
                if (skill is Skill_powerup || skill is Skill_power_down || skill is Skill_attach_skill) {
                    // STRONG and MIDDLE pick by simulation according to skill type. A later
                    // matching type check overwrites an earlier result.
                    yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTargetWithSimulation(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                    selectCard = _Cr_SkillTarget;
                }

                if (skill is Skill_return_card) {
                    yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTarget_WithSim(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                    selectCard = _Cr_SkillTarget;
                    IsBanishSkill = true;
                }

                if (skill is Skill_destroy) {
                    yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTarget_WithSim(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                    selectCard = _Cr_SkillTarget;
                    IsBanishSkill = true;
                }

                if (skill is Skill_banish) {
                    yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTarget_WithSim(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                    selectCard = _Cr_SkillTarget;
                    IsBanishSkill = true;
                }
                if (skill is Skill_damage) {
                    IsBanishSkill = true;
                    // During a playout, damage goes to the opponent class when it is selectable.
                    if (isPlayOutAct && selectableCards.Any(c => this.IsOpponentCard(c) && c.IsClass)) {
                        selectCard = selectableCards.SingleOrDefault(c => this.IsOpponentCard(c) && c.IsClass);
                    }
                    if (selectCard == null) {
                        yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTargetWithSimulation(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                        selectCard = _Cr_SkillTarget;
                    }
                }

                if (skill is Skill_metamorphose) {
                    IsBanishSkill = true;
                    yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTarget_WithSim(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                    selectCard = _Cr_SkillTarget;
                }

                if (skill is Skill_chant_count_change) {
                    BattlePlayerReadOnlyInfoPair playerInfoPair = new BattlePlayerReadOnlyInfoPair(ALLY, OPPONENT);
                    SkillCollectionBase.SetupOptionValue(skill.OptionValue, playerInfoPair, null, actCard);
                    // For a chant-count change, the net change (gain minus add) is scored per
                    // candidate and the highest is taken.
                    int gainChant = skill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.gain_chant, 0);
                    int addChant = skill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_chant, 0);

                    int dstMaxCandidateIndex = 0;
                    this.paramQuery.CalcMaxSelectChantCountChangeBonus(gainChant - addChant, selectableCards.ToList(), null, ref dstMaxCandidateIndex);
                    selectCard = selectableCards.ElementAt(dstMaxCandidateIndex);
                }

            }

            // Skill_heal: シミュレートでターゲットを特定
            if (skill is Skill_heal) {
                // Heals use simulation at every logic level.
                yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTargetWithSimulation(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                selectCard = _Cr_SkillTarget;
            }

            // Fallback.
            if (selectCard == null) {
                // Any level still without a choice falls back to the general simulation.
                yield return BattleCoroutine.GetInstance().StartCoroutine(this._Cr_SelectSkillTargetWithSimulation(actCard, skill, selectableCards, useEvoPenaltyType, isEvol));
                selectCard = _Cr_SkillTarget;
            }

            // シミュレートでも選べない場合は先頭を選ぶ
            if (selectCard == null) {
                // As a last resort, the first candidate is taken.
                selectCard = selectableCards.ElementAt(0);
            }

            while (true) {
                yield return wait;
                if (!this._isSetCardReady && !isEvoSelect) {
                    continue;
                }

                break;
            }

            OprTargetSelect(actCard, selectCard, IsBanishSkill, isEvol);
        }

        public void SelectSkillTarget(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol) {
            // Entry point for the battle side. It runs the selection as a coroutine and returns at
            // once.
            BattleCoroutine.GetInstance().StartCoroutine(_Cr_SelectSkillTarget(actCard, skill, selectableCards, isEvol));
        }

        /// <summary>
        /// ターゲット選択用のシミュレート.
        /// </summary>
        private IEnumerator _Cr_SelectSkillTarget_WithSim(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, UseEvoPenaltyType useEvoPenaltyType, bool isEvol) {
            // Simulates each target, adjusts the result by skill type and keeps the best in
            // _Cr_SkillTarget. A target whose simulation wins the game is taken at once.
            float BREAK_BONUS_BANISH_RATE = 0.5f;

            // アクションに設定されているオプション値を取得
            BattlePlayerReadOnlyInfoPair playerInfoPair = new BattlePlayerReadOnlyInfoPair(ALLY, OPPONENT);
            SkillCollectionBase.SetupOptionValue(skill.OptionValue, playerInfoPair, null, actCard);

            // シミュレートでターゲットを絞る.
            float maxValue = float.MinValue;
            float maxValueFirstSkill = float.MinValue;
            BattleCardBase maxTarget = null;

            var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);

            foreach (BattleCardBase target in selectableCards) {
                yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTarget(sourcePair, actCard, target, useEvoPenaltyType, isEvol, true));

                // PLAYOUT_VALUE (9999) marks a simulated win.
                if (battleSimulator.Cr_MaxFieldValue >= PLAYOUT_VALUE) {
                    _Cr_SkillTarget = target;
                    yield break;
                }

                // Bounce subtracts the target's bounce bonus. Banish adds half its break bonus.
                // Transform adds half for opponent targets and subtracts half for own ones.
                // Destroy is left unchanged.
                if (skill is Skill_return_card) {
                    // 手札に戻す場合のボーナスを差し引く
                    battleSimulator.Cr_MaxFieldValue -= paramQuery.Tag_GetBounceBonus(target);
                }
                else if (skill is Skill_destroy) {
                    // do nothing
                }
                else if (skill is Skill_banish) {
                    // 消滅でも破壊時修正を入れる
                    battleSimulator.Cr_MaxFieldValue += paramQuery.GetBreakBonus(target) * BREAK_BONUS_BANISH_RATE;
                }
                else if (skill is Skill_metamorphose) {
                    // 変身は対象の所有者によって破壊時修正の符号が異なる.
                    if (IsOpponentCard(target)) {
                        battleSimulator.Cr_MaxFieldValue += paramQuery.GetBreakBonus(target) * BREAK_BONUS_BANISH_RATE;
                    }
                    else {
                        battleSimulator.Cr_MaxFieldValue -= paramQuery.GetBreakBonus(target) * BREAK_BONUS_BANISH_RATE;
                    }
                }

                // Values equal to three decimals are broken by the value of the skill's own step
                // alone.
                if (IsSameValue(battleSimulator.Cr_MaxFieldValue, maxValue)) {
                    if (battleSimulator.Cr_MaxFieldValueFirstSkill > maxValueFirstSkill) {
                        maxValue = battleSimulator.Cr_MaxFieldValue;
                        maxValueFirstSkill = battleSimulator.Cr_MaxFieldValueFirstSkill;
                        maxTarget = target;
                    }
                }
                else if (battleSimulator.Cr_MaxFieldValue > maxValue) {
                    maxValue = battleSimulator.Cr_MaxFieldValue;
                    maxValueFirstSkill = battleSimulator.Cr_MaxFieldValueFirstSkill;
                    maxTarget = target;
                }
            }

            _Cr_SkillTarget = maxTarget;
        }

        /// <summary>
        /// ターゲット選択用のシミュレート.
        /// </summary>
        /// <param name="actCard"></param>
        /// <param name="skill"></param>
        /// <param name="selectableCards"></param>
        /// <param name="useEvoPenaltyType"></param>
        /// <param name="isEvol"></param>
        private IEnumerator _Cr_SelectSkillTargetWithSimulation(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, UseEvoPenaltyType useEvoPenaltyType, bool isEvol) {
            // アクションに設定されているオプション値を取得
            BattlePlayerReadOnlyInfoPair playerInfoPair = new BattlePlayerReadOnlyInfoPair(ALLY, OPPONENT);
            // A heal targets the class when total damage on ally units is below 1 and the class is
            // selectable.
            SkillCollectionBase.SetupOptionValue(skill.OptionValue, playerInfoPair, null, actCard);
            if (skill is Skill_heal) {
                BattleCardBase classUnit = ALLY.Class;
                if (selectableCards.Contains(classUnit) && paramQuery.CalcAllyUnitTotalDamage() < 1) {
                    _Cr_SkillTarget = classUnit;
                    yield break;
                }
            }

            // シミュレートでターゲットを絞る.
            float maxValue = float.MinValue;
            BattleCardBase maxTarget = null;

            var sourcePair = new BattlePlayerPair(this.ALLY, this.OPPONENT);

            // Otherwise each target is simulated, and the first win or the best value is kept. The
            // result is null when there are no targets.
            foreach (BattleCardBase target in selectableCards) {
                yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTarget(sourcePair, actCard, target, useEvoPenaltyType, isEvol, true));
                if (battleSimulator.Cr_MaxFieldValue >= PLAYOUT_VALUE) {
                    this._Cr_SkillTarget = target;
                    yield break;
                }

                if (battleSimulator.Cr_MaxFieldValue > maxValue) {
                    maxValue = battleSimulator.Cr_MaxFieldValue;
                    maxTarget = target;
                }
            }
            _Cr_SkillTarget = maxTarget;
        }

        private IEnumerator SimulateSkillWithTarget(BattlePlayerPair sourcePair, BattleCardBase actCard, BattleCardBase target, UseEvoPenaltyType useEvoPenaltyType, bool isEvol, bool simuNextPlay = true) {
            // Leaves its result in battleSimulator.Cr_MaxFieldValue. That is PLAYOUT_VALUE on a
            // kill; otherwise it is the larger of the best next-play result and this action's own
            // simulated field plus resource bonus, which is also stored as
            // Cr_MaxFieldValueFirstSkill.
            float maxValue = float.MinValue;
            BattlePlayerPair virtualPair = null;
            if (isEvol) {
                virtualPair = OperationSimulator.Evolve(sourcePair, actCard, target);
            }
            else {
                virtualPair = OperationSimulator.Play(sourcePair, actCard, target);
            }
            yield return null;

            if (virtualPair.Opponent.Class.Life <= 0) {
                this.battleSimulator.Cr_MaxFieldValue = PLAYOUT_VALUE;
                yield break;
            }
            // simuNextPlay also simulates the planned next card, and its best result becomes a
            // floor for this result.
            if (simuNextPlay) {
                // 次のプレイも含めてシミュレートする
                yield return BattleCoroutine.GetInstance().StartCoroutine(this.SimulateSkillWithTargetNext(virtualPair, useEvoPenaltyType, isEvol));
                if (battleSimulator.Cr_MaxFieldValue >= PLAYOUT_VALUE)
                {
                    yield break;
                }
                maxValue = battleSimulator.Cr_MaxFieldValue;
            }

            battleSimulator.CloneGameField(virtualPair);
            // 進化の場合は進化攻撃として扱う.
            if (isEvol) {
                // When simulating an evolution, the virtual card is flagged so the simulator
                // treats it as the evolved attacker, and further evolution is not allowed in that
                // run.
                AIVirtualCard evoCard = this.battleSimulator.allyFollowerSequence.Find(c => c.originCard.Index == actCard.Index);
                if (evoCard != null) {
                    evoCard.isUseEvo = true;
                }
            }

            // シミュレータ処理を挟ませる
            yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulate(this.isEvoPermissionOnSimu && !isEvol, useEvoPenaltyType));

            // With no attack found, the current simulated field is evaluated as it stands.
            if (battleSimulator.Cr_FirstAttacker == null) {
                battleSimulator.Cr_MaxFieldValue = battleSimulator.EvaluateCurField();
            }
            battleSimulator.Cr_MaxFieldValue += paramQuery.CalculateOutFieldResourceBonus(virtualPair, 1);
            battleSimulator.Cr_MaxFieldValueFirstSkill = battleSimulator.Cr_MaxFieldValue;

            // For example, an own value of 8 and a next-play value of 10 give 10, with FirstSkill
            // left at 8.
            if (maxValue > battleSimulator.Cr_MaxFieldValue) {
                battleSimulator.Cr_MaxFieldValue = maxValue;
            }
        }

        private IEnumerator SimulateSkillWithTargetNext(BattlePlayerPair virtualPair, UseEvoPenaltyType useEvoPenaltyType, bool isEvol)
        {
            // The result stays float.MinValue unless the next card in bestPlayPtn has a
            // target-select play skill and the AI has at most 3 units; in that case each target is
            // simulated and the best is kept.
            float maxValue = float.MinValue;
            if(bestPlayPtn != null && bestPlayPtn.Count > 0)
            {
                BattleCardBase nextPlayCard = ALLY.HandCardList[bestPlayPtn[0]];
                if (virtualPair.Self.HandCardList.Any(card => card.Index == nextPlayCard.Index))
                {
                    BattleCardBase virtualNextPlayCard = virtualPair.Self.HandCardList.Find(card => card.Index == nextPlayCard.Index);
                    if (ALLY.InPlayCards.Count(card => card.IsUnit) <= 3)
                    {
                        if (virtualNextPlayCard.Skills.CheckWhenPlaySelectTargetSkillCondition)
                        {

                            IEnumerable<BattleCardBase> nextSelectCandidates =  paramQuery.GetSelectSkillTargetCandidates(virtualNextPlayCard, virtualPair);
                            if (nextSelectCandidates != null && nextSelectCandidates.Count() > 0)
                            {
                                var nextSelectCandidatesList = nextSelectCandidates.ToList();
                                int nextIndex = 0;
                                while (nextIndex < nextSelectCandidatesList.Count)
                                {
                                    BattleCardBase nextTarget = nextSelectCandidatesList[nextIndex];
                                    BattlePlayerPair nextVirtualPair = OperationSimulator.Play(virtualPair, virtualNextPlayCard, nextTarget);
                                    yield return null;
                                    if (nextVirtualPair.Opponent.Class.Life <= 0)
                                    {
                                        this.battleSimulator.Cr_MaxFieldValue = PLAYOUT_VALUE;
                                        yield break;
                                    }
                                    this.battleSimulator.CloneGameField(nextVirtualPair);

                                    // シミュレータ処理を挟ませる
                                    yield return BattleCoroutine.GetInstance().StartCoroutine(battleSimulator._CrSimulate(this.isEvoPermissionOnSimu && !isEvol, useEvoPenaltyType));

                                    if (battleSimulator.Cr_FirstAttacker == null)
                                    {
                                        battleSimulator.Cr_MaxFieldValue = battleSimulator.EvaluateCurField();
                                    }

                                    // 今の残りスペース分だけ選択肢を増やす (次プレイを考慮して二つ余分に出す)
                                    int discards = 2;

                                    // The resource bonus uses 2 here, against 1 for the current
                                    // action in SimulateSkillWithTarget.
                                    battleSimulator.Cr_MaxFieldValue += paramQuery.CalculateOutFieldResourceBonus(nextVirtualPair, discards);

                                    if (battleSimulator.Cr_MaxFieldValue > maxValue)
                                    {
                                        maxValue = battleSimulator.Cr_MaxFieldValue;
                                    }

                                    yield return null;

                                    nextIndex++;
                                }

                            }
                        }
                    }
                }
            }
            battleSimulator.Cr_MaxFieldValue = maxValue;
        }

        // 選択とランダム破壊の組み合わせをシミュレートして対象を決める
        private void SimulateChoiceAndRandom(ChoiceAndRandomParam param, IEnumerable<BattleCardBase> selectableCardList, bool isEvol) {
            // Handles cards that destroy both a chosen target and a random one. It assumes the
            // random hit lands on the card whose loss evaluates lowest, then picks the chosen
            // target that gives the best field with both effects applied.
            if (param.SelectSkill != AIScriptTokenArgType.DESTROY && param.RandomSkill != AIScriptTokenArgType.DESTROY) {
                return;
            }

            BattlePlayerPair sourcePair = new BattlePlayerPair(ALLY, OPPONENT);
            battleSimulator.CloneGameField(sourcePair);
            AIVirtualField field = battleSimulator.GetAIVitualField();

            // 最も不利なランダム選択を探す.
            float compVal = float.MaxValue;
            AIVirtualCard tempMinRandomTarget = null;
            foreach (AIVirtualCard card in field.GetCardsFromRange(param.RandomTargetRange, true)) {
                bool dummy;
                float randomApply = card.ApplySkillFromTokenArg(param.RandomSkill, paramQuery);
                float fieldValue = field.EvaluateField(UseEvoPenaltyType.DO_NOT_USE, out dummy) + randomApply;

                // 破壊した時のフィールド全体の評価が低い物を選択する.
                if (compVal > fieldValue) {
                    compVal = fieldValue;
                    tempMinRandomTarget = card;
                }
            }

            // 次に最も利があったスキル選択.
            float compVal2 = float.MinValue;
            BattleCardBase dstSelectTarget = null;
            // For each candidate, a field is taken from GetAIVitualField, the worst random hit and
            // the selected skill are applied, and the result is scored.
            foreach (BattleCardBase selectableCard in selectableCardList) {
                AIVirtualField tempField = battleSimulator.GetAIVitualField();
                List<AIVirtualCard> randomRangeInTemp = tempField.GetCardsFromRange(param.RandomTargetRange, true);
                List<AIVirtualCard> selectRangeInTemp = tempField.GetCardsFromRange(param.SelectTargetRange, true);

                // ランダム対象には先に求めたカードを使用する.
                if (randomRangeInTemp.Count > 0) {
                    AIVirtualCard tempVirtualMinRandomCard = randomRangeInTemp.First(t => t.originCard == tempMinRandomTarget.originCard);
                    tempVirtualMinRandomCard.ApplySkillFromTokenArg(param.RandomSkill, paramQuery);
                }

                // スキルの対象を選択する。
                AIVirtualCard selectTarget = selectRangeInTemp.FirstOrDefault(t => t.originCard == selectableCard);

                // スキルを適用する.
                if (selectTarget != null) {
                    float selectApply = selectTarget.ApplySkillFromTokenArg(param.SelectSkill, paramQuery);
                    bool dummy;

                    // 先行進化による優劣は加味しない.
                    float fieldValue = tempField.EvaluateField(UseEvoPenaltyType.DO_NOT_USE, out dummy) + selectApply;

                    // 破壊した時のフィールド全体の評価が高い物を選択する.
                    if (compVal2 < fieldValue) {
                        compVal2 = fieldValue;
                        dstSelectTarget = selectableCard;
                    }
                }
            }

            // Null when no candidate was in the selection range.
            _Cr_SkillTarget = dstSelectTarget;
        }

        private BattleCardBase SimulateBreakRandomSelect(BattleCardBase actCard, IEnumerable<BattleCardBase> selectableCards) {
            // With fewer than two candidates, the first is returned.
            if (selectableCards.Count() < 2) {
                return selectableCards.ToList()[0];
            }

            BattleCardBase dstTarget = null;
            float dstEvaluation = float.MinValue;

            var sourcePair = new BattlePlayerPair(ALLY, OPPONENT);
            battleSimulator.CloneGameField(sourcePair);
            AIVirtualField field = battleSimulator.GetAIVitualField();

            // Scores each target by how its card evaluation changes when the card is played on it.
            // The sign is flipped for opponent cards, so a drop in an enemy card counts as a gain;
            // for example, an enemy card falling from 6 to 2 scores 4.
            foreach (BattleCardBase target in selectableCards) {
                float valueBefore = 0;
                float valueAfter = 0;

                float difference = float.MinValue;

                valueBefore = field.EvaluateCard(target);

                BattlePlayerPair virtualPair = null;
                virtualPair = OperationSimulator.Play(sourcePair, actCard, target);
                battleSimulator.CloneGameField(virtualPair);
                AIVirtualField afterField = battleSimulator.GetAIVitualField();

                valueAfter = afterField.EvaluateCard(target);

                difference = valueAfter - valueBefore;
                if (!IsAllyCard(target)) {
                    difference = -difference;
                }

                if (difference > dstEvaluation) {
                    dstEvaluation = difference;
                    dstTarget = target;
                }
            }

            return dstTarget;
        }
    }
}
