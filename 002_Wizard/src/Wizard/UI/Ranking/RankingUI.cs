/*
 * Runs the ranking screen. On open it fetches the period list, and every tab, class or period
 * change then goes through ChangeRanking. ChangeRanking picks the info object and layout component
 * and starts a delayed fetch, and ChangeRanking_SetRankingData fills the rows. Fetched data sits
 * in a capped cache keyed by type, class and period, and is refetched after five minutes. Row
 * images go through LoadQueue, with textures shared by key and released together on close or on a
 * full change. A static flag makes a reopen wait until the previous close has finished its
 * cleanup.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Wizard.UI.Ranking.Info;

namespace Wizard.UI.Ranking {
	public class RankingUI : UIBase {
		//================================================================================
		// 内部クラス
		//********************************************************************************
		private class CacheType {
			//================================================================================
			// メンバ variable
			//********************************************************************************
			public DateTime _updateDateTime { get; private set; }
			public Scripts.Network.Data.TaskData.Ranking.Ranking _data { get; private set; }

			//================================================================================
			// メソッド
			//********************************************************************************
			public CacheType(DateTime updateDateTime, Scripts.Network.Data.TaskData.Ranking.Ranking data) {
				_updateDateTime = updateDateTime;
				_data = data;
			}
		}

		// ランキングのタイプ一覧
		public enum RANKING_TYPE {
			/// <summary>
			/// MIN and MASTER share 0 so loops can start at MIN. MAX is both the loop count and a
			/// sentinel meaning nothing is displayed, which forces ChangeRanking to treat the type
			/// as changed.
			/// </summary>
			MIN = 0,
			MASTER = 0,
			RANK_MATCH_CLASS = 1,
			TWOPICK = 2,
			MAX = 3,
		}

		//================================================================================
		// 変数(const)
		//********************************************************************************
		private const int RANKING_ITEM_MAX_NUM = 120;
		/// <summary>
		/// RANKING_ITEM_MAX_NUM above is the row count each component creates, so at most that many
		/// users are shown.
		/// </summary>
		private const int CLASS_TYPE_ONSTART = 0;
		/// <summary>
		/// Rows that must finish their image loads before the list is revealed; fewer are needed if
		/// fewer rows are shown.
		/// </summary>
		private const int LOAD_ITEM_MIN_NUM = 6;
		private const float UPDATE_INTERVAL_MINUTES = 5f;
		/// <summary>
		/// Delay before each fetch after the first open. A new ChangeRanking within it stops the
		/// pending one, so quick switching sends only the last request.
		/// </summary>
		private const float CONNECT_WAIT_SECONDS = 1f;
		/// <summary>
		/// Upper bound on cached entries; past it, the earliest registered key is dropped.
		/// </summary>
		private const int CACHE_MAX_NUM = 20;
		/// <summary>
		/// Passed as periodId to mean the first period in the list. Init also writes it into
		/// _dispClassType so that class 0 counts as a change.
		/// </summary>
		private const int RESET_PERIOD_ID = -1;

		//================================================================================
		// 変数(SerializeField)
		//********************************************************************************
		[SerializeField] private Menu _menu;
		/// <summary>
		/// After each type change, ChangeRanking keeps active only the one matching the info's
		/// display format.
		/// </summary>
		[SerializeField] private NormalRanking _normalRankingCompo;
		[SerializeField] private ClassRanking _classRankingCompo;

		//================================================================================
		// 変数(readonly)
		//********************************************************************************
		private LoadQueue _loadQueue = new LoadQueue();
		/// <summary>
		/// Texture per prefixed id. A null value means the load is queued but has not finished.
		/// </summary>
		private Dictionary<string, Texture> _loadTexDic = new Dictionary<string, Texture>();
		/// <summary>
		/// Paths of assets loaded so far, released as one group by InterruptLoad.
		/// </summary>
		private List<string> _unloadList = new List<string>();
		/// <summary>
		/// Filled once by CreateInfo and only read afterwards.
		/// </summary>
		private Dictionary<RANKING_TYPE, InfoBase> _infoDic = new Dictionary<RANKING_TYPE, InfoBase>();
		/// <summary>
		/// _cacheDic holds the data, and _cacheKeyList below keeps the same keys in registration
		/// order for eviction.
		/// </summary>
		private Dictionary<string, CacheType> _cacheDic = new Dictionary<string, CacheType>();
		private List<string> _cacheKeyList = new List<string>();

		//================================================================================
		// 変数(static)
		//********************************************************************************
		// ランキングのタイプ
		public static RANKING_TYPE s_rankingTypeOnStart = RANKING_TYPE.MIN;
		/// <summary>
		/// Static so that a new instance's Init waits until a previous instance's Final is done.
		/// Final also resets the opening tab above to MIN.
		/// </summary>
		private static bool s_isFinalizing = false;
		/// <summary>
		/// Indexed by rank and clamped to the last entry, and entry 0 is reached only by rank 0.
		/// Both gradient tables below use the same index, so all three must keep the same length.
		/// </summary>
		private static string[] PLATE_SPRITE_NAME_TABLE = new string[] {
			string.Empty,
			"ranking_plate_01",
			"ranking_plate_02",
			"ranking_plate_03",
			"ranking_plate_common"
		};

		/// <summary> グラデーション: 上側 </summary>
		private static Color[] GRADIENT_TOP_TABLE = new Color[] {
			default(Color),
			new Color(255f / 255, 244f / 255, 152f / 255),
			new Color(168f / 255, 206f / 255, 235f / 255),
			new Color(224f / 255, 201f / 255, 181f / 255),
			new Color(255f / 255, 255f / 255, 255f / 255),
		};

		/// <summary> グラデーション: 下側 </summary>
		private static Color[] GRADIENT_BOTTOM_TABLE = new Color[] {
			default(Color),
			new Color(197f / 255, 139f / 255,   0f / 255),
			new Color( 49f / 255, 126f / 255, 154f / 255),
			new Color(133f / 255,  85f / 255,  65f / 255),
			new Color( 60f / 255, 106f / 255, 139f / 255),
		};

		//================================================================================
		// 変数
		//********************************************************************************
		// ロードしているアイテム数
		private int _loadedCount = 0;

		// 表示ランキングのタイプ
		private RANKING_TYPE _dispRankingType;
		// クラスタイブインデックス
		private int _dispClassType;
		// 表示期間
		private Scripts.Network.Data.TableData.Ranking.RankingPeriod _dispPeriod = null;

		// 表示中のランキングの情報クラス
		private InfoBase _dispRankingInfo = null;
		// 使用するランキング表示コンポーネント
		private BaseRanking _useRankingCompo = null;

		// ランキングに切り替えたときに行う処理
		private Action _onFinishChangeRanking = null;

		// ローディング表示フラグ
		private bool _isDisplayLoadingIcon = false;
		// 表示状態を切り替えたランキングフラグ
		private bool _isChangedDispRanking = false;

		// ランキングデータ更新フラグ
		private bool _isUpdatedRankingData;

		/// <summary> ランキングデータ需要タスクのコルーチン </summary>
		private Coroutine _rankingDataGetCoroutine = null;

		//================================================================================
		// メソッド
		//********************************************************************************
		public override bool IsUseCommonBackground() {
			return true;
		}
		/// <summary>
		/// Leaving the scene is refused while the loading overlay is open.
		/// </summary>
		public override bool IsGetOutOfScene(Action backupExec) {
			if (UIManager.GetInstance().isOpenLoading()) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 初回起動時呼び出し
		/// </summary>
		public override void onFirstStart() {
			// ☆フッターメニューの表示フラグ
			IsShowFooterMenu = true;

			// CreateInfo must come first because CreateMenu reads each _infoDic entry for its menu
			// text.
			CreateInfo();
			CreateMenu();
			CreateNormalRanking();
			CreateClassRanking();

			// ☆シーンパラメータ生成
			var param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = 6;

			// ☆トップバーの生成
			GameObject obj_top = UIManager.GetInstance().CreateTopBar(
				this.gameObject, Data.SystemText.Get("OtherTop_0002"), UIManager.ViewScene.MyPage, true, param);
			obj_top.layer = LayerMask.NameToLayer("MyPage");

			// ☆直下の親クラスを呼ぶ
			base.onFirstStart();
		}

		/// <summary>
		/// 開いた時に呼び出し
		/// </summary>
		protected override void onOpen() {
			// ☆直下の親クラスを呼ぶ
			base.onOpen();

			StartCoroutine(Init());
		}

		/// <summary>
		/// ☆画面を閉じた時に呼び出し
		/// </summary>
		protected override void onClose() {
			// Final runs on the UIManager's coroutine host rather than this component, and it
			// calls base.onClose itself once its cleanup ends.
			UIManager.GetInstance().StartCoroutine(Final());
		}

		/// <summary> 初期化処理 </summary>
		private IEnumerator Init() {
			// データの読み込み処理完了まで待つ
			while (!Global.IS_LOAD_ALLDONE) {
				yield return null;
			}
			// 後始末処理の終了を待つ
			while (s_isFinalizing) {
				yield return null;
			}

			// The callback clears isLocked for any result code, so the screen continues even if
			// the period request did not succeed.
			bool isLocked = true;
			var task = new Scripts.Network.Task.Ranking.PeriodListTask();
			task.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(
				task,
				code => { isLocked = false; },
				null, null, true, false, true
			));
			while (isLocked) {
				yield return null;
			}

			// 表示中ランキングタイプにリセット値割り当て
			_dispRankingType = RANKING_TYPE.MAX;
			_dispClassType = RESET_PERIOD_ID;
			_dispPeriod = null;
			// 最初の開催期間のランキング表示
			ChangeRanking(s_rankingTypeOnStart, 0, RESET_PERIOD_ID, true, delegate {
				// 準備処理完了
				UIManager.GetInstance().OnReadyViewScene();
			});
		}

		/// <summary> 終了処理 </summary>
		private IEnumerator Final() {
			// 後始末処理推奨
			s_isFinalizing = true;

			// 全キャッシュ解放
			ClearAllCache();
			// ランキングタイプのリセット設定
			s_rankingTypeOnStart = RANKING_TYPE.MIN;

			// 読み込みの中断
			yield return UIManager.GetInstance().StartCoroutine(InterruptLoad());

			// ここで初めて後始末終了を明示
			s_isFinalizing = false;

			// 終わり
			base.onClose();
		}

		/// <summary> 読み込みの中断 </summary>
		private IEnumerator InterruptLoad() {
			// 保持中のロードをクリア
			_loadQueue.Clear();
			// クリア終了を待つ
			while (_loadQueue.IsClearing()) {
				yield return null;
			}
			// Assets are released only after the queue reports clearing is done. _loadTexDic is
			// emptied too, so every texture key loads again on the next fill.
			Toolbox.ResourcesManager.RemoveAssetGroup(_unloadList);
			_loadedCount = 0;
			_loadTexDic.Clear();
			_unloadList.Clear();
		}
		/// <summary> 読み込みの一時停止 </summary>
		private IEnumerator PauseLoad() {
			// 保持中のロードに一時停止を依頼
			_loadQueue.Pause();
			// 停止、または終了を待つ
			while (_loadQueue.IsChangingPause()) {
				yield return null;
			}
			// 読み込んでいたテクスチャのキーリストを新たなディクショナリにコピー
			_loadTexDic = _loadTexDic
				.Where(data => data.Value != null)
				.ToDictionary(data => data.Key, data => data.Value);
			// ロード済み数をリセット
			_loadedCount = 0;
		}

		/// <summary> 情報生成 </summary>
		private void CreateInfo() {
			// Creates one info object per type from MIN up to MAX, keyed by type.
			int rankingTypeNum = (int)RANKING_TYPE.MAX;
			for (int i = 0; i < rankingTypeNum; i++) {
				var type = (RANKING_TYPE)i;
				InfoBase info = null;
				switch (type) {
					case RANKING_TYPE.MIN:					info = new Info.Master();			break;
					case RANKING_TYPE.RANK_MATCH_CLASS:		info = new RankMatchClass();	break;
					case RANKING_TYPE.TWOPICK:				info = new TwoPick();			break;
					default: break;
				}
				_infoDic.Add(type, info);
			}
		}

		/// <summary> メニュー生成 </summary>
		private void CreateMenu() {
			var sysText = Data.SystemText;

			int rankingTypeNum = (int)RANKING_TYPE.MAX;
			for (int i = 0; i < rankingTypeNum; i++) {
				var info = _infoDic[(RANKING_TYPE)i];
				int menuItemIndex = i;
				// Items are added in enum order, so item i stands for RANKING_TYPE i.
				// menuItemIndex is copied on each pass so every delegate keeps its own value
				// instead of the shared loop variable.
				var menuItem = _menu.AddMenuItem(
					sysText.Get(info.GetMenuTextId()),
					delegate {
						// Setting the sentinel first makes even a reselected tab count as a type
						// change. That resets the component and restarts from class 0 and the
						// first period.
						_dispRankingType = RANKING_TYPE.MAX;
						ChangeRanking((RANKING_TYPE)menuItemIndex, 0, RESET_PERIOD_ID, false);
					}
				);
				menuItem.name = i.ToString() + "(Clone)";
			}
			// Only highlights the opening tab; Init loads its data later.
			_menu.SelectMenuItem((int)s_rankingTypeOnStart, true);
		}
		/// <summary> 通常ランキング生成 </summary>
		private void CreateNormalRanking() {
			// 通常ランキング表示初期化・作成
			_normalRankingCompo.Create(RANKING_ITEM_MAX_NUM);
			_normalRankingCompo.SetActive(true);
		}
		/// <summary> クラスランキング生成 </summary>
		private void CreateClassRanking() {
			// クラスランキング表示初期化・作成
			_classRankingCompo.Create(RANKING_ITEM_MAX_NUM, delegate(GameObject g, int classType) {
				// The class layout reports the tapped classType. The type stays the same and the
				// period goes back to the first one.
				ChangeRanking(_dispRankingType, classType, RESET_PERIOD_ID, false);
			});
			_classRankingCompo.SetActive(true);
		}

		/// <summary> ランキング表示の更新 </summary>
		private void ChangeRanking(RANKING_TYPE rankingType, int classType, int periodId, bool isInitialize, Action onFinish = null) {
			// ランキングデータ需要タスクコルーチンが記録されていれば
			if (_rankingDataGetCoroutine != null) {
				// 中止する
				StopCoroutine(_rankingDataGetCoroutine);
				// Stopping the pending delay means only the latest call within
				// CONNECT_WAIT_SECONDS reaches the fetch step.
				_rankingDataGetCoroutine = null;
			}

			// ランキング情報クラスの参照代入
			_dispRankingInfo = _infoDic[rankingType];

			// 期間リスト取得
			var periodList = _dispRankingInfo.GetPeriodList();
			// 期間IDがリセット用の値で、期間が存在すれば
			if (periodId == RESET_PERIOD_ID && periodList.Count > 0) {
				// 先頭の期間を代入
				periodId = periodList[0].id;
			}

			// ランキングタイプが異なる場合、クラスタイプが異なる場合、表示期間が異なる場合
			bool isRanking = _dispRankingType != rankingType;
			// Example: with period 12 shown, picking period 9 for the same type and class sets
			// only isPeriod, so loading is interrupted but the component is not reset.
			bool isClassType = _dispClassType != classType;
			// A null _dispPeriod, after Init or when an id matched no period, always counts as a
			// period change.
			bool isPeriod = (_dispPeriod == null) || (_dispPeriod.id != periodId);

			// 現在のランキングタイプ代入
			_dispRankingType = rankingType;
			// 現在のクラスタイプ代入
			_dispClassType = classType;
			// ランキングに対応する期間IDを検索して代入
			_dispPeriod = periodList.Find(p => p.id == periodId);

			// 呼び出し元がSceneの初期化時ならばローディング表示しない。それ以外はする。
			_isDisplayLoadingIcon = !isInitialize;

			// ランキングを切り替えたときに行う処理を記録
			_onFinishChangeRanking = onFinish;

			// 表示状態を切り替えるときはtrue;
			_isChangedDispRanking = isRanking || isClassType || isPeriod;

			// ランキングタイプに違いがあれば
			if (isRanking) {
				// The component is swapped and reset only on a type change; class and period
				// changes reuse it as it is.
				var prev = _useRankingCompo;
				// 情報表示形態に応じてコンポーネントを選択
				_useRankingCompo =
						_dispRankingInfo.IsDisplayFormat(InfoBase.DisplayFormat.Normal)
					?	_normalRankingCompo
					:	_classRankingCompo;
				// 表示するランキングコンポーネントに違いがあれば
				if (_useRankingCompo != prev) {
					// 使用するランキングコンポーネントをアクティブ化
					_useRankingCompo.SetActive(true);
					// 使われないコンポーネントのアクティブを解除
					if (_useRankingCompo != _normalRankingCompo) {
						_normalRankingCompo.SetActive(false);
					}
					if (_useRankingCompo != _classRankingCompo) {
						_classRankingCompo.SetActive(false);
					}
				}

				// 使用するランキングコンポーネントの初期化
				_useRankingCompo.Reset();
			}
			// 開始の処理
			_useRankingCompo.StartPreparing();

			// 表示中の期間が見つかったのならばヘッダーを表示
			string headerText = _dispPeriod != null ? Data.SystemText.Get(_dispRankingInfo.GetHeaderTextId(_dispPeriod._detailType)) : string.Empty;
			// The header key depends on the period's detail type, and with no matching period the
			// title is left blank.
			_useRankingCompo.SetTitle(headerText);

			// 表示中の期間が見つかったのならば注釈を表示
			string termText = _dispPeriod != null ? ConvertTime.ToLocal(_dispPeriod.beginTime, _dispPeriod.endTime, ConvertTime.FORMAT.TIME_DATE_LONG) : string.Empty;
			_useRankingCompo.SetAggregateTerm(termText);

			// 期間選択ボタンの有効化
			_useRankingCompo.SetSeasonSelectBtn(1 < periodList.Count, OnClickSeasonSelectBtn);

			// 開催されている期間が存在しなければ
			if (periodList.Count <= 0) {
				// ランキング表示
				for (int i = 0; i < _useRankingCompo._items.Length; i++) {
					// With no periods at all, every row is hidden and the empty list is shown at
					// once, with no fetch and no cache entry.
					var itemObj = _useRankingCompo._items[i].gameObject;
					if (itemObj.activeSelf) { itemObj.SetActive(false); }
				}
				DisplayRanking();
				return;
			}

			// 最終更新日から5分間経っているか、まだ参照したことのない期間はランキングデータ取得
			_rankingDataGetCoroutine = StartCoroutine(Timer.DelayMethod(isInitialize ? 0f : CONNECT_WAIT_SECONDS, delegate {
				// The flag is read again later to decide whether to cache what the info object
				// holds. When the entry is still fresh, the same follow-up runs directly with a
				// success code and no request.
				_isUpdatedRankingData = IsUpdatableRankingData();
				if (_isUpdatedRankingData) {
					// クラスランキングのタブは1からです
					int selectedIdx = _dispClassType + 1;
					var task = _dispRankingInfo.GetBaseTask(periodId, selectedIdx);
					StartCoroutine(Toolbox.NetworkManager.Connect(
						task,
						OnSuccess_GetRankingData,
						null, null, true, false, true
					));
				} else {
					// 一度参照したことがあればキャッシュから開催期間値を取り出す
					OnSuccess_GetRankingData(Cute.NetworkTask.ResultCode.Success);
				}
			}));

			// ローディング表示
			DisplayLoadingIcon(false);
		}
		/// <summary>
		/// Handles both fresh fetches and cache hits the same way; the result code is not examined.
		/// </summary>
		void OnSuccess_GetRankingData(NetworkTask.ResultCode code) {
			StartCoroutine(ChangeRanking_SetRankingData());
		}
		/// <summary>
		/// A full change interrupts loading, which empties the texture cache and releases loaded
		/// assets. A refresh of the same type, class and period only pauses loading: finished
		/// textures stay for reuse, and unfinished null placeholders are dropped so they are queued
		/// again.
		/// </summary>
		private IEnumerator ChangeRanking_SetRankingData() {
			// ローディング表示
			DisplayLoadingIcon(true);

			// ランキングを切り替える場合
			if (_isChangedDispRanking) {
				// 読み込みを中断
				yield return StartCoroutine(InterruptLoad());
			}
			// ランキングを再読み込みする場合、つまり、ランキングタイプ、クラスタイプは変わらず、読み込んだランキングの集計対象期間が異なる場合は
			else {
				// ロードの一時停止
				yield return StartCoroutine(PauseLoad());
			}

			// コルーチンが起動された時にランキングデータ更新可能かを調べていて、可能ならば
			if (_isUpdatedRankingData) {
				// データをキャッシュに登録
				RegisterRankingDataInCache();
			}
			// ランキングデータ取得
			var data = GetRankingDataCache();

			// Stays 0 when there is no data, or when the period is neither first in the list nor
			// marked hasHistory; every row is then hidden below.
			int viewItemNum = 0;

			// ランキングデータがnullでなければ
			if (data != null) {
				// ランキングリスト取得
				List<Scripts.Network.Data.TableData.Ranking.RankingUser> rankingList = data.rankingUserList;

				// 表示中の開催期間が、最新のものか、履歴のあるものだった場合
				if (_dispPeriod == _dispRankingInfo.GetPeriodList()[0] || _dispPeriod.hasHistory) {
					// 勝利数単位取得
					string winNumUnit = Data.SystemText.Get(_dispRankingInfo.GetUnitTextId(_dispPeriod._detailType));

					// ランキング表示対象数はコンポーネントの要素数とリストの要素数で少ない方になります
					viewItemNum = Mathf.Min(_useRankingCompo._items.Length, rankingList.Count);
					// ロードで表示を行う最低数を算出
					int loadItemMinNum = Mathf.Min(LOAD_ITEM_MIN_NUM, viewItemNum);

					// 表示対象数分以下のインデックス番目のランキングデータ情報の数だけ表示に反映
					for (int i = 0; i < viewItemNum; i++) {
						// viewItemNum is the smaller of row and user counts: 120 rows and 35 users
						// give 35, and loadItemMinNum is then min(6, 35) = 6.
						var user = rankingList[i];

						// 使用するゲーム内のオブジェクトを取得
						var item = _useRankingCompo._items[i];

						// オブジェクトが非アクティブならば
						if (!item.gameObject.activeSelf) {
							item.gameObject.SetActive(true);
						}

						// 対象がYOUならばY表示
						bool isYou = PlayerStaticData.UserViewerID == user.viewerId;
						var youMarkObj = item._youMarkLabel.gameObject;
						if (youMarkObj.activeSelf != isYou) { youMarkObj.SetActive(isYou); }

						// 順位（順位プレート用静的オブジェクト参照インデックス算出）<
						int rank = user.rankingRank;
						int plateTableNum = PLATE_SPRITE_NAME_TABLE.Length;
						// Example: rank 2 uses entry 2, while rank 9 with a five-entry table uses
						// entry 4, the last.
						int accessId = rank < plateTableNum ? rank : plateTableNum - 1;// 順位が対応数を超える際には末尾を

						//	プレート背景スプライト変更
						var baseSprite = item._sprite_base;
						string newSpriteName = PLATE_SPRITE_NAME_TABLE[accessId];
						if (baseSprite.spriteName != newSpriteName) { baseSprite.spriteName = newSpriteName; }

						// 順位表示
						item._label_order.text = rank.ToString();
						item._label_order.gradientTop = GRADIENT_TOP_TABLE[accessId];
						item._label_order.gradientBottom = GRADIENT_BOTTOM_TABLE[accessId];
						// プレイヤー名前表示
						item._label_playerName.text = user.name;
						// 勝利数表示
						item._label_winNum.text = user.score.ToString();
						// 勝利数単位表示
						item._label_winNumUnit.text = winNumUnit;

						// エンブレム取得・表示
						List<string> loadPathList = new List<string>();
						// Each attach call clears its texture now and returns the callback that
						// sets it when the row's load ends. When a call returns no path, a null is
						// added to the list.
						string loadPath = null;
						LoadQueue.Callback onEndLoad = null;
						onEndLoad += AttachEmblemTexture(user.emblemId, item._tex_emblem, out loadPath);
						loadPathList.Add(loadPath);
						onEndLoad += AttachDegreeTexture(user.degreeId, item._tex_degree, out loadPath);
						loadPathList.Add(loadPath);
						onEndLoad += AttachCountryTexture(user.countryCode, item._tex_country, out loadPath);
						loadPathList.Add(loadPath);
						onEndLoad += AttachRankIconTexture(user.rank, item._tex_rankIcon, out loadPath);
						loadPathList.Add(loadPath);

						// ロード最低数に達したら表示
						onEndLoad += delegate(string id) {
							// _loadedCount is shared by all rows and reset by InterruptLoad and
							// PauseLoad. Reaching the minimum reveals the list once, and later
							// rows keep filling in afterwards. Example: 3 rows give a minimum of
							// 3, so the third finished row calls DisplayRanking.
							_loadedCount++;
							if (_loadedCount == loadItemMinNum) {
								DisplayRanking();
							}
						};
						// Each row is queued in order, with its index as id, its paths and its
						// combined callback.
						_loadQueue.AddToLast(i.ToString(), loadPathList, null, onEndLoad);
					}
				}
			}

			// 表示対象外のアイテムを非表示
			for (int i = viewItemNum; i < _useRankingCompo._items.Length; i++) {
				// Rows beyond viewItemNum are hidden, so rows left over from a longer list do not
				// stay visible.
				var itemObj = _useRankingCompo._items[i].gameObject;
				if (itemObj.activeSelf) { itemObj.SetActive(false); }
			}

			// 表示対象があれば読み込み開始、なければそのまま表示
			if (viewItemNum > 0) {
				// With rows, DisplayRanking waits for the load callbacks. With none, no callback
				// would ever call it, so it runs directly.
				_loadQueue.Start();
			} else {
				DisplayRanking();
			}
		}

		/// <summary> ランキングの表示 </summary>
		private void DisplayRanking() {
			// ☆ローディング終了
			UIManager.GetInstance().closeInSceneCenterLoading(true);
			// ☆ランキングの表示終了処理実行
			_useRankingCompo.EndPreparing();

			// The action comes from the latest ChangeRanking call; Init uses it to report the
			// scene as ready.
			if (_onFinishChangeRanking != null) { _onFinishChangeRanking();}
		}
		/// <summary> ローディング表示の開始 </summary>
		private void DisplayLoadingIcon(bool isCollider) {
			// 表示フラグが立っていれば
			if (_isDisplayLoadingIcon) {
				// シーン内ローディング生成
				UIManager.GetInstance().createInSceneCenterLoading(true, !isCollider, true);
			}
		}

		/// <summary> キャッシュ登録キー取得 </summary>
		private string GetCacheRegisterKey() {
			// ランキングタイプ＋クラスタイプ＋検索期間IDの文字列
			return (_dispRankingInfo.GetType().Name + _dispClassType + _dispPeriod.id);
		}
		/// <summary> ランキングデータ更新可能かを調べる </summary>
		private bool IsUpdatableRankingData() {
			// 未登録ならば
			string cacheKey = GetCacheRegisterKey();
			// The key is the info class name, then the class index, then the period id: TwoPick,
			// class 0 and period 15 give TwoPick015. A missing key means a fetch is needed.
			if (!_cacheDic.ContainsKey(cacheKey)) {
				return true;
			}
			// 経過時間が指定分数以上ならば
			else if ((DateTime.Now - _cacheDic[cacheKey]._updateDateTime).TotalMinutes >= UPDATE_INTERVAL_MINUTES) {
				// An entry stored 4.9 minutes ago is reused, while one stored 5 minutes ago or
				// earlier is fetched again.
				return true;
			}
			return false;
		}
		/// <summary> ランキングデータを受信時間とともにキャッシュに登録 </summary>
		private void RegisterRankingDataInCache() {
			// Re-registering a key moves it to the end of _cacheKeyList. A new key when 20 are
			// held evicts the earliest registered, so age is measured by registration, not by last
			// read.
			string cacheKey = GetCacheRegisterKey();
			// このキーがかつて登録されていたら
			if (_cacheKeyList.Contains(cacheKey)) {
				_cacheDic.Remove(cacheKey);
				_cacheKeyList.Remove(cacheKey);
			} else {
				// リストが最大であれば
				if (_cacheKeyList.Count >= CACHE_MAX_NUM) {
					// 最初に登録されたキーが先頭なので先頭要素を取り出し
					int firstIdx = 0;
					string targetKey = _cacheKeyList[firstIdx];
					_cacheDic.Remove(targetKey);
					_cacheKeyList.RemoveAt(firstIdx);
				}
			}
			// Stores whatever GetRankingData returns after the fetch, stamped with the local time.
			_cacheDic.Add(cacheKey, new CacheType(DateTime.Now, _dispRankingInfo.GetRankingData()));
			_cacheKeyList.Add(cacheKey);
		}
		/// <summary> キャッシュからランキングデータを取得 </summary>
		private Scripts.Network.Data.TaskData.Ranking.Ranking GetRankingDataCache() {
			// Uses the current key; it is called after that key was either registered or found
			// fresh.
			return _cacheDic[GetCacheRegisterKey()]._data;
		}
		/// <summary> キャッシュを全て捨てる </summary>
		private void ClearAllCache() {
			_cacheDic.Clear();
			_cacheKeyList.Clear();
		}

		/// <summary> エンブレムのロード </summary>
		private LoadQueue.Callback AttachEmblemTexture(int id, UITexture uiTex, out string loadPath) {
			uiTex.mainTexture = null;
			// The prefixes e, d, r and c keep ids of different asset kinds apart in _loadTexDic.
			return AttachTexture("e" + id, ResourcesManager.AssetLoadPathType.Emblem_S, id.ToString(), uiTex, out loadPath);
		}
		/// <summary> 階級をロード </summary>
		private LoadQueue.Callback AttachDegreeTexture(int id, UITexture uiTex, out string loadPath) {
			uiTex.mainTexture = null;
			return AttachTexture("d" + id, ResourcesManager.AssetLoadPathType.Degree_S, id.ToString(), uiTex, out loadPath);
		}
		/// <summary> ランクアイコンをロード </summary>
		private LoadQueue.Callback AttachRankIconTexture(int id, UITexture uiTex, out string loadPath) {
			// 表示をクリア
			uiTex.mainTexture = null;
			// 下に2ケタ固定なのでインデックスに変換
			if (id <= 0) {
				// Ids below 1 get no texture and a null path. Valid ids are padded to two digits,
				// so 7 loads 07.
				loadPath = null;
				return null;
			}
			return AttachTexture("r" + id, ResourcesManager.AssetLoadPathType.RankIcon_S, id.ToString("00"), uiTex, out loadPath);
		}
		/// <summary> 国のアイコンをロード </summary>
		private LoadQueue.Callback AttachCountryTexture(string id, UITexture uiTex, out string loadPath) {
			// 表示をクリア
			uiTex.mainTexture = null;
			// A null or empty country code leaves the icon blank and yields no path.
			if (string.IsNullOrEmpty(id)) {
				loadPath = null;
				return null;
			}
			return AttachTexture("c" + id, ResourcesManager.AssetLoadPathType.Country_S, id.ToString(), uiTex, out loadPath);
		}
		/// <summary> テクスチャー表示 </summary>
		private LoadQueue.Callback AttachTexture(string dicKey, ResourcesManager.AssetLoadPathType loadType, string loadName, UITexture uiTex, out string loadPath) {
			// The first use of a key in a load cycle reserves it with null and returns a callback
			// that loads the texture, stores it, sets this row's image and records the path for
			// unloading; only that first call reports a path. Later uses return a callback that
			// copies whatever the dictionary holds when it runs.
			LoadQueue.Callback callback = null;
			loadPath = null;

			if (!_loadTexDic.ContainsKey(dicKey)) {
				// 読み込んだテクスチャーのキーを記録
				_loadTexDic.Add(dicKey, null);

				// テクスチャー読み込みと表示を後でする
				var resMgr = Toolbox.ResourcesManager;
				string tmpPath = loadPath = resMgr.GetAssetTypePath(loadName, loadType, false);
				callback += delegate(string id) {
					var uiReference = uiTex;
					var tex = resMgr.LoadObject(resMgr.GetAssetTypePath(loadName, loadType), true) as Texture;
					_loadTexDic[dicKey] = tex;
					uiReference.mainTexture = tex;
					// アンロードするときに必要なので
					_unloadList.Add(tmpPath);
				};
			} else {
				callback += delegate(string id) {
					uiTex.mainTexture = _loadTexDic[dicKey];
				};
			}
			return callback;
		}

		/// <summary> 期間選択ボタン押下時の処理 </summary>
		void OnClickSeasonSelectBtn() {
			GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// 期間リスト取得
			var periodList = _dispRankingInfo.GetPeriodList();

			// 表示リスト化
			List<int> periodIdList = new List<int>();
			// Index i in both lists refers to the same period, so the picker's index maps back to
			// an id.
			List<string> dispList = new List<string>();
			for (int i = 0; i < periodList.Count; i++) {
				var p = periodList[i];
				periodIdList.Add(p.id);
				dispList.Add(ConvertTime.ToLocal(p.beginTime, p.endTime, ConvertTime.FORMAT.TIME_DATE_LONG));
			}
			// ドラムロールダイアログ
			int selectPeriodId = _dispPeriod.id;
			// Moving the picker only updates the captured id; nothing reloads until the decision
			// button is pressed.
			var dialogAction = new Action<int>(delegate(int selectIdx) { selectPeriodId = periodIdList[selectIdx]; });
			var dialog = UIManager.GetInstance().CreateDrumrollDialogClose(dispList, periodIdList.IndexOf(selectPeriodId), dialogAction);
			dialog.SetTitleLabel(Data.SystemText.Get("Ranking_0303"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
			// Type and class are kept, so ChangeRanking sees at most a period change and the
			// component is not reset. Picking the same period takes the pause path and reuses a
			// fresh cache entry.
			dialog.onPushButton1 = delegate {
				ChangeRanking(_dispRankingType, _dispClassType, selectPeriodId, false);
			};
		}
	}
}
