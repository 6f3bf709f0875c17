/*
 * Base for recovery managers whose setup values (first player, seed, field) are read from
 * Data.BattleRecoveryInfo each time a property is accessed. Subclasses supply the two recovery
 * steps and the enemy deck ID list. The mulligan hooks default to doing nothing, report no
 * mulligan, and return NullVfx.
 */
using NetWork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Operation;
using Wizard.Battle.Skill;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// ネットワーク対戦と単発戦リプレイで共通する処理を実装したクラス
    public abstract class RecoveryNetworkManagerBase: IRecoveryManager
    {
        protected readonly RecoveryOperationInfo _operationInfo;
        protected bool _needUpdate = false;

        private readonly Queue<string> _skillTargetNameQueue = new Queue<string>();

        protected Action StartRecoveryEvent;
        protected Action EndDataRecoveryEvent;
        protected Action EndRecoveryEvent;

        /// <summary>
        /// Handlers go into the protected delegates, so outside code can only add or remove them,
        /// while derived classes raise them directly.
        /// </summary>
        public event Action OnStartRecovery {
            add { this.StartRecoveryEvent += value; }
            remove { this.StartRecoveryEvent -= value; }
        }

        public event Action OnEndDataRecovery {
            add { this.EndDataRecoveryEvent += value; }
            remove { this.EndDataRecoveryEvent -= value; }
        }

        public event Action OnEndRecovery {
            add { this.EndRecoveryEvent += value; }
            remove { this.EndRecoveryEvent -= value; }
        }

        /// プレイヤーが先行かどうか。
        public bool? DidPlayerGoFirst
        {
            get
            {
                // The comparison yields true or false, so this nullable property is never null.
                return Data.BattleRecoveryInfo.first_turn == PlayerStaticData.UserViewerID;
            }
        }
        /// 記録されていた乱数シード値。
        public int RandomSeed
        {
            get
            {
                return Data.BattleRecoveryInfo.seed;
            }
        }

        public bool HasMulliganInfo
        {
            get
            {
                // Always false, so callers see no mulligan to replay from this source.
                return false;
            }
        }

        public int BackGroundId
        {
            get
            {
                return Data.BattleRecoveryInfo.field_id;
            }
        }

        /// 記録された日時。
        public long RecordTime
        {
            get
            {
                return long.Parse(DateTime.Now.ToLongTimeString());
            }
        }

        //リカバリ失敗フラグ
        public static bool failedRecoveryFlag { get; private set; }

        /// <summary>
        /// Nothing to prepare, since every property reads Data.BattleRecoveryInfo when it is
        /// accessed.
        /// </summary>
        public void Setup()
        {
        }

        /// 行動リカバリイベントを作成する。
        public abstract VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

        /// 1 操作ずつリカバリする。
        /// 対象は操作情報を記録されているターンの行動のみ効く。
        public abstract VfxBase UpdateRecovery();

        /// カードリカバリ前にマリガン情報をリカバリします
        public virtual void RecoveryBeforeMulligan() { }

        /// マリガン情報を回復します
        public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            // By default there is no mulligan effect to play.
            return NullVfx.GetInstance();
        }

        /// リプレイでスキルターゲットカード化する場合のカード名を取り出す。
        public virtual string RecoveryPopSkillTargetCardName() { return string.Empty; }

        /// <summary>
        /// Derived classes decide the enemy deck card IDs from the recorded enemy info.
        /// </summary>
        protected abstract List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo);
    }
}
