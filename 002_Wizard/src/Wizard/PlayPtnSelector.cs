/*
 * Collects scored play patterns and picks one at random from the highest scorers. PlayPtnComparer
 * orders patterns by value, highest first, and UniformityChoose sorts the list in place with it,
 * limits the choice to the first candidateNum entries and draws an index with the battle manager's
 * StableRandom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using Wizard.Battle;

namespace Wizard
{
	public class PlayPtnInfo
	{
		public int ptnIndex;
		public float value;
		public PlayPtnInfo(int _ptnIndex, float _value)
		{
			this.ptnIndex = _ptnIndex;
			this.value = _value;
		}
	}
	public class PlayPtnComparer : IComparer<PlayPtnInfo>
	{
		public PlayPtnComparer()
		{
		}
		public int Compare(PlayPtnInfo lhs, PlayPtnInfo rhs)
		{
			// Higher value sorts first; equal values return 0, and List.Sort is not stable, so
			// ties may end up in any order.
			if (lhs.value > rhs.value)
			{
				return -1;
			}
			else if (lhs.value < rhs.value)
			{
				return 1;
			}
			return 0;
		}
	}

	public class PlayPtnSelector
	{
		private List<PlayPtnInfo> _playPtnList;
		public PlayPtnSelector()
		{
			this._playPtnList = new List<PlayPtnInfo>();
		}
		public void Clear()
		{
			this._playPtnList.Clear();
		}
		public void Add(PlayPtnInfo info)
		{
			this._playPtnList.Add(info);
		}
		public int Count()
		{
			return this._playPtnList.Count;
		}

		public PlayPtnInfo UniformityChoose(int candidateNum, BattleMgrBase battleMgr)
		{
			this._playPtnList.Sort(new PlayPtnComparer());
			// With 5 patterns and candidateNum 3 the index comes from StableRandom(3); an empty
			// list or a candidateNum of 0 or less returns null.
			int candidate = Mathf.Min(candidateNum, this._playPtnList.Count);
			if (candidate <= 0)
			{
				return null;
			}
			int selectIndex = battleMgr.StableRandom(candidate);
			return this._playPtnList[selectIndex];
		}
	}
}
