/*
 * Parses an arena listing response. The JsonData constructor turns each element of a JSON array
 * into an ArenaActiveListDetail in dataArray, in the array's order. ArenaFreeConvention maps a
 * convention object's fields onto properties, deriving IsStart from its status code and Rule from
 * its deck count. FreeConvention starts as an empty instance, and the JsonData constructor here
 * does not fill it.
 */
using System;

using LitJson;

public class ArenaActiveList : HeaderData
{
	public const int TWO_PICK = 0;

	// アリーナのリスト
	public ArenaActiveListDetail[] dataArray;

	//
	//フリーコンベンションのデータ
	//
	public ArenaFreeConvention FreeConvention = new ArenaFreeConvention();

	public ArenaActiveList()
	{
	}

	public ArenaActiveList(JsonData data) : this()
	{
		// With null input dataArray stays null, so callers must check it before iterating.
		if (data == null)
		{
			return;
		}

		// ひとまず開催されているコンベンションはリスト化できるってことで
		int iMax = data.Count;

		// リストの要素数を作成して
		dataArray = new ArenaActiveListDetail[iMax];

		// リストに値を格してく
		for (int i = 0; i < iMax; ++i)
		{
			var d = data[i];

			dataArray[i] = new ArenaActiveListDetail(d);
		}
	}
}

public class ArenaFreeConvention
{
	/// <summary>
	/// BO3デッキ登録数
	/// </summary>
	public const int BO3_DECK_NUM = 2;
	/// <summary>
	/// BO5デッキ登録数
	/// </summary>
	public const int BO5_DECK_NUM = 3;
	/// <summary>
	/// ステータス
	/// </summary>
	private enum Status { DeckEntry = 1, GameStart };

	/// <summary>
	/// 作るだけしか作ってないコンベンションのID(いったんarenaのAPIから取得しないってことで)
	/// </summary>
	public int Id { get; set; }

	/// <summary>
	/// 現在の参加状況(フラグで持たないと別コンベンションにも効いてしまうためid登録してフラグの代わりにする)
	/// </summary>
	public bool Participant { get; set; }

	/// <summary>
	/// Ruleのページにいくための情報
	/// </summary>
	public Wizard.RoomMatch.RoomConnectController.eRule Rule { get; set; }

	/// <summary>
	/// ゲームResult画面に行くかどうかの判定
	/// </summary>
	public bool IsStart { get; set; }

	/// <summary>
	/// デッキ登録数
	/// </summary>
	public int DeckEntryNum { get; set; }

	/// <summary>
	/// デッキ登録締切時間文字列
	/// </summary>
	public string DeckEntryLimitText { get; set; }

	public ArenaFreeConvention()
	{
	}

	public ArenaFreeConvention(JsonData data)
	{
		// An empty object leaves every property at its default, with Participant false and
		// DeckEntryLimitText null.
		if (data.Count > 0)
		{
			var jsonData = data;

			this.Id = jsonData["tournament_id"].ToInt();
			this.Participant = true;
			this.DeckEntryNum = jsonData["deck_number"].ToInt();
			DateTime endTime;
			// If the date fails to parse, endTime stays DateTime.MinValue and that value is still
			// formatted.
			DateTime.TryParse(jsonData["tournament_start_date"].ToString(), out endTime);
			this.DeckEntryLimitText = Wizard.ConvertTime.ToLocal(endTime, Wizard.ConvertTime.FORMAT.TIME_DATE_SHORT);

			// Only status 1 (DeckEntry) means not started; any other value, including unknown
			// ones, sets IsStart true.
			var stat = (Status)jsonData["status"].ToInt();
			switch (stat)
			{
				case Status.DeckEntry:
					this.IsStart = false;
					break;
				default:
					this.IsStart = true;
					break;
			}

			// Example: deck_number 2 gives NormalBO3, 3 gives NormalBO5, and any other count gives
			// Normal.
			switch (this.DeckEntryNum)
			{
				case BO3_DECK_NUM:
					this.Rule = Wizard.RoomMatch.RoomConnectController.eRule.NormalBO3;
					break;
				case BO5_DECK_NUM:
					this.Rule = Wizard.RoomMatch.RoomConnectController.eRule.NormalBO5;
					break;
				default:
					this.Rule = Wizard.RoomMatch.RoomConnectController.eRule.Normal;
					break;
			}
		}
	}
}
