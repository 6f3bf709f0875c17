/*
 * Builds a virtual copy of both players' boards and searches attack orders for the highest-scoring
 * outcome for the AI's side. CloneGameField must run first: it wraps each in-play card as an
 * AIVirtualCard, attaches battle bonus sources, and sorts the cards into ally follower and amulet
 * lists and enemy guard, normal, non-target and amulet lists. Every AIVirtualField built later is
 * fed from those lists. The search methods try each ordering from EnumeratePermutations for each
 * evo index and break index on a fresh field, keeping the best by guard-break status, unit-attack
 * count and score. _CrSimulate spreads this over dispatched jobs and publishes the result in the
 * Cr_ fields.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Wizard;
using Wizard.Battle;

namespace Wizard
{
	/// <summary>
	/// Holds one board snapshot at a time; every field builder and SearchVirtualCard read whatever
	/// the latest CloneGameField call left in the sequence lists.
	/// </summary>
	public class AIBattleSimulator
	{
		//===============================================================
		/// AIインスタンス
		private EnemyAI AI = null;
		//――――――――――――――――――――――――――――――――――――――――――――
		/// 最大評価値場
		public AIVirtualField Cr_MaxField = null;
		/// 最大評価値
		public float Cr_MaxFieldValue = 0f;
		/// 最大評価値(スキル対象が後続である場合を考慮した評価値)
		public float Cr_MaxFieldValueFirstSkill = 0;
		/// 最大評価値場の攻撃順開始カード
		public AIVirtualCard Cr_FirstAttacker = null;
		//===============================================================
		/// パラメータクエリコンパイラ
		private AIParamQuery paramQuery = null;
		/// スタイルクエリコンパイラ
		private AIStyleQuery styleQuery = null;
		/// カード・仮想シンボル：味方
		private AIVirtualCard allyClass = null;
		/// カード・仮想シンボル：敵
		private AIVirtualCard enemyClass = null;
		//――――――――――――――――――――――――――――――――――――――――――――
		/// カード・仮想守護の並び（出番順）
		public List<AIVirtualCard> enemyGuardSequence = null;
		/// カード・仮想指定
		public List<AIVirtualCard> enemyNormalSequence = null;
		/// カード・非戦対象の並び
		public List<AIVirtualCard> enemyNonTargetSequence = null;
		/// カード・仮想アミュレットの並び
		public List<AIVirtualCard> enemyAmuletSequence = null;
		/// カード・仮想アタッカーの並び
		public List<AIVirtualCard> allyFollowerSequence = null;
		/// カード・仮想アミュレットの並び
		public List<AIVirtualCard> allyAmuletSequence = null;
		//==============================================================

		//――――――――――――――――――――――――――――――――――――――――――――

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ai">敵AIのインスタンス</param> 
		public AIBattleSimulator(EnemyAI ai, AIParamQuery _paramQuery, AIStyleQuery _styleQuery)
		{
			// paramQuery goes into every virtual card and field built here, styleQuery into every
			// field.
			AI = ai;
			paramQuery = _paramQuery;
			styleQuery = _styleQuery;

			// カードリストを初期化
			enemyGuardSequence = new List<AIVirtualCard>();
			// The lists start empty, so _CrSimulate and SimulateMostValuableField can be called
			// before any board is cloned; they see no followers and return without a result.
			enemyNormalSequence = new List<AIVirtualCard>();
			enemyNonTargetSequence = new List<AIVirtualCard>();
			enemyAmuletSequence = new List<AIVirtualCard>();
			allyFollowerSequence = new List<AIVirtualCard>();
			allyAmuletSequence = new List<AIVirtualCard>();
		}

		/// <summary>
		/// Returns the live list reference. CloneGameField later empties it and assigns a new list,
		/// so a caller holding it across a clone sees an empty list rather than the new cards.
		/// </summary>
		public List<AIVirtualCard> GetEnemyGuardians()
		{
			return enemyGuardSequence;
		}

		/// <summary>
		/// Same live-reference rule as GetEnemyGuardians; cards added by AddVirtualAttacker also
		/// show up in this list.
		/// </summary>
		public List<AIVirtualCard> GetAllyAttackers()
		{
			return allyFollowerSequence;
		}



		//===============================================================
		// カードオブジェクト化
		//===============================================================
		/// <summary>
		/// 仮想フィールド生成準備
		/// </summary>
		public void CloneGameField()
		{
			// Self is AI.ALLY and Opponent is AI.OPPONENT, so the AI's own cards become the
			// attacker lists.
			BattlePlayerPair defaultPair = new BattlePlayerPair(AI.ALLY, AI.OPPONENT);
			CloneGameField(defaultPair);
		}

		/// <summary>
		/// 仮想フィールド生成準備
		/// </summary>
		/// <param name="pair">味方と敵のプレイヤーの組</param> 
		public void CloneGameField(BattlePlayerPair pair)
		{
			///===========================================================
			// 空白化
			///===========================================================
			enemyGuardSequence.Clear();
			// The old lists are emptied before new ones replace them below, so references handed
			// out earlier do not keep showing stale cards.
			enemyNormalSequence.Clear();
			enemyNonTargetSequence.Clear();
			enemyAmuletSequence.Clear();
			allyFollowerSequence.Clear();
			allyAmuletSequence.Clear();

			// The two class cards are rebuilt on every clone. SearchVirtualCard checks them first,
			// and every field built later receives them.
			allyClass = new AIVirtualCard(pair.Self.Class, false, null, paramQuery);
			enemyClass = new AIVirtualCard(pair.Opponent.Class, false, null, paramQuery);

			///===========================================================
			// ダメージ戦闘補正を受け取る処理を区分け
			///===========================================================
			List<BattleCardBase> enemyAttackBonusCards, enemyPowerRateCards, allyAttackBonusCards, allyPowerRateCards;
			// Both sides are copied with ToList, so the loops below index fixed lists taken at
			// this moment.
			var enemyAttackers = pair.Opponent.InPlayCards.ToList();
			int enemyAttackCount = enemyAttackers.Count;
			var allyAttackers = pair.Self.InPlayCards.ToList();
			int allyAttackCount = allyAttackers.Count;
			// Each side's bonus sources are split once into flat-bonus and rate lists, then
			// registered on every virtual card of that side in the loops below.
			paramQuery.ClassifyIntoOtherBattleBonusListsForAlly(pair, out allyAttackBonusCards, out allyPowerRateCards);
			paramQuery.ClassifyIntoOtherBattleBonusListsForEnemy(pair, out enemyAttackBonusCards, out enemyPowerRateCards);

			///===========================================================
			// 現場カードから抽出
			///===========================================================
			//カードリストを生成 & 攻撃可能回数及びパワーを反映
			allyFollowerSequence = new List<AIVirtualCard>();
			allyAmuletSequence = new List<AIVirtualCard>();

			// Ally cards are built before enemy cards because the enemy sorting tests each enemy
			// against every ally follower.
			for (int i = 0; i < allyAttackCount; i++)
			{
				BattleCardBase field_card = allyAttackers[i];
				var virtualCard = new AIVirtualCard(field_card, false, null, paramQuery);

				//---戦闘時パワー補正---
				paramQuery.RegisterOnCalcBattleBonus(virtualCard, allyAttackBonusCards);
				paramQuery.RegisterOnCalcBattleBonusRate(virtualCard, allyPowerRateCards);
				//----------------------

				if (!field_card.IsUnit)
				{
					// Ally non-units go to the amulet list and never join an attack ordering,
					// because the orderings only index allyFollowerSequence.
					allyAmuletSequence.Add(virtualCard);
					continue;
				}

				allyFollowerSequence.Add(virtualCard);
			}


			///===========================================================
			// カードリスト生成
			///===========================================================
			//カードリストを生成 & 攻撃可能回数及びパワーを反映
			enemyGuardSequence = new List<AIVirtualCard>();
			enemyNormalSequence = new List<AIVirtualCard>();
			enemyNonTargetSequence = new List<AIVirtualCard>();
			enemyAmuletSequence = new List<AIVirtualCard>();

			for (int i = 0; i < enemyAttackCount; i++)
			{
				BattleCardBase enemy_field_card = enemyAttackers[i];
				var virtualCard = new AIVirtualCard(enemy_field_card, false, null, paramQuery);

				//---戦闘時パワー補正---
				paramQuery.RegisterOnCalcBattleBonus(virtualCard, enemyAttackBonusCards);
				paramQuery.RegisterOnCalcBattleBonusRate(virtualCard, enemyPowerRateCards);
				//----------------------

				if (virtualCard.isAmulet)
				{
					// Enemy amulets are detected by the virtual card's isAmulet flag, unlike the
					// ally side, which tests IsUnit on the real card.
					enemyAmuletSequence.Add(virtualCard);
					continue;
				}

				// An enemy counts as a non-target only if IsCantUnderAttack holds against every
				// ally follower; one follower that may attack it keeps it targetable. With no ally
				// followers the loop never runs, so every enemy follower lands in
				// enemyNonTargetSequence.
				bool isCantAttackAll = true;
				for (int j = 0; j < allyFollowerSequence.Count; j++)
				{
					var enemy = allyFollowerSequence[j];
					if (!virtualCard.IsCantUnderAttack(paramQuery, enemy))
					{
						isCantAttackAll = false;
						break;
					}
				}

				// 攻撃対象になり得ないフォロワー
				if (isCantAttackAll)
				{
					enemyNonTargetSequence.Add(virtualCard);
					continue;
				}

				if (enemy_field_card.IsGuard)
				{
					// Targetable enemies are split by guard status. The guard list's size sets the
					// number of guard break patterns in _CrSimulate, and the normal list's size
					// sets the number of normal break patterns.
					enemyGuardSequence.Add(virtualCard);
					continue;
				}
				else
				{
					enemyNormalSequence.Add(virtualCard);
					continue;
				}
			}
		}

		/// <summary>
		/// Appends to the ally followers without re-sorting the enemy lists, so an enemy already
		/// judged non-target stays so even if this card could attack it.
		/// </summary>
		public void AddVirtualAttacker(BattleCardBase card)
		{
			AIVirtualCard virtualCard = new AIVirtualCard(card, false, null, paramQuery);

			// BattleControllerでCardBaseのisQuickが攻撃可能状態の時はtrueとする様になったので、ここも仕様を改める。
			if (card.IsQuick)
			{
				// A quick card gets its full MaxAttackableCount and may hit the class. Any other
				// card is entered with zero attacks and is barred from the class.
				virtualCard.attackableCount = card.MaxAttackableCount;
				virtualCard.isCantAttackClass = false;
			}
			else
			{
				virtualCard.attackableCount = 0;
				virtualCard.isCantAttackClass = true;
			}
			allyFollowerSequence.Add(virtualCard);
		}

		/// <summary>
		/// 指定されたカードへのスキルを適用させる。
		/// </summary>
		/// <param name="originCard">効果を受けるカード</param>
		/// <param name="skill">効果を発揮させるスキル</param>
		public void ApplySkill(BattleCardBase originCard, SkillBase skill)
		{
			// The skill lands on the first virtual card that SearchVirtualCard matches; a card
			// found in no list is ignored.
			AIVirtualCard dstVirtualCard = SearchVirtualCard(originCard);
			if (dstVirtualCard == null)
			{
				// 対象がコンテナカード中のみ稀に発生。
				return;
			}

			// 指定された仮想カードに似非スキルを付与する
			skill.Apply(dstVirtualCard);
		}

		/// <summary>
		/// 指定されたカードと同じBattleCardBaseを持つ仮想カードを返す
		/// </summary>
		/// <param name="originCard">検索する仮想カードと同じBattleCardBaseを持つカード</param>
		/// <returns>属性カードの(同名のカードが複数存在する場合は最初に見つかった)仮想カード</returns>
		public AIVirtualCard SearchVirtualCard(BattleCardBase originCard)
		{
			//味方のシンボル
			if (allyClass.IsEqual(originCard))
			{
				// This method needs CloneGameField to have run, since allyClass and enemyClass are
				// only set there. The search order is fixed: both classes, then enemy guard,
				// normal, non-target and amulet, then ally followers and amulets; the first
				// IsEqual match wins.
				return allyClass;
			}

			//敵のシンボル
			if (enemyClass.IsEqual(originCard))
			{
				return enemyClass;
			}
			//指定カードが敵にの場合は、守護で検索
			for (int i = 0; i < enemyGuardSequence.Count; i++)
			{
				AIVirtualCard virtual_card = enemyGuardSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			//指定カードが敵の場合は、指定で検索
			for (int i = 0; i < enemyNormalSequence.Count; i++)
			{
				AIVirtualCard virtual_card = enemyNormalSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			// 対象リストに入れない要素を探す
			for (int i = 0; i < enemyNonTargetSequence.Count; i++)
			{
				AIVirtualCard virtual_card = enemyNonTargetSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			//敵アイテムで検索
			for (int i = 0; i < enemyAmuletSequence.Count; i++)
			{
				AIVirtualCard virtual_card = enemyAmuletSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			//味方カードで検索
			for (int i = 0; i < allyFollowerSequence.Count; i++)
			{
				AIVirtualCard virtual_card = allyFollowerSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			//味方アイテムで検索
			for (int i = 0; i < allyAmuletSequence.Count; i++)
			{
				AIVirtualCard virtual_card = allyAmuletSequence[i];
				if (virtual_card.IsEqual(originCard))
				{
					return virtual_card;
				}
			}

			// Null when no list holds a match; ApplySkill treats that as nothing to do.
			return null;
		}

		/// <summary>
		/// シミュレーション
		/// </summary>
		/// <param name="doesUseEvo">進化を使うパターンも調べるか</param>
		public IEnumerator _CrSimulate(bool doesUseEvo, UseEvoPenaltyType useEvoPenaltyType = UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD)
		{
			/// 初期化
			Cr_MaxField = null;
			// The score starts at float.MinValue and minIndex at int.MaxValue, so the first field
			// any job reports always replaces the empty result.
			Cr_FirstAttacker = null;
			Cr_MaxFieldValue = float.MinValue;
			Cr_MaxFieldValueFirstSkill = float.MinValue;

			/// 攻撃パターンなしの場合はもどす
			if (allyFollowerSequence.Count <= 0)
			{
				// No followers means no ordering to try; the Cr_ fields stay null.
				yield break;
			}

			/// 進化繰り返し数
			int useEvoLoopNum = doesUseEvo ? allyFollowerSequence.Count : 0;

			/// フィールド並列化のための制御変数
			int outterEvoIndex = -1;
			// Each job takes the next evo index from outterEvoIndex under lockJobs, so together
			// the jobs cover -1 (no evo) through the last follower once each. minIndex remembers
			// which evo index produced the current best, for tie-breaking.
			int minIndex = int.MaxValue;

			// useEvoLoopNum + 1 jobs are dispatched, and every exit path of a job increments
			// doneJobs exactly once, so counting from -1 it reaches useEvoLoopNum when all are
			// done. For example, 3 followers with doesUseEvo give 4 jobs, and doneJobs climbs from
			// -1 to 3.
			int doneJobs = -1;
			object lockJobs = new object();

			///進化ループを回しきるまで裁定起動予約を続ける		
			int enemyGuardBreakPtn = (int)Mathf.Pow(2f, enemyGuardSequence.Count);
			// Pattern counts are two to the power of the list size. Two guards give guard break
			// indices 0 to 3, and an empty normal list still gives one pass with index 0.
			int enemyBreakPtn = (int)Mathf.Pow(2f, enemyNormalSequence.Count);


			/// 進化開始
			int evoIndex = -1;
			// This loop only dispatches. The lambda ignores evoIndex and takes its own index from
			// outterEvoIndex, so the index a job works on does not depend on which dispatch
			// created it.
			while (evoIndex < useEvoLoopNum)
			{
				/// タスク予約
				Cute.ParallelJob.Dispatch(() =>
				{
					/// 進化インデックスを取り出す
					int eIndex = -1;
					lock (lockJobs)
					{
						eIndex = outterEvoIndex;
						outterEvoIndex += 1;
					}

					/// このループでは進化しないもしくは裁定カードを出すとき
					if (eIndex >= 0)
					{
						/// 全てのパターンの中で裁定カードがある場合の最大品質値を計算
						BattleCardBase ev_battle_card = allyFollowerSequence[eIndex].originCard;
						float evUpQuality = 0f;
						// An evo pass is skipped when the follower cannot evolve or
						// Tag_ImmediateEvo returns true. The job still counts itself done, so the
						// wait below can finish.
						if (!paramQuery.IsAbleEvoCard(ev_battle_card) || paramQuery.Tag_ImmediateEvo(ev_battle_card, ref evUpQuality))
						{
							Interlocked.Increment(ref doneJobs);
							return;
						}
					}

					// Tells whether any guard break index produced a field. If none did, the
					// normal break patterns are never tried for this evo index.
					bool hasGuardField = false;
					/// 敵の攻撃ブレイクパターン数分ループ
					for (int enBreakIndex = 0; enBreakIndex < enemyGuardBreakPtn; enBreakIndex++)
					{
						/// 決着がついていたら抜ける
						if (AI.IsBattleEnd)
						{
							// Further break indices are skipped, and the job still reaches its
							// done count.
							break;
						}

						/// 守護貫通優先の最大品質値の攻撃パターンを取得
						float curMaxValue = float.MinValue;
						// Each guard break index gets its own running maximum starting at
						// float.MinValue; only inside the lock is the result compared with the
						// shared best.
						AIVirtualField curMaxField = MostValuableAttackGuardPattern(
										ref curMaxValue,
										useEvoPenaltyType,
										eIndex,
										enBreakIndex);
						if (curMaxField != null)
						{
							hasGuardField = true;
						}

						/// 距離や進化やフォロワー数を加味した値が暫定の最大以上の時記録
						lock (lockJobs)
						{
							// A higher score wins. An equal score wins only when it comes from a
							// lower evo index, so the no-evo pass (-1) beats any evo pass of the
							// same value. An equal score from the same index does not replace.
							if (curMaxField != null)
							{
								if (curMaxValue > Cr_MaxFieldValue)
								{
									Cr_MaxField = curMaxField;
									Cr_MaxFieldValue = curMaxValue;
									minIndex = eIndex;
								}
								else if (curMaxValue == Cr_MaxFieldValue)
								{
									if (eIndex < minIndex)
									{
										Cr_MaxField = curMaxField;
										Cr_MaxFieldValue = curMaxValue;
										minIndex = eIndex;
									}
								}
							}
						}

					}
					/// 守護貫通フィールドがなければ抜ける
					if (!hasGuardField)
					{
						// Returning here skips the normal break patterns entirely for this evo
						// index.
						Interlocked.Increment(ref doneJobs);
						return;
					}
					/// 敵の攻撃ブレイクパターン数分ループ
					for (int enBreakIndex = 0; enBreakIndex < enemyBreakPtn; enBreakIndex++)
					{
						/// 決着がついていたら抜ける
						if (AI.IsBattleEnd)
						{
							break;
						}

						/// 最大品質値の攻撃パターンを取得
						float curMaxValue = float.MinValue;
						// Normal break indices use the same shared-best rule as the guard pass
						// above.
						AIVirtualField curMaxField = MostValuableAttackPattern(
										ref curMaxValue,
										useEvoPenaltyType,
										eIndex,
										enBreakIndex);

						/// 距離や進化やフォロワー数を加味した値が暫定の最大以上の時記録
						lock (lockJobs)
						{
							if (curMaxField != null)
							{
								if (curMaxValue > Cr_MaxFieldValue)
								{
									Cr_MaxField = curMaxField;
									Cr_MaxFieldValue = curMaxValue;
									minIndex = eIndex;
								}
								else if (curMaxValue == Cr_MaxFieldValue)
								{
									if (eIndex < minIndex)
									{
										Cr_MaxField = curMaxField;
										Cr_MaxFieldValue = curMaxValue;
										minIndex = eIndex;
									}
								}
							}
						}
					}
					Interlocked.Increment(ref doneJobs);
					return;
				});

				evoIndex += 1;
			}

			/// 繰り返し数全てが完了するまで待機
			while (doneJobs != useEvoLoopNum)
			{
				// Yields once per check until every job has counted itself done; the Cr_ fields
				// can still change until this loop exits.
				yield return null;
			}

			/// 攻撃パターンが見つからなかったときはnull
			if (Cr_MaxField == null)
			{
				// No job found a field, so Cr_FirstAttacker also stays null.
				yield break;
			}

			/// 攻撃予約のなかに攻撃開始前に決着スキルを持つものがあるか調べ、あった場合は適切な順に修正を行う。
			if (Cr_MaxField.AttackerSequence.Any((virtualCard =>
			{
				// If any queued attacker has isDelayAttack, the field is re-evaluated with those
				// attackers moved last. Cr_MaxFieldValue is passed by ref and rises only if the
				// reordered field scores higher.
				return virtualCard.isDelayAttack;
			})))
			{
				Cr_MaxField = EvaluateDelayAttackPattern(Cr_MaxField, useEvoPenaltyType, ref Cr_MaxFieldValue);
			}

			/// 最尤の場で選んだ先頭の攻撃者リストの取得
			if (Cr_MaxField.AttackerSequence.Count > 0)
			{
				// Reached only when the best field has at least one attacker; GetFirstAttacker is
				// told whether the best score is below 9000.
				Cr_FirstAttacker = Cr_MaxField.GetFirstAttacker(Cr_MaxFieldValue < 9000.0f);
			}
		}

		/// <summary>
		/// A single synchronous pass with no evo (-1) and break index 0 that yields once at the
		/// end. Cr_MaxFieldValue is left at float.MinValue, because the score is kept in a local.
		/// </summary>
		public IEnumerator _CrSimulateTermination()
		{
			/// 初期化
			Cr_MaxField = null;
			Cr_FirstAttacker = null;
			Cr_MaxFieldValue = float.MinValue;
			float dstMaxFieldValue = float.MinValue;

			Cr_MaxField = MostValuableAttackPattern(
				ref dstMaxFieldValue,
				UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD,
				-1,
				0);

			// When no field is found, the local score stays at float.MinValue, so this check also
			// keeps GetFirstAttacker from being called on a null field.
			if (dstMaxFieldValue >= 1000.0f)
			{
				Cr_FirstAttacker = Cr_MaxField.GetFirstAttacker(false);
			}

			yield return null;
		}

		/// <summary>
		/// Synchronous counterpart of _CrSimulate. It returns the first attacker of the best field
		/// and does not touch the Cr_ fields; dstMaxValue changes only when a field is found.
		/// </summary>
		public AIVirtualCard Simulate(ref float dstMaxValue, bool doesUseEvo)
		{
			float curMaxValue = float.MinValue;
			AIVirtualField curMaxField = SimulateMostValuableField(ref curMaxValue, doesUseEvo);

			if (curMaxField != null)
			{
				dstMaxValue = curMaxValue;
				if (curMaxField.AttackerSequence.Count > 0)
				{
					return curMaxField.GetFirstAttacker(dstMaxValue < 9000.0f);
				}
			}

			return null;
		}

		public AIVirtualField SimulateMostValuableField(ref float dstMaxValue, bool doesUseEvo)
		{
			// Reset to 0, so a caller sees 0 when there are no followers or no call ever yields a
			// field.
			dstMaxValue = 0;
			//味方の戦闘可能カードがない
			if (allyFollowerSequence.Count <= 0)
			{
				return null;
			}

			///現在の最大の値および攻撃パターン
			float curMaxValue = float.MinValue;
			AIVirtualField curMaxField = null;
			///+1は裁定カードを使わないパターン
			int useEvoLoopNum = doesUseEvo ? allyFollowerSequence.Count : 0;

			//誰が裁定カードを出すかの全ての組み合わせについて
			for (int evoIndex = -1; evoIndex < useEvoLoopNum; evoIndex++)
			{
				// Evo indices whose follower cannot evolve are skipped; index -1, the no-evo pass,
				// always runs.
				if (evoIndex >= 0 && !paramQuery.IsAbleEvoCard(allyFollowerSequence[evoIndex].originCard))
				{
					continue;
				}
				//敵をブレイクする数を０～Sequence.Countまで増やして
				int enemyBreakPtn = (int)Mathf.Pow(2f, enemyNormalSequence.Count);
				// Only the normal enemy list sets the break range here; guard patterns are not
				// searched on this path.
				for (int breakIndex = 0; breakIndex < enemyBreakPtn; breakIndex++)
				{
					/// 全ての攻撃のパターンの中で最も価値が高いものを取得
					AIVirtualField curInspectField = MostValuableAttackPattern(
											ref curMaxValue,
											UseEvoPenaltyType.JUDGE_IN_VIRTUAL_FIELD,
											evoIndex,
											breakIndex);

					//仮想フィールドに結果を上書き
					if (curInspectField != null)
					{
						// curMaxValue carries over between calls. A call therefore returns a field
						// only when one of its orderings beats the running value or is that call's
						// first guard-break ordering, and each such result replaces the stored
						// field.
						curMaxField = curInspectField;
						dstMaxValue = curMaxValue;
					}
				}
			}

			return curMaxField;
		}

		/// <summary>
		/// 全ての攻撃のパターンの中で最も価値が高いものを取得
		/// </summary>
		/// <param name="maxValue">仮想フィールドの評価値</param>
		/// <param name="evoIndex">裁定カードのインデックス.使わない場合は-1を指定</param>
		/// <param name="breakIndex">敵の守護を破る数</param>
		/// <returns>仮想フィールド</returns>
		public AIVirtualField MostValuableAttackPattern(ref float maxValue, UseEvoPenaltyType useEvoPenaltyType, int evoIndex, int breakIndex)
		{
			//最大の評価値の仮想フィールド
			AIVirtualField maxField = null;

			///順列を求めるための、０～Sequence.Counのリストを作成
			List<int> sampleList = new List<int>();
			// Indices 0 to n-1 of allyFollowerSequence, so each follower appears exactly once per
			// ordering, however many attacks it has.
			for (int i = 0; i < allyFollowerSequence.Count; i++)
			{
				sampleList.Add(i);
			}

			///攻撃順の数
			AIMathematicsLibrary mathLib = new AIMathematicsLibrary();
			// Each ordering from EnumeratePermutations becomes one simulated attack sequence.
			List<int[]> patternList = mathLib.EnumeratePermutations(sampleList).ToList();

			//守護貫通可能なパターンが見つかったか
			bool isExsistedGuardBreakPattern = false;
			//守護貫通攻撃が可能なパターンのうち、最良のパターンの直接攻撃数
			int bestGuardBreakDirectAttackCount = int.MaxValue; // 最良な場は直接攻撃数が少ない方がよい。初期値を大きくして、if文の判別条件が正常に動作するようにする。

			// One template field is built per call with the given break and evo index. Each
			// ordering runs on its own field constructed from this template rather than on the
			// template itself.
			var cloneField = new AIVirtualField(AI, paramQuery, styleQuery, allyFollowerSequence, allyAmuletSequence, enemyGuardSequence, enemyNormalSequence, enemyNonTargetSequence, enemyAmuletSequence, null, breakIndex, evoIndex, allyClass, enemyClass, false);

			int patternCount = patternList.Count;

			for (int k = 0; k < patternCount; k++)
			{
				int[] pp = patternList[k];

				AIVirtualField copyField = new AIVirtualField(cloneField);
				copyField.UpdateAttackerSequence(pp, allyFollowerSequence, evoIndex);

				// 指定された方法でフィールドを更新、実行

				if (copyField.ExecSimulation())
				{
					// Orderings whose ExecSimulation returns false are dropped without being
					// scored.
					bool isGuardBreakPattern;
					float curFieldValue = copyField.EvaluateField(useEvoPenaltyType, out isGuardBreakPattern);
					// Once any guard-break ordering has been found, non-guard-break orderings are
					// ignored. Among guard-break orderings, the one with fewer attacks aimed at a
					// non-class unit wins first, then the higher score. Example: if A (2 such
					// attacks, score 50) and B (1, score 30) both break guard, B is kept.
					if (isExsistedGuardBreakPattern)
					{
						//守護貫通攻撃可能かつ、評価値が最大であるパターンである場合のみ
						if (isGuardBreakPattern)
						{
							// 直接攻撃以外の攻撃であること
							int dcount = copyField.AttackerSequence.Count(a => { return a.attackTarget != null && a.attackTarget.IsUnit && !a.attackTarget.IsClass; });

							if (dcount < bestGuardBreakDirectAttackCount)    // 攻撃カード以外に攻撃ターゲットがいる場合と直接攻撃可能な場合を統合
							{
								bestGuardBreakDirectAttackCount = dcount;
								maxValue = curFieldValue;
								maxField = copyField;
							}
							else if (dcount == bestGuardBreakDirectAttackCount)
							{
								//評価値が最大なら
								if (curFieldValue > maxValue)
								{
									maxValue = curFieldValue;
									maxField = copyField;
								}
							}
						}
					}
					//おそらく最大値が負の数であっても、とりあえず守護貫通で見た場合の最大を抽出する処理をする処理(守護貫通可能なパターンがあるはず)
					else if (isGuardBreakPattern)
					{
						// The first guard-break ordering replaces the best even if it scores
						// lower. It also sets the unit-attack count that later orderings must beat
						// or match.
						isExsistedGuardBreakPattern = isGuardBreakPattern;
						bestGuardBreakDirectAttackCount = copyField.AttackerSequence.Count(a => { return a.attackTarget != null && a.attackTarget.IsUnit && !a.attackTarget.IsClass; });
						maxValue = curFieldValue;

						maxField = copyField;
					}
					//守護貫通攻撃可能なパターンが見つかっていないとき
					else
					{
						//評価値が最大なら
						if (curFieldValue > maxValue)
						{
							// Until a guard-break ordering appears, the plain highest score wins.
							// The comparison starts from the caller's incoming maxValue, so a high
							// starting value can leave every ordering unqualified.
							maxValue = curFieldValue;
							// クローンで上書きすることによって評価値の一貫性を担保する
							maxField = copyField;
						}
					}
				}
			}
			// Null when no ordering simulated successfully, or when none broke guard and none beat
			// the incoming maxValue.
			return maxField;
		}

		/// <summary>
		/// 全ての攻撃のパターンの中で最も価値が高いものを取得 (GuardBreak優先)
		/// </summary>
		/// <param name="maxValue">仮想フィールドの評価値</param>
		/// <param name="evoIndex">裁定カードのインデックス.使わない場合は-1を指定</param>
		/// <returns>仮想フィールド</returns>
		AIVirtualField MostValuableAttackGuardPattern(ref float maxValue, UseEvoPenaltyType useEvoPenaltyType, int evoIndex, int breakIndex)
		{
			///最大の評価値の仮想フィールド
			AIVirtualField maxField = null;

			///順列を求めるための、０～Sequence.Countのリストを作成
			List<int> sampleList = new List<int>();
			for (int i = 0; i < allyFollowerSequence.Count; i++)
			{
				// A follower is listed once per MaxAttackableCount, so a follower with two attacks
				// can appear twice in an ordering and one with zero attacks never appears.
				// Example: counts 2 and 1 give the sample list [0, 0, 1].
				int forLoopCount = allyFollowerSequence[i].originCard.MaxAttackableCount;
				for (int j = 0; j < forLoopCount; j++) //二回攻撃可能な場合は2つ同じ数を入れる。
				{
					sampleList.Add(i);
				}
			}

			///攻撃順の数
			AIMathematicsLibrary mathLib = new AIMathematicsLibrary();
			List<int[]> patternList = mathLib.EnumeratePermutations(sampleList).ToList();

			//守護貫通可能なパターンが見つかったか
			bool isExsistedGuardBreakPattern = false;
			//守護貫通攻撃が可能なパターンのうち、最良のパターンの直接攻撃数
			int bestGuardBreakDirectAttackCount = int.MaxValue; // 最良な場は直接攻撃数が少ない方がよい。初期値を大きくして、if文の判別条件が正常に動作するようにする。

			// The final flag is true here and false in MostValuableAttackPattern.
			var cloneField = new AIVirtualField(AI, paramQuery, styleQuery, allyFollowerSequence, allyAmuletSequence, enemyGuardSequence, enemyNormalSequence, enemyNonTargetSequence, enemyAmuletSequence, null, breakIndex, evoIndex, allyClass, enemyClass, true);

			int patternCount = patternList.Count;

			for (int k = 0; k < patternCount; k++)
			{
				int[] pp = patternList[k];

				AIVirtualField copyField = new AIVirtualField(cloneField);
				copyField.UpdateAttackerSequence(pp, allyFollowerSequence, evoIndex);

				//守護貫通であること以外は MostValuableAttackPattern() と同じ処理
				if (copyField.ExecGuardSimulation())
				{
					bool isGuardBreakPattern;
					float curFieldValue = copyField.EvaluateField(useEvoPenaltyType, out isGuardBreakPattern);
					if (isExsistedGuardBreakPattern)
					{
						if (isGuardBreakPattern)
						{
							// 直接攻撃以外の攻撃であること
							int dcount = copyField.AttackerSequence.Count((a) => { return a.attackTarget != null && a.attackTarget.IsUnit && !a.attackTarget.IsClass; });

							if (dcount < bestGuardBreakDirectAttackCount)    // 攻撃カード以外に攻撃ターゲットがいる場合と直接攻撃可能な場合を統合
							{
								bestGuardBreakDirectAttackCount = dcount;
								maxValue = curFieldValue;
								maxField = copyField;
							}
							else if (dcount == bestGuardBreakDirectAttackCount)
							{
								if (curFieldValue > maxValue)
								{
									maxValue = curFieldValue;
									maxField = copyField;
								}
							}
						}
					}
					else if (isGuardBreakPattern)
					{
						isExsistedGuardBreakPattern = isGuardBreakPattern;
						maxValue = curFieldValue;
						maxField = copyField;
						bestGuardBreakDirectAttackCount = copyField.AttackerSequence.Count((a) => { return a.attackTarget != null && a.attackTarget.IsUnit && !a.attackTarget.IsClass; });
					}
					else
					{
						if (curFieldValue > maxValue)
						{
							maxValue = curFieldValue;
							maxField = copyField;
						}
					}
				}
			}

			return maxField;
		}

		/// <summary>
		/// 遅延攻撃を持つカードを攻撃順の後ろに回した場を評価し、元の場より評価値が高ければその場を返す。
		/// </summary>
		/// <param name="baseField"></param>
		/// <param name="maxValue"></param>
		/// <returns></returns>
		private AIVirtualField EvaluateDelayAttackPattern(AIVirtualField baseField, UseEvoPenaltyType useEvoPenaltyType, ref float maxValue)
		{
			// baseField starts as the answer, so a reordered field must score strictly higher to
			// replace it.
			AIVirtualField maxField = baseField;

			int evoIndex = -1;
			// The evo follower is recovered as the first follower flagged isUseEvo; if none is
			// flagged, -1 means no evo.
			if (allyFollowerSequence.Any((attacker) => { return attacker.isUseEvo; }))
			{
				AIVirtualCard ev_attacker = allyFollowerSequence.First((attacker) => { return attacker.isUseEvo; });
				evoIndex = allyFollowerSequence.IndexOf(ev_attacker);
			}

			// Built with break index 0, whichever break index produced baseField.
			AIVirtualField alternativePattern =
				new AIVirtualField(AI, paramQuery, styleQuery, allyFollowerSequence, allyAmuletSequence,
									enemyGuardSequence, enemyNormalSequence, enemyNonTargetSequence, enemyAmuletSequence,
									null, 0, evoIndex, allyClass, enemyClass, false);

			List<int> earlySequence = new List<int>();
			List<int> delaySequence = new List<int>();
			for (int i = 0; i < baseField.AttackerSequence.Count; i++)
			{
				AIVirtualCard attackerTemp = baseField.AttackerSequence[i];
				// Each attacker is mapped back to its position in allyFollowerSequence by
				// originCard, because UpdateAttackerSequence takes follower indices.
				int originalIndex = allyFollowerSequence.FindIndex((card) => { return card.originCard == attackerTemp.originCard; });
				if (attackerTemp.isDelayAttack)
				{
					delaySequence.Add(originalIndex);
				}
				else
				{
					earlySequence.Add(originalIndex);
				}
			}

			// Non-delay attackers go first in their original relative order, then delay attackers
			// in theirs. Example: base order [2 (delay), 0, 1] becomes [0, 1, 2].
			List<int> refreshedSequence = new List<int>();
			refreshedSequence.AddRange(earlySequence);
			refreshedSequence.AddRange(delaySequence);
			alternativePattern.UpdateAttackerSequence(refreshedSequence.ToArray(), allyFollowerSequence, evoIndex);

			// If the reordered simulation fails, baseField and maxValue are returned unchanged.
			if (alternativePattern.ExecSimulation())
			{
				bool isGuardBreakPattern = false;
				float curFieldValue = alternativePattern.EvaluateField(useEvoPenaltyType, out isGuardBreakPattern);

				if (curFieldValue > maxValue)
				{
					maxValue = curFieldValue;
					maxField = alternativePattern;
				}
			}

			return maxField;
		}

		/// <summary>
		/// 現在の場の評価
		/// </summary>
		/// <returns></returns>
		public float EvaluateCurField()
		{
			// Scores the board as cloned, without calling ExecSimulation, with no evo and the
			// DO_NOT_USE penalty type.
			AIVirtualField curField =
				new AIVirtualField(AI, paramQuery, styleQuery, allyFollowerSequence, allyAmuletSequence,
									enemyGuardSequence, enemyNormalSequence, enemyNonTargetSequence, enemyAmuletSequence,
									null, 0, -1, allyClass, enemyClass, false);
			bool isGuardBreakPattern;
			return curField.EvaluateField(UseEvoPenaltyType.DO_NOT_USE, out isGuardBreakPattern);
		}

		/// <summary>
		/// 攻撃パターンから生成した仮想場を返す（シミュレートするかどうかはお任せします）
		/// </summary>
		/// <param name="breakPtnIndex"></param>
		/// <param name="evoIndex"></param>
		/// <returns></returns>
		public AIVirtualField GetAIVitualField(int breakPtnIndex = 0, int evoIndex = -1)
		{
			// Returns an unsimulated field built on the current lists; the defaults mean break
			// index 0 and no evo.
			return new AIVirtualField(AI, paramQuery, styleQuery, allyFollowerSequence, allyAmuletSequence,
				enemyGuardSequence, enemyNormalSequence, enemyNonTargetSequence, enemyAmuletSequence,
				null, breakPtnIndex, evoIndex, allyClass, enemyClass, false);
		}
	}
}
