namespace Wizard
{
	/// <summary>
	/// The scenario data format: the row kinds and keys of the scenario parameter tables (CSV). The
	/// *_KEY enums number the (key, value) pairs of a command; values are the key numbers in the data.
	/// </summary>
	public static class ScenarioFormat
	{
		/// <summary>Keys of the common parameter table (scenario_param_common): column 0 is the key, column 1 the value. Nothing marks the heading row.</summary>
		public enum COMMON_KEY
		{
			Nothing = 0,
			メッセージ_スピード = 1,
			BGM_音量 = 2,
			環境音_音量 = 3,
			動画_音量 = 4,
			BGM_最初から再生_フェードイン時間 = 5,
			BGM_途中から再生_フェードイン時間 = 6,
			BGM_停止_フェードアウト時間 = 7,
			BGM_クロスフェード_フェードアウト時間 = 8,
			BGM_クロスフェード_フェードイン時間 = 9,
			環境音_再生_フェードイン時間 = 10,
			環境音_停止_フェードアウト時間 = 11,
			ボイス_停止_フェードアウト時間 = 12,
			SE_停止_フェードアウト時間 = 13,
			_3Dカメラ_視野 = 14,
			_3Dカメラ_ニアクリップ = 15,
			_3Dカメラ_ファークリップ = 16
		}

		/// <summary>Row kinds of a scenario parameter table: column 0 of every row; used as the index of the setup table, so below 16.</summary>
		public enum DEF
		{
			ヘッダ = 0,
			_BGM = 1,
			環境音 = 2,
			ボイスキューシート = 3,
			SEキューシート = 4,
			_背景 = 5,
			キャラ = 6,
			プレハブ = 7,
			名前テキスト = 8,
			テキスト = 9,
			_メッセージ = 10,
			シナリオ = 11,
			シナリオ終了 = 12,
			_エンディング = 13,
			動画 = 14,
			_3Dオブジェクト = 15
		}

		/// <summary>Kinds of prefab a scenario shows.</summary>
		public enum PREFAB_TYPE
		{
			キャラエフェクト = 0,
			背景エフェクト = 1,
			MAX = 2
		}

		/// <summary>Where the speaker's name is shown.</summary>
		public enum NAME_DISP_POS
		{
			左 = 0,
			中央 = 1,
			右 = 2
		}

		/// <summary>Commands of a scenario step; used as the index of the command table, so below 30.</summary>
		public enum CMD
		{
			BGM_音量 = 0,
			BGM_再生 = 1,
			BGM_停止 = 2,
			BGM_クロスフェード = 3,
			環境音_音量 = 4,
			環境音_再生 = 5,
			環境音_停止 = 6,
			ボイス = 7,
			SE_再生 = 8,
			SE_停止 = 9,
			背景 = 10,
			キャラ = 11,
			プレハブ = 12,
			背景揺れ = 13,
			メッセージ = 14,
			遷移条件 = 15,
			フェードイン_黒 = 16,
			フェードアウト_黒 = 17,
			フェードイン_白 = 18,
			フェードアウト_白 = 19,
			エンディング_UI変更 = 20,
			エンディング_再生 = 21,
			動画_UI変更 = 22,
			動画_音量 = 23,
			動画_再生 = 24,
			動画_表示終了 = 25,
			_3Dカメラ = 26,
			_3Dオブジェクト = 27
		}

		/// <summary>Keys of the bgm volume command.</summary>
		public enum BGM_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the bgm play command.</summary>
		public enum BGM_PLAY_KEY
		{
			ID = 0,
			開始位置 = 1,
			フェードイン時間 = 2,
			実行遅延時間 = 3
		}

		/// <summary>Keys of the bgm stop command.</summary>
		public enum BGM_STOP_KEY
		{
			フェードアウト時間 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the bgm crossfade command.</summary>
		public enum BGM_CROSSFADE_KEY
		{
			ID = 0,
			開始位置 = 1,
			フェードアウト時間 = 2,
			フェードイン時間 = 3,
			実行遅延時間 = 4
		}

		/// <summary>Keys of the envsound volume command.</summary>
		public enum ENVSOUND_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the envsound play command.</summary>
		public enum ENVSOUND_PLAY_KEY
		{
			ID = 0,
			開始位置 = 1,
			フェードイン時間 = 2,
			実行遅延時間 = 3
		}

		/// <summary>Keys of the envsound stop command.</summary>
		public enum ENVSOUND_STOP_KEY
		{
			ID = 0,
			フェードアウト時間 = 1,
			実行遅延時間 = 2
		}

		/// <summary>Keys of the voice command.</summary>
		public enum VOICE_KEY
		{
			ID = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the se play command.</summary>
		public enum SE_PLAY_KEY
		{
			ID = 0,
			開始位置 = 1,
			フェードイン時間 = 2,
			実行遅延時間 = 3
		}

		/// <summary>Keys of the se stop command.</summary>
		public enum SE_STOP_KEY
		{
			ID = 0,
			フェードアウト時間 = 1,
			実行遅延時間 = 2
		}

		/// <summary>Keys of the bg command.</summary>
		public enum BG_KEY
		{
			ID = 0,
			R = 1,
			G = 2,
			B = 3,
			実行遅延時間 = 4
		}

