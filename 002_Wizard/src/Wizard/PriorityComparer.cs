/*
 * Orders hand card indices for the enemy AI: a higher EvaluateHandPriority, scored against the
 * play pattern given at construction, comes first, and ties go to the lower-cost card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Master;
using Wizard.Battle;

namespace Wizard
{
	public class PriorityComparer : IComparer<int>
	{
		private EnemyAI m_ai;
		private IList<int> m_PlayPtn;
		public PriorityComparer(EnemyAI ai, IList<int>playPtn)
		{
			this.m_ai = ai;
			this.m_PlayPtn = playPtn;
		}
		public int Compare(int leftIndex, int rightIndex)
		{
			// Both priorities are recomputed on every comparison, so a sort calls
			// EvaluateHandPriority many times.
			float left = m_ai.EvaluateHandPriority(leftIndex, this.m_PlayPtn);
			float right = m_ai.EvaluateHandPriority(rightIndex, this.m_PlayPtn);
			if(left > right)
			{
				return -1;
			}
			else if (left < right)
			{
				return 1;
			}
			// Indices are positions in the AI ally's HandCardList; equal priority and equal cost
			// compare as equal.
			int leftCost = m_ai.ALLY.HandCardList[leftIndex].Cost;
			int rightCost = m_ai.ALLY.HandCardList[rightIndex].Cost;
			if (leftCost < rightCost)
			{
				return -1;
			}
			else if (leftCost > rightCost)
			{
				return 1;
			}
			return 0;
		}
	}
}
