/*
 * Two-pick variant of the standard network battle manager that only fixes the maximum deck size.
 */
using UnityEngine;
using Wizard;
using Wizard.BattleData;
using Wizard.Log;
using Wizard.Analytics;
using Wizard.Net;
using Wizard.Logic;
using Wizard.Zone;
using Wizard.Cineraria;
using Wizard.CardGame.Events;
using static Wizard.Data;
using Wizard.BattleMgr;

public class NetworkTwoPickBattleMgr : NetworkStandardBattleMgr {
  public NetworkTwoPickBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator) {
  }

  /// 最大デッキ枚数
  public override int MaxDeckCount {
    // Fixed regardless of battle type.
    get {
      return 30;
    }
  }
}
