/*
 * Network replay recovery that replays nothing: both recovery steps return NullVfx at once, and
 * the enemy deck is built without reading the recorded enemy info.
 */
using NetWork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Operation;
using Wizard.Battle.Skill;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// ネットワーク対戦リプレイ用リカバリクラス
    public class NetworkBattleRecoveryManager : RecoveryNetworkManagerBase
    {
        protected override List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo)
        {
            // All 40 enemy deck entries get this one card ID, whatever cards were recorded.
            var dummyEnemyCardId = 100011010;

            //リプレイの敵の山札は一律にダミーIDにする
            return Enumerable.Repeat(dummyEnemyCardId, 40).ToList();
        }

        public override VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase UpdateRecovery()
        {
            return NullVfx.GetInstance();
        }
    }
}
