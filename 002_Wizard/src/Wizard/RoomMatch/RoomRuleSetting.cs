/*
 * Holds a room's chosen rule, its friend-watch flag and the decide and cancel callbacks, and maps
 * each rule to its display texts. Any rule missing from a switch gets an empty string.
 */
using System;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// ルーム設定クラス
	/// </summary>
	public class RoomRuleSetting
	{
		/// <summary>
		/// Defaults to Normal in the constructor.
		/// </summary>
		public RoomConnectController.eRule Rule { get; set; }	// エンジンの対戦IDから指定

		public bool EnableFriendWatch { get; set; }

		public Action OnDecide;
		public Action OnCancel;

		public RoomRuleSetting()
		{
			Rule = RoomConnectController.eRule.Normal;

			EnableFriendWatch = false;
		}

		/// <summary>
		/// Copies the callbacks as well as the values, so a copy answers to the same decide and
		/// cancel handlers.
		/// </summary>
		public void CopyFrom(RoomRuleSetting src)
		{
			this.Rule = src.Rule;
			this.EnableFriendWatch = src.EnableFriendWatch;
			this.OnDecide = src.OnDecide;
			this.OnCancel = src.OnCancel;
		}

		/// <summary>
		/// True only for TwoPick and TwoPickBackDraft; ReCreateDialog uses this to reopen the
		/// dialog in two-pick mode.
		/// </summary>
		public bool Is2Pick
		{
			get
			{
				switch (this.Rule)
				{
					case RoomConnectController.eRule.TwoPick:
					case RoomConnectController.eRule.TwoPickBackDraft:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// 対戦ルールからタイトルバーのテキストIDを取得
		/// </summary>
		public static string GetTopBarString(RoomConnectController.eRule rule)
		{
			SystemText text = Data.SystemText;
			switch (rule)
			{
				// 1Matchだけ特別テキストIDが割り振られていない
				// しかもタイトルバーにしか載せられないテキスト
				case RoomConnectController.eRule.Normal:
					return text.Get("Battle_0003");

				case RoomConnectController.eRule.TwoPick:
					return text.Get("RoomBattle_0054");

				case RoomConnectController.eRule.TwoPickBackDraft:
					return text.Get("RoomBattle_0081");

				case RoomConnectController.eRule.NormalBO3:
					return text.Get("RoomBattle_0082");

				case RoomConnectController.eRule.NormalBO5:
					return text.Get("RoomBattle_0083");
			}
			return string.Empty;
		}

		/// <summary>
		/// 対戦ルールからバトルタイプテキストを取得
		/// </summary>
		public static string GetBattleTypeString(RoomConnectController.eRule rule)
		{
			SystemText text = Data.SystemText;
			switch (rule)
			{
				case RoomConnectController.eRule.Normal:
				case RoomConnectController.eRule.NormalBO3:
				case RoomConnectController.eRule.NormalBO5:
					return text.Get("Battle_0463");
				case RoomConnectController.eRule.TwoPick:
					return text.Get("RoomBattle_0093");

				case RoomConnectController.eRule.TwoPickBackDraft:
					return text.Get("RoomBattle_0080");
			}
			return string.Empty;
		}

		/// <summary>
		/// 対戦ルールからルールテキストを取得
		/// </summary>
		public static string GetWinTypeString(RoomConnectController.eRule rule)
		{
			SystemText text = Data.SystemText;
			switch (rule)
			{
				case RoomConnectController.eRule.Normal:
					return text.Get("RoomBattle_0079");

				case RoomConnectController.eRule.NormalBO3:
					return text.Get("RoomBattle_0077");

				case RoomConnectController.eRule.NormalBO5:
					return text.Get("RoomBattle_0078");

				case RoomConnectController.eRule.TwoPick:
					return text.Get("RoomBattle_0093");

				case RoomConnectController.eRule.TwoPickBackDraft:
					return text.Get("RoomBattle_0080");
			}
			return string.Empty;
		}
	}
}
