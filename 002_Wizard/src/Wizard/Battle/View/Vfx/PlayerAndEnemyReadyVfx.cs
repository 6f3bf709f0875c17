using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using static Wizard.ToolboxGame;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// プレイヤーと相手を準備完了
	/// </summary>
	public class PlayerAndEnemyReadyVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Vfx.PlayerAndEnemyReadyVfx"/> class.
		/// </summary>
		/// <param name="battlePlayer">Battle player.</param>
		/// <param name="battleEnemy">Battle enemy.</param>
		public PlayerAndEnemyReadyVfx(BattlePlayerBase battlePlayer, BattlePlayerBase battleEnemy)
		{
			//MulliganのVfxに書くのは微妙なのでここに書く
			//順番依存の影響を考慮し、この場所で一度データを反映する
			Register(InstantVfx.Create(() =>
			{
				//変更点 視聴の場合はこちら
				if(GameMgr.GetIns().IsWatchBattle) {
					// In spectator mode the turn flag comes from the network first-player value. A
					// return of 0 counts as the viewed player's turn, and any other value does
					// not.
					Boolean isSelfTurn_ = RealTimeNetworkBattle.isFirstPlayer() == 0 ? true : false;

					battlePlayer.StatusPanelControl.ShowPpEp(isSelfTurn_);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_APPEAR_MANA);
					// True is passed only while the enemy's EpTotal is 2 or less.
					battleEnemy.StatusPanelControl.ShowPpEp(battleEnemy.EpTotal <= 2);
					battlePlayer.StatusPanelControl.ShowStatusPanelAlways();
					battleEnemy.StatusPanelControl.ShowStatusPanelAlways();
					//デッキ残り枚数の反映
					battlePlayer.StatusPanelControl.SetDeck(battlePlayer._battleMgr.MaxDeckCount - 3);
					// The decks show a fixed count (37 with a MaxDeckCount of 40); the hands show
					// their lists, which may already hold the first turn's draw.
					battlePlayer.StatusPanelControl.SetHandCount(battlePlayer.HandCardList.Count);
					battleEnemy.StatusPanelControl.SetDeck(battleEnemy._battleMgr.MaxDeckCount - 3);
					battleEnemy.StatusPanelControl.SetHandCount(battleEnemy.HandCardList.Count);
				} else {
					// This branch differs from the spectator branch only in where the player's
					// turn flag comes from.
					battlePlayer.StatusPanelControl.ShowPpEp(battlePlayer.IsSelfTurn);
					GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_APPEAR_MANA);
					battleEnemy.StatusPanelControl.ShowPpEp(battleEnemy.EpTotal <= 2);
					battlePlayer.StatusPanelControl.ShowStatusPanelAlways();
					battleEnemy.StatusPanelControl.ShowStatusPanelAlways();
					//デッキ残り枚数の反映
					battlePlayer.StatusPanelControl.SetDeck(battlePlayer._battleMgr.MaxDeckCount - 3);
					battlePlayer.StatusPanelControl.SetHandCount(battlePlayer.HandCardList.Count);
					battleEnemy.StatusPanelControl.SetDeck(battleEnemy._battleMgr.MaxDeckCount - 3);
					battleEnemy.StatusPanelControl.SetHandCount(battleEnemy.HandCardList.Count);
				}
			}));

			// A 0.5 s pause comes after the panels and mana sound, before the next registered
			// step.
			Register(WaitVfx.Create(0.5f));
		}
	}
}
