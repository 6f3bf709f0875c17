/*
 * Plain data holders for enemy AI: a played card with its chosen target, a card with a damage
 * value, and a generic two-field pair.
 */
using System;

namespace Wizard
{
	/// <summary>
	///	バトル時に選択したユニットと、そのユニットが選択したターゲットをセットで保持するクラス
	/// </summary>
	//! AISkillTargetInfo
	public class AISkillTargetInfo
	{
		public BattleCardBase	playCard	= null;
		public BattleCardBase	target		= null;
		
		public AISkillTargetInfo() {}
	};
	
	//! AIBanishCardInfo
	public class AIBanishCardInfo
	{
		public BattleCardBase	playCard;
		public int				damage;
		
		public AIBanishCardInfo( BattleCardBase _card, int _damage )
		{
			this.playCard	= _card;
			this.damage		= _damage;
		}
	};

	// タプル構造
	//! Tuple
	public struct	Tuple<T1,T2>
	{
		public T1	first;
		public T2	second;
		
		public Tuple( T1 first , T2 second )
		{
			this.first	= first;
			this.second	= second;
		}
	};
}
