/*
 * Holds the watched player's two-pick progress and is read and cleared by TwoPickWatch. Because it
 * is a struct, assigning a new value resets every field and flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Two pick watch data.
	/// </summary>
	public struct TwoPickWatchData
	{
		//カードを選択したかどうか
		public bool IsSendCardPick{ get; set; }

		//選択画面から戻るボタンを押した
		public bool IsReset{ get; set; }

		//デッキ作成失敗
		public bool IsRetryDeckCreate{ get; set; }

		//デッキ立候補始まり
		public bool IsBeginDeckStart{ get; set; }
		//クラス情報
		public int[] CandidateClassIds{ get; set; }
		/// <summary>
		/// TwoPickWatch treats 0 as no class chosen yet.
		/// </summary>
		public int SelectedClassId{ get; set; }

		//キャラクター情報
		public int[] CandidateCharacterIds{ get; set; }
		public int SelectedCharacterId{ get; set; }

		//カード情報
		public List<int>[,] CandidateCardIds{ get; set; }

		//デッキ情報
		public Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck Deck{ get; set; }
		public int PickGetTurn{ get; set; }
	}
}
