using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a battle starts from: both sides' classes, leaders and decks, who goes first, and the
/// status panels of the scene.
/// </summary>
public class BattleSetupInfo
{
	public int PlayerClassId;
	public int PlayerCharaId;
	public int PlayerMaxLife = ClassBattleCardBase.DEFAULT_MAX_LIFE;
	public List<int> PlayerDeck = new List<int>();
	public int EnemyClassId;
	public int EnemyCharaId;
	public int EnemyMaxLife = ClassBattleCardBase.DEFAULT_MAX_LIFE;
	public List<int> EnemyDeck = new List<int>();
	public bool IsPlayerFirst = true;
	public GameObject PlayerStatusPanel;
	public GameObject EnemyStatusPanel;
}