		/// <summary>Whether a character, prefab, camera or 3D object is turned on.</summary>
		public enum SWITCH
		{
			OFF = 0,
			ON = 1
		}

		/// <summary>How long a character stays.</summary>
		public enum CHARA_VALID_PERIOD
		{
			メッセージが終わるまで = 0,
			次に遷移するまで = 1
		}

		/// <summary>Front-to-back order of characters.</summary>
		public enum CHARA_LAYER
		{
			前面 = 0,
			背面 = 1,
			中間 = 2
		}

		/// <summary>Facing of a character or prefab.</summary>
		public enum DIR
		{
			通常 = 0,
			左右反転 = 1
		}

		/// <summary>Keys of the chara command.</summary>
		public enum CHARA_KEY
		{
			ID = 0,
			スイッチ = 1,
			有効期間 = 2,
			有効期間_時間 = 3,
			位置X = 4,
			位置Y = 5,
			位置Z = 6,
			前後関係 = 7,
			向き = 8,
			スケール = 9,
			表情 = 10,
			動き = 11,
			ボイス終了後の表情 = 12,
			ボイス終了後の動き = 13,
			実行遅延時間 = 14
		}

		/// <summary>Whether a prefab is visible.</summary>
		public enum VISIBILITY
		{
			OFF = 0,
			ON = 1
		}

		/// <summary>How long a prefab stays.</summary>
		public enum PREFAB_VALID_PERIOD
		{
			メッセージが終わるまで = 0,
			次に遷移するまで = 1
		}

		/// <summary>Keys of the prefab command.</summary>
		public enum PREFAB_KEY
		{
			タイプ = 0,
			ID = 1,
			スイッチ = 2,
			可視 = 3,
			有効期間 = 4,
			有効期間_時間 = 5,
			位置X = 6,
			位置Y = 7,
			位置Z = 8,
			向き = 9,
			スケール = 10,
			キャラ追従 = 11,
			キャラ追従位置オフセットX = 12,
			キャラ追従位置オフセットY = 13,
			前後関係 = 14,
			実行遅延時間 = 15
		}

		/// <summary>Keys of the message command.</summary>
		public enum MESSAGE_KEY
		{
			ID = 0,
			内容 = 1,
			スピード = 2
		}

		/// <summary>When a scenario step moves on to the next.</summary>
		public enum TRANS_CONDITION
		{
			メッセージ終了後にタップされたら = 0,
			動画再生が終了したら = 1
		}

		/// <summary>Keys of the trans condition command.</summary>
		public enum TRANS_CONDITION_KEY
		{
			条件 = 0,
			条件_時間 = 1
		}

		/// <summary>Keys of the fadein black command.</summary>
		public enum FADEIN_BLACK_KEY
		{
			時間 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the fadeout black command.</summary>
		public enum FADEOUT_BLACK_KEY
		{
			時間 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the fadein white command.</summary>
		public enum FADEIN_WHITE_KEY
		{
			時間 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the fadeout white command.</summary>
		public enum FADEOUT_WHITE_KEY
		{
			時間 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the swing bg command.</summary>
		public enum SWING_BG_KEY
		{
			ID = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the ending changeui command.</summary>
		public enum ENDING_CHANGEUI_KEY
		{
			実行遅延時間 = 0
		}

		/// <summary>Keys of the ending play command.</summary>
		public enum ENDING_PLAY_KEY
		{
			実行遅延時間 = 0
		}

		/// <summary>Keys of the movie changeui command.</summary>
		public enum MOVIE_CHANGEUI_KEY
		{
			実行遅延時間 = 0
		}

		/// <summary>Keys of the movie volume command.</summary>
		public enum MOVIE_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the movie play command.</summary>
		public enum MOVIE_PLAY_KEY
		{
			ID = 0,
			実行遅延時間 = 1
		}

		/// <summary>Keys of the movie displayend command.</summary>
		public enum MOVIE_DISPLAYEND_KEY
		{
			実行遅延時間 = 0
		}

		/// <summary>Keys of the  3dcamera command.</summary>
		public enum _3DCAMERA_KEY
		{
			スイッチ = 0,
			位置X = 1,
			位置Y = 2,
			位置Z = 3,
			X軸回転 = 4,
			Y軸回転 = 5,
			Z軸回転 = 6,
			視野 = 7,
			ニアクリップ = 8,
			ファークリップ = 9,
			実行遅延時間 = 10
		}

		/// <summary>Keys of the  3dobject command.</summary>
		public enum _3DOBJECT_KEY
		{
			ID = 0,
			スイッチ = 1,
			位置X = 2,
			位置Y = 3,
			位置Z = 4,
			X軸回転 = 5,
			Y軸回転 = 6,
			Z軸回転 = 7,
			スケール = 8,
			実行遅延時間 = 9
		}

		/// <summary>Sorting layer of the characters at the given layer.</summary>
		public static string GetCharaSortingLayerName(CHARA_LAYER layer)
		{
			switch (layer)
			{
			case CHARA_LAYER.前面:
				return "ScenarioCharaFront";
			case CHARA_LAYER.背面:
				return "ScenarioCharaBack";
			default:
				return "ScenarioCharaMiddle";
			}
		}
	}
}
