/*
 * Replays a recorded single battle from a file. Recovery disables AI and emotions, rebuilds the
 * opening mulligan from the recorded replace-card indices, stores the recorded action commands in
 * _commands and arms _needUpdate. UpdateRecovery is then called repeatedly, applying one command
 * per call from the front of _commands and waiting out enemy turns. Once no commands remain, it
 * returns a sequential effect that restores views, preloads leader resources, re-enables AI and
 * emotions, raises EndRecoveryEvent and shows the turn-start panel.
 */
using Cute;
using Tellalin.Extensions;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Operation;
using Wizard.Battle.Skill;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// 単発戦リプレイ用リカバリクラス
    public class SingleBattleRecoveryManager : RecoveryManagerBase
    {
        /// 味方キャラ
        protected BattlePlayer _battlePlayer;
        /// 敵キャラ
        protected BattleEnemy _battleEnemy;
        /// アクションコマンド
        protected IEnumerable<IOperationCommand> _commands;

        /// <summary>
        /// True while the previous UpdateRecovery call ran in the player's turn, so the enemy-turn
        /// skip in UpdateRecovery runs once per handover and not on every call.
        /// </summary>
        protected bool _isBeforeFramePlayerTurn = true;

        /// コンストラクタです。
        public SingleBattleRecoveryManager(string filePath) : base(filePath) {}

        /// <summary>
        /// Uses the recorded enemy deck, taking each card's ID in the order DeckCardInfos yields
        /// them.
        /// </summary>
        protected override List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo)
        {
            return enemyInfo.DeckCardInfos.Select(i => i.CardId.Value).ToList();
        }

        public override VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;

            // AI and emotions stay off while replaying so that only recorded commands change the
            // board. They are switched back on after the views have been restored, or at once when
            // there is nothing to replay.
            _battleEnemy.EnableEnemyAI = false;
            _battlePlayer.Emotion.Enable = false;
            _battleEnemy.Emotion.Enable = false;

            BattleMgrBase mgr = BattleMgrBase.GetIns();

            //リプレイの判定関連の情報を先行して設定する
            mgr.SetupEvolCount(_operationInfo.SetupInfo.DidPlayerGoFirst);

            //マリガン情報
            var mulliganMgr = new Wizard.Battle.Mulligan.SingleMulliganMgr();
            // The mulligan UI is created before the no-data check, so the prefab exists even when
            // Recovery ends early.
            GameObject obj = GameMgr.GetIns().GetGameObjMgrIns().AddUIContainerChildPrefab("Prefab/UI/MulliganInfo");
            var mulliganInfo = obj.GetComponent<Wizard.Battle.Mulligan.MulliganInfoControl>();
            mulliganMgr.InitMulligan(mulliganInfo, battlePlayer.PlayerBattleView);

            StartRecoveryEvent.Call();

            //マリガン情報が存在しない場合はリカバリデータが存在しないとみなして終了
            if (!HasMulliganInfo)
            {
                EndDataRecoveryEvent.Call();
                _battleEnemy.EnableEnemyAI = true;
                _battlePlayer.Emotion.Enable = true;
                _battleEnemy.Emotion.Enable = true;
                EndRecoveryEvent.Call();
                return NullVfx.GetInstance();
            }

            //初回ドローの際にキャンセル処理はしない
            var dummyProcessor = new SkillProcessor();
            // This SkillProcessor is created only for this call and is not kept.
            mulliganMgr.MulliganStartDraw(_operationInfo.SetupInfo.DidPlayerGoFirst, dummyProcessor);

            //マリガン情報のキャンセルするカードの情報を取得する
            foreach (var index in _operationInfo.SetupInfo.PlayerMulliganReplaceCards)
            {
                var cardIndex = index;
                // Recorded indices are matched against each hand card's Index. An unmatched index
                // is skipped, and two hand cards sharing an index make SingleOrDefault throw.
                var card = battlePlayer.HandCardList.SingleOrDefault(c => c.Index == cardIndex);
                if (card != null)
                {
                    mulliganMgr.AbandonList.Add(card);
                }
            }

            //カードをシャッフルしてドロー
            mulliganMgr.Submit(mgr);

            //マリガンを終了する
            mulliganMgr.GetMulliganInfo().SetPlayerReady();

            //アクションコマンドの取得
            _commands = _operationInfo.ActionCommands;

            // Set only after the mulligan is submitted, so UpdateRecovery stays idle until the
            // hand is final.
            _needUpdate = true;

            return NullVfx.GetInstance();
        }

        public override VfxBase UpdateRecovery()
        {
            // Idle before Recovery has armed it and after an early end with no mulligan info.
            if (!_needUpdate) return NullVfx.GetInstance();

            var mgr = BattleMgrBase.GetIns();
            var hasKillerTurnEnd = false;

            //ターンエンド後のEnemy1ターン目をスキップする
            if (_isBeforeFramePlayerTurn && _battleEnemy.IsSelfTurn)
            {
                //エネミーの次ターンから開始する場合は行わない
                hasKillerTurnEnd = !_commands.Any(c => c is TurnEndOperationCommand);

                // When no TurnEnd remains, all remaining commands are dropped. Otherwise
                // everything up to and including the first TurnEnd is removed; for example [Play,
                // TurnEnd, Draw, Play] becomes [Draw, Play].
                if (hasKillerTurnEnd)
                {
                    //killerで終了したターンの場合はコマンドをスキップしない
                    _commands = new IOperationCommand[0];
                } else {
                    //エネミーのAIが作動しないように1度だけ呼ぶ
                    mgr._EnemyAI.ExecuteEnemyAI(false);
                    //TurnEndと最初のドローコマンドをSkip
                    _commands = _commands.SkipWhile(c => !(c is TurnEndOperationCommand)).Skip(1);
                }

                _isBeforeFramePlayerTurn = false;
            }

            if (_battleEnemy.IsSelfTurn)
            {
                // Every enemy hand card loses its draw flag each call during the enemy turn.
                foreach (BattleCardBase card in _battleEnemy.HandCardList) { card.SetOnDraw(false); }

                // 片方のキャラが死んでいる場合は State の情報が欠損するので
                // 訂正処理をする
                if (_battlePlayer.Class.IsDead || _battleEnemy.Class.IsDead)
                {
                    EndDataRecovery();
                }

                //killerで終了したターンの場合はtrueになっている
                if (!hasKillerTurnEnd) { return NullVfx.GetInstance(); }
            }

            // Reached only in the player's turn or in the killer case, so the next enemy turn
            // triggers the skip again.
            _isBeforeFramePlayerTurn = true;

            IOperationCommand command = _commands.FirstOrDefault();
            if (command != null) command.Operation(mgr);
            // _commands is a deferred LINQ chain, so each Skip(1) wraps the previous query and the
            // source is walked again from its start on every call.
            _commands = _commands.Skip(1);

            // Finishing waits for a later call when commands remain or when the command just
            // applied was a TurnEnd.
            if (_commands.Any() || command is TurnEndOperationCommand) { return NullVfx.GetInstance(); }

            //killerでエネミーのターンが終了した場合はAIの行動を起こす
            if (command is TurnEndOperationCommand)
            {
                mgr._EnemyAI.ExecuteEnemyAI(true);
            }

            EndDataRecovery();
            RecoveryTurnStartPanel();

            /// Vfx の動作を同期
            _battlePlayer.PlayerBattleView.ClearPlayQueue();
            _battleEnemy.BattleEnemyView.ClearPlayQueue();

            // The enemy view gets the negated first-turn flag, so each side restores its own turn
            // order.
            var vfx = ParallelVfxPlayer.Create(new VfxBase[]{
                //バトルフォント設定処理
                InstantVfx.Create( () => {  GameMgr.GetIns().m_BattleCtrlIns.StartCoroutine(FontChanger.FontChange(null)); }),

                // Recovery View
                _battlePlayer.BattleView.Recovery(_operationInfo.SetupInfo.DidPlayerGoFirst),
                _battleEnemy.BattleView.Recovery(!_operationInfo.SetupInfo.DidPlayerGoFirst),
                _battlePlayer.Recovery(),
                _battleEnemy.Recovery(),
            });

            //キャラクターのモーション情報をロードしておく（結構ラグが発生するのでバトル前に持ってくる）
            var playerSkinID = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();
            // The "00" format pads the skin ID to two digits: 7 becomes "07", while 12 stays "12".
            var playerCharaResourceID = playerSkinID.ToString("00");
            var enemyCharaResourceID = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId().ToString("00");
            // Both leader resource loads join the parallel restore group.
            vfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerCharaResourceID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false), null));
            vfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemyCharaResourceID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false), null));

            // In the killer case the turn has already passed to the enemy, so the enemy's
            // turn-start panel is shown.
            IBattlePlayerView turnStartPanelView = hasKillerTurnEnd ? _battleEnemy.BattleView : _battlePlayer.BattleView;
            var turnStartVfx = SequentialVfxPlayer.Create(new VfxBase[]{});

            turnStartVfx.Register(vfx);
            turnStartVfx.Register(HandViewBase.CreateHideCardMeshesVfx(_battleEnemy.HandCardList));

            // Runs only after the restore group and the enemy-hand hiding, so AI and emotions
            // resume on a restored board.
            turnStartVfx.Register(InstantVfx.Create(() =>
            {
                _battleEnemy.EnableEnemyAI = true;
                _battlePlayer.Emotion.Enable = true;
                _battleEnemy.Emotion.Enable = true;

                ResetLeaderAnimation(_battlePlayer, _battleEnemy);
                Dump(_battlePlayer, _battleEnemy);

                EndRecoveryEvent.Call();
            }));

            turnStartVfx.Register(turnStartPanelView.RecoveryTurnStart());

            return turnStartVfx;
        }
    }
}
