/*
 * Holds the AI's prospected damage table for the player's class. UpdateExecuteLine loads the table
 * from the data library, and GetExecuteDamage looks up one entry by the enemy's maximum PP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Operation;
using Wizard.Battle.Params;
using Wizard.Net;
using DataTableRows;


namespace Wizard
{
	public class AIExecuteLineQuery
	{
		/// <summary>
		/// Starts with an empty table, so a lookup made before UpdateExecuteLine finds no entry.
		/// </summary>
		public AIExecuteLineQuery() {
			curExecuteLine = new AIExecuteLineData();

			curProspectedDamageList = new List<AIProspectedDamageData>();
		}

		public void UpdateExecuteLine() {
			var dataLibrary = GameMgr.GetIns().GetDataMgrIns().m_AIDataLibrary;
			var playerClassId = GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId();
			
			curExecuteLine = dataLibrary.CreateExecuteLineData(playerClassId);
			curProspectedDamageList = curExecuteLine.ConvertToProspectedDamageList();
		}

		public int GetExecuteDamage(int enemyMaxPp, bool isVengeance) {
			// Takes the first entry whose MaxPp equals enemyMaxPp exactly; isVengeance chooses
			// VengeanceDamage over Damage.
			var prospectedDamage = curProspectedDamageList.FirstOrDefault(data => data.MaxPp == enemyMaxPp);
			return isVengeance ? prospectedDamage.VengeanceDamage : prospectedDamage.Damage;
		}

		//================================================================
		//クラス・インスタンスフィールド
		//================================================================


		AIExecuteLineData curExecuteLine;
		List<AIProspectedDamageData> curProspectedDamageList;
	}
}
