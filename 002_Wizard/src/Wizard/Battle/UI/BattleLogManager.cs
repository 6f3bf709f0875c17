/*
 * Collects battle events into a scrolling log window and lets the player step through it with the
 * keyboard. Each AddLog* method builds BattleLogItem rows through _AddLogCommonOne, most of them
 * after a timing header from _AddLogSkillTiming, and keeps them in a pending list.
 * _ParentLogItemToGrid is reached from the EndLogBlock* methods, AddLogTurn and
 * AddLogMulliganChanged. It moves the pending rows into the window grid as one BattleLogItemSet,
 * keeps at most 30 sets, and shifts the scroll by the rows it trims. War rows need
 * BeginLogBlockWar first, so that AddLogWar has before-fight copies to compare with the live
 * cards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Dialog.Setting;

namespace Wizard.Battle.UI
{
	/// <summary>
	/// The private constructor makes GetInstance the only way to create an instance, and the static
	/// CreateLogItem reads _instance. GetInstance must therefore run before any log is added, and
	/// SetUp must run before any row can be created; until then _battleLogRoot is null and every
	/// event is dropped.
	/// </summary>
	public class BattleLogManager
	{
		/// <summary>
		/// Fills in a freshly created row. _AddLogCommonOne invokes it synchronously, right after
		/// Setup and before the row is queued, so locals captured by the delegate still hold their
		/// current values.
		/// </summary>
		public delegate void FuncSetup( BattleLogItem logItem );

		/// <summary>
		/// Upper bound on committed sets. When the count has already reached it, _SetupLogItemSet
		/// destroys the oldest set before adding the new one, so the count never goes above 30.
		/// </summary>
		private const int BATTLELOG_BLOCK_MAX = 30;
		/// <summary>
		/// Margin kept between the selected row and the top or bottom edge of the visible clip band
		/// in KeyboardUpdateScrollView.
		/// </summary>
		private const float CARD_FRAME_HIGHT      = 48f;
		/// <summary>
		/// Multiplier that turns the selected row's world-space y into the panel units compared in
		/// KeyboardUpdateScrollView.
		/// </summary>
		private const float UI_SCREEN_HIGHT_HALF  = 320f;

		/// <summary>
		/// True from ShowLog until HideLog. New rows start active only while it is set, and
		/// keyboard selection does nothing while it is false.
		/// </summary>
		bool                _isBattleLogOpen;

		BattleMgrBase                   _battleMgr;
		BattlePlayer                    _battlePlayer;
		/// <summary>
		/// Before-fight snapshot set by BeginLogBlockWar and cleared by SetupWarActionLog and
		/// Clear. AddLogWar writes nothing while it is null.
		/// </summary>
		WarPair                         _warBefore;

		BattleLogWindow       _logWindow;
		BattleLogButton       _logButton;
		GameObject            _battleLogRoot;
		GameObject            _battleLogButtonRoot;
		/// <summary>
		/// Row currently clicked in the window. HideLog unclicks and clears it, and
		/// KeyboardUpdateLogList resumes keyboard selection from it.
		/// </summary>
		public BattleLogItem  _clickLogItem;

		/// <summary>
		/// Rows created since the last flush. _ParentLogItemToGrid moves them into the grid and
		/// then empties this list.
		/// </summary>
		List<BattleLogItem>     _logItemList    = new List<BattleLogItem>();
		/// <summary>
		/// Committed sets with the oldest at index 0. Both trimming and the keyboard list rely on
		/// this order.
		/// </summary>
		List<BattleLogItemSet>  _logItemSetList = new List<BattleLogItemSet>();

		// キーボードスクロール用
		int _oldLogItemSetCount = -1;
		/// <summary>
		/// Index into _logCardList. KeyboardResetSelect points it at the newest row.
		/// </summary>
		int                  _keyboardSelectLogNumber;
		/// <summary>
		/// Flat list of committed rows from oldest to newest, keeping only rows that have a
		/// non-class card. KeyboardUpdateLogList rebuilds it.
		/// </summary>
		List<BattleLogItem>  _logCardList           = new List<BattleLogItem>();
		/// <summary>
		/// Keyboard-selected row. Null means no key has moved the selection since the last reset.
		/// </summary>
		BattleLogItem        _selectBattleLog;
		/// <summary>
		/// Holds the first set seen at the last rebuild; _oldLogItemSetCount holds the count and
		/// starts at -1, so the first call always rebuilds. Trimming changes the first set and
		/// adding a set changes the count, so either one forces a rebuild.
		/// </summary>
		BattleLogItemSet     _oldClickLogItemSet;


		public bool IsOpen
		{
			get { return _isBattleLogOpen; }
		}

		/// <summary>
		/// Holds the VirtualClone results of the attacker and the defender taken at
		/// BeginLogBlockWar. AddLogWar treats them as the state before the fight and compares them
		/// with the live cards passed to it.
		/// </summary>
		class WarPair
		{
			public BattleCardBase		_attackCard;
			public BattleCardBase		_attackedCard;

			public WarPair( BattleCardBase attackCard, BattleCardBase attackedCard )
			{
				_attackCard		= attackCard.VirtualClone( attackCard.SelfBattlePlayer, attackCard.OpponentBattlePlayer );
				_attackedCard	= attackedCard.VirtualClone( attackedCard.SelfBattlePlayer, attackedCard.OpponentBattlePlayer );
			}
		}

		private BattleLogManager()
		{

		}

		#region 生成
		/// <summary>
		/// The one instance, created lazily by GetInstance and read by the static row factory.
		/// </summary>
		static BattleLogManager	_instance	= null;

		// ログ行生成
		public static BattleLogItem CreateLogItem()
		{
			// A missing root means SetUp has not run or Clear has removed it. Callers then get
			// null and skip the row without an error.
			if( null == _instance._battleLogRoot )
			{
				return null;
			}
			GameObject itemObj = Object.Instantiate( Resources.Load( "Prefab/UI/Log/BattleLogItem" ) ) as GameObject;
			if( null == itemObj )
			{
				return null;
			}
			// The row starts under the window root and is visible only if the log is open.
			// _ParentLogItemToGrid later moves it to the grid and activates it either way.
			itemObj.transform.parent = _instance._battleLogRoot.transform;
			itemObj.SetActive( _instance._isBattleLogOpen );
			return itemObj.GetComponent< BattleLogItem >();
		}

		public static void DestroyLogItem( BattleLogItem logItem )
		{
			Object.Destroy( logItem.gameObject );
		}

		// ログアイテムセット生成
		public static BattleLogItemSet CreateLogItemSet()
		{
			BattleLogItemSet logItemSet = new BattleLogItemSet();
			return logItemSet;
		}

		/// <summary>
		/// Destroys the rows the set holds through DestroyAddedLogItem. _SetupLogItemSet calls this
		/// when it trims the oldest set.
		/// </summary>
		public static void DestroyLogItemSet( BattleLogItemSet logItemSet )
		{
			logItemSet.DestroyAddedLogItem();
			logItemSet = null;
		}



		// インスタンスの取得
		public static BattleLogManager GetInstance()
		{
			// Created on first request. The instance then lives across battles, and SetUp rebinds
			// it each time.
			if( _instance == null )
			{
				_instance = new BattleLogManager();
			}
			return _instance;
		}
		#endregion

		#region セットアップ
		/// <summary>
		/// Starts logging for one battle. Clear first removes any earlier window and button, then
		/// both prefabs are instantiated under parent at unit scale and left inactive. The button
		/// appears only once SetActiveShowButton or HideLog turns it on.
		/// </summary>
		public void SetUp( Transform parent, BattleMgrBase battleMgr, OperateMgr operateMgr, BattlePlayer battlePlayer )
		{
			Clear();

			BattleLogUtility.SetupStatic();

			_isBattleLogOpen			= false;
			_battleMgr					= battleMgr;
			_battlePlayer				= battlePlayer;

			// ログウィンドウを生成
			_battleLogRoot = Object.Instantiate( Resources.Load( "Prefab/UI/Log/BattleLog" ) ) as GameObject;
			_battleLogRoot.transform.parent = parent;
			_battleLogRoot.transform.localScale = Vector3.one;
			_battleLogRoot.SetActive( false );
			_logWindow = _battleLogRoot.GetComponent< BattleLogWindow >();

			// ログボタンを生成
			_battleLogButtonRoot = Object.Instantiate( Resources.Load( "Prefab/UI/Log/BattleLogBtn" ) ) as GameObject;
			_battleLogButtonRoot.transform.parent = parent;
			_battleLogButtonRoot.transform.localScale = Vector3.one;
			_battleLogButtonRoot.SetActive( false );
			_logButton = _battleLogButtonRoot.GetComponent< BattleLogButton >();
		}

		/// <summary>
		/// Destroys the window and button roots and drops the battle references, the snapshot, the
		/// pending rows and the committed sets. The keyboard lists and _isBattleLogOpen are left as
		/// they are, and SetUp resets the flag right after calling this.
		/// </summary>
		public void Clear()
		{
			_battleMgr			= null;
			_battlePlayer		= null;

			if( null != _battleLogRoot )
			{
				GameObject.Destroy( _battleLogRoot );
				_battleLogRoot = null;
			}
			if ( null != _battleLogButtonRoot )
			{
				GameObject.Destroy( _battleLogButtonRoot );
				_battleLogButtonRoot = null;
			}

			_logWindow = null;
			_logButton = null;
			_warBefore = null;
			_logItemList.Clear();
			_logItemSetList.Clear();
		}

		#endregion

		#region ログウィンドウの表示/非表示
		/// <summary>
		/// Plays the open or close sound only when the state really changes, so a repeated call
		/// with the same value is silent. It then sets the root active and lets the window run Show
		/// or Hide.
		/// </summary>
		void _SetActiveWindow( bool isActive )
		{
			if ( _battleLogRoot.activeSelf != isActive )
			{
				GameMgr.GetIns().GetSoundMgrIns().PlaySe( isActive ? Se.TYPE.SE_BATTLE_OPEN_LOG : Se.TYPE.SE_BATTLE_CLOSE_LOG );
			}

			_battleLogRoot.SetActive( isActive );
			if( isActive )
			{
				_logWindow.Show();
			}
			else
			{
				_logWindow.Hide();
			}
		}

		// ログボタンの表示/非表示
		public void SetActiveShowButton( bool isActive )
		{
			_logButton.gameObject.SetActive( isActive );
		}

		// ログの表示
		public void ShowLog()
		{
			// ログ表示
			_isBattleLogOpen = true;

            // カードの詳細表示を消す
			_battlePlayer.PlayerBattleView.HideDetailPanel();
			// Board input is off while the log covers the board. HideLog turns it back on.
			_battlePlayer.PlayerBattleView.SetTouchable( false );
			// Forces the detail panel to size 100 while the log is open. HideLog restores the size
			// chosen in the settings.
			_battleMgr.m_DetailMgr.m_DetailPanelControl.SetSize( 100 );

			//ログ表示
			_SetActiveWindow( true );
			SetActiveShowButton( false );

			// Every opening restarts keyboard selection at the newest row.
			KeyboardResetSelect();
		}

		// ログの非表示
		public void HideLog()
		{
			// The settings size is restored before the early return, so it also applies when the
			// log was not open.
			_battleMgr.m_DetailMgr.m_DetailPanelControl.SetSize( SettingBase.GetBattleDetailPanelSizePercent() );

			if( !_isBattleLogOpen )
			{
				return;
			}
			_isBattleLogOpen   = false;

			// 選択中のログを解除
			if (null != _clickLogItem)
			{
				// Unclicks the highlighted row so that it is not still marked when the log
				// reopens.
				_clickLogItem.OnUnClickLog();
				_clickLogItem = null;
			}

			_battlePlayer.PlayerBattleView.HideDetailPanel();
			_battlePlayer.PlayerBattleView.SetTouchable( true );
			_SetActiveWindow( false );
			SetActiveShowButton( true );
		}
		#endregion
		#region ログ追加の限定ブロック
		// 進化
		public void BeginLogBlockEvolution( BattleCardBase card )
		{
			// The evolution row is added here. The matching EndLogBlockEvolution flushes it
			// together with anything logged in between, such as skill rows.
			AddLogEvolution( card );
		}
		public VfxBase EndLogBlockEvolution()
		{
			// Commits the pending rows as one set. The shared NullVfx instance is returned to
			// satisfy the VfxBase return type.
			_ParentLogItemToGrid();
			return NullVfx.GetInstance();
		}

		// プレイ
		public void BeginLogBlockPlay( BattleCardBase card )
		{
			_AddLogCommonOne( card, delegate( BattleLogItem item ) { item.SetPlay(); } );
		}
		public VfxBase EndLogBlockPlay()
		{
			_ParentLogItemToGrid();
			return NullVfx.GetInstance();
		}

		// 再起動予約ターン変更開始
		public VfxBase BeginLogBlockTurnChangeReactive()
		{
			// Records nothing. Rows added before EndLogBlockTurnChangeReactive are flushed there.
			return NullVfx.GetInstance();
		}

		// 再起動予約ターン変更終了
		public VfxBase EndLogBlockTurnChangeReactive()
		{
			_ParentLogItemToGrid();
			return NullVfx.GetInstance();
		}

		// 戦闘ログ
		public VfxBase SetupWarActionLog()
		{
			// Opens a war action. It removes the pending rows from the list and forgets the old
			// snapshot, so if BeginLogBlockWar does not follow, AddLogWar records nothing.
			_logItemList.Clear();
			_warBefore = null;
			return NullVfx.GetInstance();
		}

		// 戦闘開始
		public VfxBase BeginLogBlockWar( BattleCardBase attackCard, BattleCardBase attackedCard )
		{
			// Snapshots both cards before damage is applied.
			_warBefore = new WarPair( attackCard, attackedCard );
			return NullVfx.GetInstance();
		}
		// 戦闘終了
		public VfxBase EndLogBlockWar( BattleCardBase attackCard, BattleCardBase attackedCard, bool needAttack )
		{
			// The arguments are unused. This only commits what AddLogWar and the other calls
			// queued since SetupWarActionLog.
			_ParentLogItemToGrid();
			return NullVfx.GetInstance();
		}

		// スキルエフェクトのタイプに応じたLogTypeを返す
		LogType GetTimingLogType( SkillBase skill )
		{
			if( null != skill.OnWhenPlayStart )
			{
				return LogType.WhenPlay;
			}
			if( null != skill.OnWhenDestroyStart )
			{
				return LogType.WhenDestroy;
			}
			return LogType.OtherEffect;
		}
		/// <summary>
		/// Adds a header row for the skill owner and its trigger before the effect rows that
		/// follow. It is skipped for a spell's play-start skill. It is also skipped when
		/// _CheckLastAddedSkillOwner finds that the newest pending owner row already has this card
		/// and timing type. Example: AddLogSkillGain on three targets calls this three times; if
		/// the first header counts as an owner row, the second and third calls look past the
		/// non-owner gain rows, find it, and return.
		/// </summary>
		void _AddLogSkillTiming( SkillBase skill, BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null )
		{
			// スキルの持ち主カードを取得
			BattleCardBase ownerCard	=skill.SkillPrm.ownerCard;

			// 呪文使用時ジャストならタイミングログは出さない
			if(ownerCard.IsSpell && skill.OnWhenPlayStart != null)
			{
				return;
			}

			// 一番最後に追加したスキルと設置効果がスキルの持ち主と同じカードだった場合もログを出さない
			if( _CheckLastAddedSkillOwner( ownerCard, GetTimingLogType(skill) ) )
			{
				return;
			}

			// isOwner is true for the header. This is the flag _CheckLastAddedSkillOwner filters
			// on through IsOwner.
			_AddLogCommonOne( ownerCard, delegate( BattleLogItem item ) {
				if( null != skill.OnWhenPlayStart )
				{
					item.SetTimingWhenPlay();
				}
				else if( null != skill.OnWhenDestroyStart )
				{
					item.SetTimingWhenDestroy();
				}
				else
				{
					item.SetTimingOther();
				}
			}, true, textureOption );
		}
		#endregion

		#region ベースのログ追加
		// ログを一つ追加(共通)
		void _AddLogCommonOne( BattleCardBase card, FuncSetup funcSetup, bool isOwner = false, BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null )
		{
			// Creates the row and binds it to the card, which is null for turn rows, and to this
			// manager. It then runs the setter for the row type and queues the row. If no row can
			// be created, the event is dropped silently.
			BattleLogItem logItem = CreateLogItem();
			if( null == logItem )
			{
				return;
			}
			logItem.Setup( card, _battlePlayer, _battleMgr, this, isOwner, textureOption );
			funcSetup( logItem );
			_logItemList.Add( logItem );
		}

		// ログを複数追加(共通)
		void _AddLogCommon( List<BattleCardBase> cards, FuncSetup funcSetup, bool isOwner = false, BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null )
		{
			// Writes one row per card, all with the same setter, in list order.
			if( cards.Count <= 0 )
			{
				return;
			}
			for( int i = 0, max = cards.Count; i < max; ++ i )
			{
				_AddLogCommonOne( cards[i], funcSetup, isOwner, textureOption );
			}
		}

		// ログ追加
		void _ParentLogItemToGrid()
		{
			// ログがなかったら処理を抜ける
			if( _logItemList.Count <= 0 )
			{
				return;
			}

			// スクロールの爆発回避のためスクロールできる量の調整を記憶しておく
			Vector3 oldPos		= _logWindow._scrollView.transform.localPosition;	// グリッドになっているシーン概要の位置
			Vector2 oldRegion	= _logWindow._scrollView.panel.clipOffset;			// 見えている領域

			// ログアイテムのセット作成
			int logCount		= _SetupLogItemSet();

			// 今回のログの処理
			BattleLogItem logItem = null;
			Transform locator = null;
			// Each pending row goes into the grid at unit scale and at the origin and becomes
			// visible. Its locator child gets the x offset the row reports through GetPosX.
			for( int i = 0, max = _logItemList.Count; i < max; ++ i )
			{
				logItem = _logItemList[i];
				logItem.transform.parent = _logWindow._logGrid.transform;
				logItem.transform.localScale = Vector3.one;
				logItem.transform.localPosition = Vector3.zero;
				logItem.gameObject.SetActive( true );
				locator = logItem.GetLocator();
				locator.localPosition = new Vector3( logItem.GetPosX(), 0f, 0f );
			}
			// After sorting, every row left from a trimmed set has moved one cell per removed row,
			// so the view is pushed back by the same distance. Example: with a cell height of 60
			// and a trimmed set of 3 rows, logCount is 3. The position then drops by 180 and the
			// clip offset rises by 180; with nothing trimmed both stay put.
			_logWindow.SortLogItem();

			// スクロールの爆発回避処理
			oldPos.y		-= ( _logWindow._logGrid.cellHeight ) * logCount;
			oldRegion.y		+= ( _logWindow._logGrid.cellHeight ) * logCount; 
			// The position is held no lower than _posYDefault and the clip offset no higher than
			// its negation. These are mirrored limits, because the position and the offset move in
			// opposite directions.
			if( oldPos.y < _logWindow._posYDefault )
			{
				oldPos.y = _logWindow._posYDefault;
			}
			if( oldRegion.y > ( -_logWindow._posYDefault ) )
			{
				oldRegion.y = ( -_logWindow._posYDefault );
			}
			// The position and the clip offset are written together so that the content and the
			// clipping stay in step.
			_logWindow._scrollView.transform.localPosition	= oldPos;
			_logWindow._scrollView.panel.clipOffset			= oldRegion;

			// Empties the pending list, since its rows now belong to the new set.
			_logItemList.Clear();
		}
		#endregion

		#region ログ追加の項目ごと
		// ログアイテムセット追加
		int _SetupLogItemSet()
		{
			// Returns how many rows the trimmed oldest set held, or 0 if nothing was trimmed or
			// nothing is pending.
			int col = 0;	// 消えた分だけ位置をずらすためのカウント数

			// ログアイテムがなかったら処理を抜ける
			if( _logItemList.Count <= 0 )
			{
				return col;
			}

			// ウィンドウ内のログ量が一定より大きくなったら一番昔に登録したログを消す
			if( _logItemSetList.Count >= BATTLELOG_BLOCK_MAX )
			{
				// Removes the oldest set from the list, destroys its rows, and returns its row
				// count so the caller can shift the scroll.
				BattleLogItemSet set = _logItemSetList[0];
				_logItemSetList.RemoveAt( 0 );
				col = set._logItemList.Count;
				DestroyLogItemSet( set );
			}

			// 新しいログを生成する
			var newLogSet = CreateLogItemSet();
			newLogSet.AddLogItem( _logItemList );
			_logItemSetList.Add( newLogSet );

			// 消した数を返す
			return col;
		}

		// カードが狂戦士状態なのでログを追加する。一つ目はダメージによるものかどうか
		bool _IsAddLogBerserk( BattleCardBase beforeDamage, BattleCardBase afterDamage )
		{
			// ダメージ前からすでに死んでいたらログを出さない
			if( beforeDamage.IsDead )
			{
				return false;
			}

			// クラスが吸血鬼のときしか狂戦士にならないので
			// クラスじゃないのに狂戦士になる可能性は無視
			if( !beforeDamage.IsClass )
			{
				return false;
			}

			// 吸血鬼クラスでなかったら出さない
			CardBasePrm.ClanType clanType = (CardBasePrm.ClanType)( beforeDamage.IsPlayer ? GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId() :GameMgr.GetIns().GetDataMgrIns().GetEnemyClassId() );
			if( clanType != CardBasePrm.ClanType.VAMPIRE )
			{
				return false;
			}

			// Forced berserk is skipped here. AddLogSkillForceBerserk writes its own row for it.
			if( beforeDamage.IsForceBerserk )
			{
				return false;
			}

			// ダメージ前のHPが10より大きく、ダメージ後に10以下になったときだけ出す
			if(beforeDamage.Life <= 10 || afterDamage.Life > 10 )
			{
				return false;
			}

			// Example: life falling from 12 to 8 logs. Falling from 10 to 5 does not, since the
			// threshold was already crossed. Falling from 15 to 11 does not either.
			return true;
		}

		// カードが覚醒しているかログを追加する。一つ目は、現在覚醒しているかどうか　ダメージ後の生死は関係ない
		bool _IsAddLogAwake( BattleCardBase card , int ppTotalPrev)
		{
			// クラスが龍のときしか覚醒しないので
			// 覚醒前から覚醒していてはいけない
			// 覚醒後覚醒していないのはだめ
			CardBasePrm.ClanType clanType = (CardBasePrm.ClanType)( card.IsPlayer ? GameMgr.GetIns().GetDataMgrIns().GetPlayerClassId() :GameMgr.GetIns().GetDataMgrIns().GetEnemyClassId() );
			// The clan is looked up from the side's class id, in the same way as for berserk.
			if( clanType != CardBasePrm.ClanType.DRAGON )
			{
				return false;
			}

			// 覚醒しているときにスキルが発動した場合と、再起動予約で覚醒が切れたことによりアタックした場合を想定している
			// そもそも変化がない場合はログを出さない
			if( ppTotalPrev >= 7 )
			{
				return false;
			}

			// True only when the PP total crosses 7. Example: 6 before and 7 now logs; 7 before
			// never logs; 5 before and 6 now does not log.
			return card.SelfBattlePlayer.PpTotal >= 7;
		}

		// 戦闘をログに出していいか
		// 直前のアタックアクションで、ぶつかったカードが両方死んでしまうようなアタック以外のアクションがあったらだめ
		bool _IsAddLogWar( BattleCardBase attackCard, BattleCardBase attackedCard )
		{
			// Callers pass the before-fight copies. A card already dead when the fight began
			// therefore blocks the whole war log, while deaths caused by this fight do not.
			return !attackCard.IsDead && !attackedCard.IsDead;
		}


		//ログアイテム生成 戦闘が可能だるかどうかを確認してから使うので、例外は考慮しない
		BattleLogItem _CreateAttack( bool isCounter, BattleCardBase beforeAttackFrom, BattleCardBase afterAttackFrom, BattleCardBase beforeAttackTo, BattleCardBase afterAttackTo )
		{
			// クラスの場合は生成しない
			if( beforeAttackFrom.IsClass )
			{
				// Hits from a class card get no row. In the counter call the acting card is the
				// defender, so a hit on a class card gets no counter row.
				return null;
			}

			// ログ行生成
			BattleLogItem item = CreateLogItem();
			if( null == item )
			{
				return null;
			}

			// セットアップ 攻撃の前後でID自体は変わらないのでどっちでも持ってくることが可能。
			item.Setup( beforeAttackFrom, _battlePlayer, _battleMgr, this, false, BattleLogItem.CardTextureOption.Null );
			if( isCounter )
			{
				item.SetAttackCounter( beforeAttackTo, afterAttackTo );
			}
			else
			{
				item.SetAttack( beforeAttackTo, afterAttackTo );
			}

			return item;
		}

		// 戦闘
		public VfxBase AddLogWar( BattleCardBase attackCard, BattleCardBase attackedCard )
		{
			// Needs a BeginLogBlockWar in the same war action; without a snapshot nothing is
			// logged.
			if( _warBefore == null )
			{
				return NullVfx.GetInstance();
			}

			// カードが死んでしまったりしていたらそもそも戦闘を追加しない
			if( !_IsAddLogWar( _warBefore._attackCard, _warBefore._attackedCard ) )
			{
				return NullVfx.GetInstance();
			}

			// 戦闘時に回復した場合ログの順番をちょっと入れ替える必要がある
			// 回復ログを配列より除外する
			BattleLogItem healLogItem = _logItemList.Find( delegate ( BattleLogItem item ) { return item.GetLogType() == LogType.Heal; } );
			_logItemList.Remove( healLogItem );

			// 1.攻撃ログ
			BattleLogItem attackLogItem = _CreateAttack( false, _warBefore._attackCard , attackCard , _warBefore._attackedCard , attackedCard );

			// 2.反撃ログ
			BattleLogItem counterLogItem = _CreateAttack( true, _warBefore._attackedCard , attackedCard , _warBefore._attackCard , attackCard );

			// 攻撃の前後データを詰めてリストに追加
			if( null != attackLogItem )
			{
				// The final order is attack, counter, berserk for the attacker, berserk for the
				// defender, then the heal row.
				_logItemList.Add( attackLogItem );
			}
			if( null != counterLogItem )
			{
				_logItemList.Add( counterLogItem );
			}

			// 3.狂戦士状態
			CheckAndAddLogBerserk( _warBefore._attackCard, attackCard, false );
			CheckAndAddLogBerserk( _warBefore._attackedCard, attackedCard, false );

			// 回復ログがあったら最後にログに入れる（後でいれないと、文字が攻撃ログの上に出てしまうから）
			if( null != healLogItem )
			{
				_logItemList.Add( healLogItem );
			}

			return NullVfx.GetInstance();
		}

		// 進化(相棒覚醒)
		public void AddLogEvolution( BattleCardBase card )
		{
			// The row forces the evolved card art. BeginLogBlockEvolution also comes here.
			_AddLogCommonOne( card, delegate( BattleLogItem item ) { item.SetEvolution(); }, false, BattleLogItem.CardTextureOption.ForceEvolution );
		}


		// ターン
		public void AddLogTurn( bool isSelfTurn )
		{
			// A turn row has no card and is committed at once, so each turn marker forms a set of
			// its own.
			_AddLogCommonOne( null, delegate( BattleLogItem item ) { item.SetTurn( isSelfTurn ); } );

			// ログ追加
			_ParentLogItemToGrid();
		}

		// マリガン交換枚数ログ追加
		public void AddLogMulliganChanged( BattlePlayerBase player, int changedNum )
		{
			// Logged on the player's class card and committed at once.
			_AddLogCommonOne( player.Class, delegate( BattleLogItem item ) { item.SetMulliganChanged( changedNum ); } );

			// ログ追加
			_ParentLogItemToGrid();
		}

		// カードをドローした
		public void AddLogSkillDrawCard( List<BattleCardBase> drawCards, SkillBase skill )
		{
			// An empty list writes nothing, not even the timing header.
			if( drawCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			// One summary row on the drawing side's class card carries the whole list.
			// AddLogSkillDrawToken writes one row per card instead.
			_AddLogCommonOne( drawCards[0].SelfBattlePlayer.Class, delegate ( BattleLogItem item ) { item.SetDrawCard( drawCards ); } );
		}

		// トークンをドローした
		public void AddLogSkillDrawToken( List<BattleCardBase> drawCards, SkillBase skill )
		{
			if( drawCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( drawCards, delegate( BattleLogItem item ) { item.SetDrawToken(); } );
		}

		// カードを手札に戻した
		public void AddLogSkillReturnCard( List<BattleCardBase> returnCards, SkillBase skill )
		{
			if( returnCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( returnCards, delegate ( BattleLogItem item ) { item.SetReturnCard(); } );
		}
		// カードを捨てた
		public void AddLogSkillDiscard( List<BattleCardBase> discardCards, bool isPlayer, SkillBase skill )
		{
			if( discardCards.Count <= 0 )
			{
				return;
			}
			
			// ログ追加
			_AddLogSkillTiming( skill );
			// The player's discards get one row per card. The opponent's get one summary row on
			// their class card, built from the list.
			if( isPlayer )
			{
				_AddLogCommon( discardCards, delegate( BattleLogItem item ) { item.SetDiscardCard(); } );
			}
			else
			{
				_AddLogCommonOne( discardCards[0].SelfBattlePlayer.Class, delegate( BattleLogItem item ) { item.SetDiscardCardNum(discardCards); } );
			}
		}

		// スキルでカードを除外する（対戦相手）
		public void AddLogSkillBanishHand( List<BattleCardBase> banishCards, bool isPlayer, SkillBase skill )
		{
			if( banishCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			// The player's cards get a row each, and the opponent's get one summary row on their
			// class card.
			if( isPlayer )
			{
				_AddLogCommon( banishCards, delegate( BattleLogItem item ) { item.SetBanishHandCard(); } );
			}
			else
			{
				_AddLogCommonOne( banishCards[0].SelfBattlePlayer.Class, delegate( BattleLogItem item ) { item.SetBanishHandCardNum(banishCards); } );
			}
		}

		// スキルでカードを除外する（デッキ）
		public void AddLogSkillBanishDeck( List<BattleCardBase> banishCards, SkillBase skill )
		{
			if( banishCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			// A deck banish always gives one summary row on the class card of the first card's
			// side.
			_AddLogCommonOne( banishCards[0].SelfBattlePlayer.Class, delegate( BattleLogItem item ) { item.SetBanishDeckCardNum(banishCards); } );
		}

		// 墓場枚数を変化させる
		public void AddLogSkillChangeCemetery( int num, SkillBase skill )
		{
			if( num == 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			// Logged on the class card of the skill owner's side.
			_AddLogCommonOne( skill.SkillPrm.ownerCard.SelfBattlePlayer.Class, delegate( BattleLogItem item ) { item.SetChangeCemetery( num ); } );
		}

		// 詠唱枚数を変化させる
		public void AddLogSkillChangeChantCount( int num, BattleCardBase targetCard, SkillBase skill )
		{
			if( num == 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetChangeChantCount( num ); } );
		}

		// スキルでPPを変化させる
		public void AddLogSkillChangePP( BattleCardBase targetCard, int ppTotalPrev, SkillBase skill )
		{
			// The net change in the side's PP total. Example: 4 before and 6 now gives +2. A skill
			// that leaves the total unchanged writes no row and no header.
			int addPP = targetCard.SelfBattlePlayer.PpTotal - ppTotalPrev;
			if( addPP == 0 )
			{
				return;
			}
			_AddLogSkillTiming( skill );
			// The PP row comes first, then the awake check runs with isBySkill true.
			_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetChangePP( addPP ); } );

			// 覚醒ログを追加
			CheckAndAddLogAwake( targetCard, ppTotalPrev, true );
		}

		//  覚醒したときはログを追加する ターンスタート時も考慮したので引数にisbyskillみたいなのがある
		public void CheckAndAddLogAwake( BattleCardBase targetCard, int ppTotalPrev, bool isBySkill )
		{
			// isBySkill only chooses which awake row is written.
			if( !_IsAddLogAwake( targetCard, ppTotalPrev ) )
			{
				return;
			}
			_AddLogAwake( targetCard, isBySkill );
		}

		//  狂戦士状態になったかログを追加する。 ターンスタート時も考慮したので引数にisbyskillみたいなのがある
		public void CheckAndAddLogBerserk( BattleCardBase beforeDamage, BattleCardBase afterDamage, bool isBySkill )
		{
			// The berserk row is bound to the after-damage card.
			if( !_IsAddLogBerserk( beforeDamage, afterDamage ) )
			{
				return;
			}
			_AddLogBerserk( afterDamage,isBySkill );
		}

		// EPを設定する
		public void AddLogSkillSetEP( int ep, BattleCardBase targetCard, SkillBase skill )
		{
			// There is no change check, so a header and an EP row are always written.
			_AddLogSkillTiming( skill );
			_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetEP( ep ); } );
		}

		// 覚醒/狂戦士/潜伏を得る
		public void AddLogSkillGain( List<BattleCardBase> targetCards, SkillBase skill, SkillGainType gainType, int val1 = 0 )
		{
			for( int i = 0, max = targetCards.Count; i < max; ++i )
			{
				BattleCardBase targetCard = targetCards[i];
				// A card rejected by the skill's IsAddLogIfResident is skipped, with neither a
				// header nor a row.
				if( !skill.IsAddLogIfResident( targetCard ) )
				{
					continue;
				}

				// ログ追加
				_AddLogSkillTiming( skill );
				// The header call sits inside the loop but repeats only when another owner row
				// comes in between.
				_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetGain( gainType, skill.SkillPrm.ownerCard, val1 ); } );
			}
		}

		// スキルを付与する
		public void AddLogSkillAttachSkill( BattleCardBase targetCard, SkillBase skill, SkillBase attachedSkill )
		{
			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetAttachSkill( attachedSkill ); } );
		}

		// 攻撃禁止効果を付与する
		public void AddLogSkillCantAttack( List<BattleCardBase> targetCards, SkillBase skill, CantAttackType type )
		{
			for( int i = 0, max = targetCards.Count; i < max; ++i )
			{
				BattleCardBase targetCard = targetCards[i];
				if( !skill.IsAddLogIfResident( targetCard ) )
				{
					continue;
				}

				// ログ追加
				_AddLogSkillTiming( skill );
				// Rejected cards are skipped in the same way as in AddLogSkillGain.
				_AddLogCommonOne( targetCard, delegate( BattleLogItem item ) { item.SetCantAttack( type ); } );
			}
		}

		// 回復アタック力を回復する
		public void AddLogSkillAttackCountRecovery( List<BattleCardBase> targetCards, SkillBase skill )
		{
			if( targetCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( targetCards, delegate( BattleLogItem item ) { item.SetAttackCountRecovery(); } );
		}

		// デッキカードをトークンに変える
		public void AddLogSkillChangeDeck( BattleCardBase classCard, SkillBase skill )
		{
			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommonOne( classCard, delegate( BattleLogItem item ) { item.SetChangeDeck(); } );
		}

		// カードを召喚する
		public void AddLogSkillSummon( List<BattleCardBase> summonCards, SkillBase skill )
		{
			if( summonCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( summonCards, delegate( BattleLogItem item ) { item.SetSummon(); } );
		}

		// カードのステータスを加える
		public void AddLogSkillBuffAdd( List<BattleCardBase> buffCards, int addAttack, int addLife, SkillBase skill )
		{
			if( buffCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( buffCards, delegate( BattleLogItem item ) { item.SetBuffAdd( addAttack, addLife ); } );
		}

		// カードのステータスを乗算する
		public void AddLogSkillBuffMultiply( List<BattleCardBase> buffCards, int multiplyAttack, int multiplyLife, SkillBase skill )
		{
			if( buffCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( buffCards, delegate( BattleLogItem item ) { item.SetBuffMultiply( multiplyAttack, multiplyLife ); } );
		}

		public void AddLogSkillBuffSetAttack( List<BattleCardBase> buffCards, int setAttack, SkillBase skill )
		{
			if( buffCards.Count <= 0 )
			{
				return;
			}

			_AddLogSkillTiming( skill );
			_AddLogCommon( buffCards, delegate( BattleLogItem logItem ) { logItem.SetBuffSetAttack( setAttack ); } );
		}

		public void AddLogSkillBuffSetLife( List<BattleCardBase> buffCards, int setLife, SkillBase skill )
		{
			if( buffCards.Count <= 0 )
			{
				return;
			}

			_AddLogSkillTiming( skill );
			_AddLogCommon( buffCards, delegate( BattleLogItem logItem ) { logItem.SetBuffSetLife( setLife ); } );
		}

		// 手札カードのステータスを加える
		public void AddLogSkillBuffInHandAdd( List<BattleCardBase> buffCards, bool isPlayer, int addAttack, int addLife, SkillBase skill )
		{
			if( buffCards.Count <= 0 )
			{
				return;
			}
			// Hand buffs are only logged for the player's side.
			if( !isPlayer )
			{
				return;
			}
		
			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( buffCards, delegate( BattleLogItem item ) { item.SetBuffInHandAdd( addAttack, addLife ); } );
		}

		// HPスキル回復のログ（クラスのみ）
		public void AddLogSkillHeal( List<BattleCardBase> beforeHealCards, List<BattleCardBase> afterHealCards, SkillBase skill )
		{
			if( beforeHealCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			for( int i = 0, max = beforeHealCards.Count; i < max; ++i )
			{
				// The setter runs inside _AddLogCommonOne before the loop moves on, so the
				// captured i still points at the matching after-heal card. afterHealCards must be
				// at least as long as beforeHealCards.
				_AddLogCommonOne( beforeHealCards[i], delegate( BattleLogItem item ) { item.SetHealSkill( afterHealCards[i] ); } );
			}
		}

		// HP自動回復のログ（クラスのみ）
		public void AddLogHeal( BattleCardBase beforeHealCard, BattleCardBase afterHealCard )
		{
			// ログ追加
			_AddLogCommonOne( beforeHealCard, delegate( BattleLogItem item ) { item.SetHeal( afterHealCard ); } );
		}

		// スキルでカードにダメージ
		public void AddLogSkillDamage( BattleCardBase beforeDamage, BattleCardBase afterDamage, BattleCardBase beforeRefrection, BattleCardBase afterRefrection, SkillBase skill )
		{
			// ログ追加
			_AddLogSkillTiming( skill );
			// The target's rows come first, then the reflected pair if there is one. Each pair
			// gets its own death and berserk checks.
			_AddLogDamage( beforeDamage, afterDamage );
			if (null != beforeRefrection)
			{
				_AddLogDamage( beforeRefrection, afterRefrection );
			}
		}

		// ダメージログ追加
		void _AddLogDamage( BattleCardBase beforeDamage, BattleCardBase afterDamage )
		{
			_AddLogCommonOne( beforeDamage, delegate( BattleLogItem item ) { item.SetDamage( afterDamage ); } );

			// 死んでしまっている場合専用ログを追加
			if( BattleLogUtility.IsAddLogDeath( afterDamage ) )
			{
				// The death row follows the damage row in the same pending batch.
				AddLogDeath( afterDamage );
			}

			// 狂戦士状態になったログを追加
			CheckAndAddLogBerserk( beforeDamage, afterDamage, true );
		}

		// スキルでカードを破壊
		public void AddLogSkillDeath( List<BattleCardBase> deathCards, SkillBase skill )
		{
			if( deathCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogDeath( deathCards );
		}
		// スキル以外でカードを破壊
		public void AddLogDeath( BattleCardBase deathCard )
		{
			// Wraps the single card in a list so that deaths without a skill use the same
			// banish-or-destroy choice.
			_AddLogDeath( new List<BattleCardBase>() { deathCard } );
		}
		void _AddLogDeath( List<BattleCardBase> deathCards )
		{
			if( deathCards.Count <= 0 )
			{
				return;
			}

			_AddLogCommon( deathCards, delegate( BattleLogItem item )
			{
				// The choice is made per row from the bound card's deathTypes.
				if( item.GetCard().deathTypes.banishDestroy )
				{
					item.SetBanish();
				}
				else
				{
					item.SetDestroy();
				}
			} );
		}

		// 進化
		public void AddLogSkillEvolution( List<BattleCardBase> evolveCards, SkillBase skill )
		{
			if( evolveCards.Count <= 0 )
			{
				return;
			}

			// 進化状態にしたカードは進化アイコンを表示するためのオプションを設定する。
			BattleLogItem.CardTextureOption textureOption = evolveCards.Contains( skill.SkillPrm.ownerCard ) ? BattleLogItem.CardTextureOption.ForceEvolution : BattleLogItem.CardTextureOption.Null;

			// ログ追加
			_AddLogSkillTiming( skill, textureOption );
			// Evolved cards always show the evolved art. The header above uses it only when the
			// skill owner evolved itself.
			_AddLogCommon( evolveCards, delegate( BattleLogItem logItem ) { logItem.SetEvolutionBySkill(); }, false, BattleLogItem.CardTextureOption.ForceEvolution );
		}

		// カードを変身させる
		public void AddLogSkillMetamorphose( List<Skill_metamorphose.MetamorphoseCardPair> pairList, SkillBase skill )
		{
			if( pairList.Count <= 0 )
			{
				return;
			}

			// 変化のログを自陣と相手陣営で出す
			List<Skill_metamorphose.MetamorphoseCardPair> selfMetaList = pairList.Where( s => s.newCard.IsPlayer == true).ToList();
			// The opponent's transformations are listed only for cards now on the field, while all
			// of the player's are listed.
			List<Skill_metamorphose.MetamorphoseCardPair> oppMetaList = pairList.Where( s =>s.newCard.IsPlayer == false && s.newCard.IsOnField).ToList();

			// ログ追加
			if( selfMetaList.Count > 0 || oppMetaList.Count > 0 )
			{
				// A header is added only when at least one row follows it.
				_AddLogSkillTiming( skill );
			}
			for( int i = 0, max = selfMetaList.Count; i < max; ++ i )
			{
				// As with the heal loop, the setter runs before i moves on, so it reads the
				// matching pair.
				_AddLogCommonOne( selfMetaList[i].newCard, delegate( BattleLogItem item ) { item.SetMetamorphose( selfMetaList[i].oldCard ); } );
			}
			for( int i = 0, max = oppMetaList.Count; i < max; ++ i )
			{
				_AddLogCommonOne( oppMetaList[i].newCard, delegate( BattleLogItem item ) { item.SetMetamorphose( oppMetaList[i].oldCard ); } );
			}
		}

		// 合体
		public void AddLogSkillUnite( Skill_unite.UniteCardPair pair, SkillBase skill )
		{
			if( pair._materialCards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			// Material rows come first, then the resulting cards as summon rows.
			_AddLogCommon( pair._materialCards, delegate( BattleLogItem logItem ) { logItem.SetUniteMaterial(); } );
			_AddLogCommon( pair._uniteCards, delegate( BattleLogItem logItem ) { logItem.SetSummon(); } );
		}

		// 覚醒
		void _AddLogAwake( BattleCardBase classCard, bool isBySkill )
		{
			// スキルによる覚醒の場合
			if( isBySkill )
			{
				// The skill version of the awake row.
				_AddLogCommonOne( classCard, delegate( BattleLogItem logItem ) { logItem.SetAwakeBySkill(); }
				);
			}
			else//ターンスタート、再起動予約による覚醒の場合
			{
				_AddLogCommonOne( classCard, delegate( BattleLogItem logItem ) { logItem.SetAwakeByTurnStart(); }
				);
			}

		}
		// 狂戦士(HPが10以下になった場合に発生) 吸血鬼クラスのときだけログを出す。
		void _AddLogBerserk( BattleCardBase classCard , bool isBySkill )
		{
			// スキルによる狂戦士の場合
			if( isBySkill )
			{
				// The skill version of the berserk row.
				_AddLogCommonOne( classCard, delegate( BattleLogItem logItem ) { logItem.SetBerserkBySkill(); } );
			}
			else//戦闘による狂戦士の場合
			{
				_AddLogCommonOne( classCard, delegate( BattleLogItem logItem ) { logItem.SetBerserkByWar(); } );
			}
		}

		//強制狂戦士状態にする スキルの専用ログ
		public void AddLogSkillForceBerserk( BattleCardBase classCard , SkillBase skill)
		{
			_AddLogSkillTiming( skill );
			// Writes the berserk row directly. The threshold path in _IsAddLogBerserk skips cards
			// marked IsForceBerserk.
			_AddLogCommonOne( classCard, delegate( BattleLogItem logItem ) { logItem.SetBerserkBySkill(); } );
		}

		// 復活
		public void AddLogNecromance( BattleCardBase card )
		{
			_AddLogCommonOne( card, delegate( BattleLogItem logItem ) { logItem.SetNecromance(); } );
		}
		
		// 席を外す
		public void AddLogLose( List< BattleCardBase > cards, SkillBase skill )
		{
			if( cards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( cards, delegate( BattleLogItem logItem ) { logItem.SetLose(); } );
		}

		// チームチェンジ
		public void AddLogSkillChangeClan( List< BattleCardBase > cards, CardBasePrm.ClanType newClan, SkillBase skill )
		{
			if( cards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( cards, delegate( BattleLogItem logItem ) { logItem.SetChangeClan( newClan ); } );
		}

		// タイプチェンジ
		public void AddLogSkillChangeTribe( List< BattleCardBase > cards, CardBasePrm.TribeType newTribe, SkillBase skill )
		{
			if( cards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( cards, delegate( BattleLogItem logItem ) { logItem.SetChangeTribe( newTribe ); } );
		}


		// プレイ回数変化
		public void AddLogSkillChangePlayCount( List<BattleCardBase> cards , int cnt , SkillBase skill)
		{
			if ( cards.Count <= 0 )
			{
				return;
			}

			// ログ追加
			_AddLogSkillTiming( skill );
			_AddLogCommon( cards , delegate( BattleLogItem logItem ) { logItem.SetChangePlayCount( cnt ); } );
		}
		#endregion

		#region 個別
		// 一番最後に追加したスキルと設置効果がスキルの持ち主と同じカードだった場合もログを出さない
		bool _CheckLastAddedSkillOwner( BattleCardBase card, LogType timingLogType )
		{
			// Only the newest pending owner row decides: null rows and non-owner rows are skipped,
			// and the first owner row found gives the answer. Committed sets are never checked, so
			// a header reappears after each flush. Example: pending [header A WhenPlay, damage]
			// checked for A and WhenPlay gives true; [header A WhenPlay, header B Other, damage]
			// gives false for A.
			if( null == card )
			{
				return false;
			}

			if( null == _logItemList )
			{
				return false;
			}

			// lastIndexを求める
			for( int i = _logItemList.Count - 1; i >= 0; --i )
			{
				if( null == _logItemList[i] )
				{
					continue;
				}

				// スキルの持ち主ではないなら考慮しない
				if( !_logItemList[i].IsOwner() )
				{
					continue;
				}

				// 同じカードが持っているスキルなら
				if( _logItemList[i].GetCard() == card && _logItemList[i].GetLogType() == timingLogType )
				{
					return true;
				}

				// 同じカードではない場合はfalseにする
				return false;
			}

			// 正常にたとえば、ログがなかったなどの場合は、同じカードではなかったと考える
			return false;
		}
		#endregion

		#region ログ開いている時ののキーボード操作
		/*キーボードによる操作*/
		//指定数字分加算し、ログをスクロールさせる
		public void KeyboardSelectNext(int number)
		{
			// Moves toward newer rows, since higher indices are newer.
			KeyboardSelectNumber(number);
		}
		//指定数字分減算し、ログをスクロールさせる
		public void KeyboardSelectBack(int number)
		{
			// Moves toward older rows.
			KeyboardSelectNumber(-number);
		}

		//指定数字分変更させ、ログを選択しなおす
		public void KeyboardSelectNumber(int number)
		{
			// ログが開いてないなら行わない
			if (!_isBattleLogOpen)
			{
				// Keyboard selection is ignored while the log is closed.
				return;
			}

			//選択できるログが更新されていた場合、更新する
			KeyboardUpdateLogList();

			//選択できるログがなければ終了
			if (_logCardList.Count == 0)
				return;

			//すでに選択されていた場合に数字を足す
			if (_selectBattleLog != null)
			{
				// The first key press after a reset has no selection yet, so it selects the index
				// set by KeyboardResetSelect without moving. Example: with 5 rows, the first press
				// selects index 4, Back(2) then gives 2, and Back(5) clamps -3 to 0.
				_keyboardSelectLogNumber += number;
				//もし0以下になった場合最初の項目を選択
				if (_keyboardSelectLogNumber < 0)
					_keyboardSelectLogNumber = 0;
				//最後の項目よりも大きくなった場合最後の項目を選択
				if (_keyboardSelectLogNumber >= _logCardList.Count)
					_keyboardSelectLogNumber = _logCardList.Count - 1;
			}
			//選択できるなら選択
			if (_logCardList.Count > 0 &&
				_keyboardSelectLogNumber >= 0 &&
				_logCardList.Count > _keyboardSelectLogNumber &&
				_logCardList[_keyboardSelectLogNumber] != null &&
				_logCardList[_keyboardSelectLogNumber].gameObject.activeInHierarchy)
			{
				//ログ更新
				_selectBattleLog = _logCardList[_keyboardSelectLogNumber];
				// Only an existing row that is active in the hierarchy gets selected. Otherwise
				// the index has still moved, but the selection and the scroll stay. SendMessage
				// runs OnClickLog on the row's GameObject.
				_selectBattleLog.SendMessage("OnClickLog");

				//ログをスクロールさせる。
				KeyboardUpdateScrollView();
			}
		}

		//キーボード操作用のログ選択のリセット
		public void KeyboardResetSelect()
		{
			//log更新
			KeyboardUpdateLogList();

			//選択できるログがなければ終了
			if (_logCardList.Count == 0)
				return;

			//場に出ているログを最後にしていたののをリセットする。
			_keyboardSelectLogNumber = _logCardList.Count - 1;
			// With the selection cleared, the next key press selects the newest row first.
			_selectBattleLog = null;
		}

		//キーボード操作用のログ選択のリスト更新
		public void KeyboardUpdateLogList()
		{
			//ログがなければ選択できるログもない
			if (_logItemSetList.Count == 0)
			{
				// With no sets there is nothing to select. The cache keys are left as they were.
				_logCardList.Clear();
				return;
			}

			//同じ時は処理を行わない。
			if (_logItemSetList[0] == _oldClickLogItemSet &&
				_logItemSetList.Count == _oldLogItemSetCount)
				return;

			//古い情報を消す
			_logCardList.Clear();

			//ログカードがあるか
			for (int i = 0; i < _logItemSetList.Count; i++)
			{
				//古い順にみていき、カードがあれば足す
				foreach (BattleLogItem log in _logItemSetList[i]._logItemList)
				{
					// Walks the oldest set first and each set's rows in order, so indices rise
					// toward newer rows. Rows whose GetCard is null, and class rows, are not
					// listed.
					BattleCardBase card = log.GetCard();
					if (card != null)
					{
						//クラスは飛ばす
						if (card.IsClass)
							continue;

						_logCardList.Add(log);	//リストにカードを足す
					}
				}
			}

			//場に出ているログにナンバーをつける
			if (_clickLogItem != null && _logCardList.Contains(_clickLogItem))
			{
				// Resumes from the clicked row if it is still listed.
				_keyboardSelectLogNumber = _logCardList.IndexOf(_clickLogItem);
				_selectBattleLog = _logCardList[_keyboardSelectLogNumber];
			}

			//ログを格納し、更新を確認
			_oldClickLogItemSet = _logItemSetList[0];
			// Saves the cache keys for the next call.
			_oldLogItemSetCount = _logItemSetList.Count;
		}

		//スクロールを行う
		public void KeyboardUpdateScrollView()
		{
			//パネルを取る
			var panel = _logWindow._scrollView.panel;
			//ログ位置を取る
			float cardPos = _selectBattleLog.transform.position.y * UI_SCREEN_HIGHT_HALF;
			//範囲を取る
			var baseClip = panel.baseClipRegion;
			// Needs _selectBattleLog to be set. KeyboardSelectNumber calls this only after it
			// selects a row.
			var clip = panel.drawCallClipRange;

			//更新
			_logWindow._scrollView.MoveAbsolute(Vector3.zero);
			_logWindow._scrollView.UpdatePosition();

			//場所を取得
			float up = clip.w + baseClip.y - CARD_FRAME_HIGHT;
			// The visible band is baseClip.y plus or minus clip.w, with each side pulled in by 48
			// so that a whole row fits.
			float down = -clip.w + baseClip.y + CARD_FRAME_HIGHT;

			//上にログがある場合
			if (up < cardPos)
			{
				//上位置
				float sabUp = cardPos - up;
				//スクロールを動かす
				_logWindow._scrollView.transform.localPosition += Vector3.down * sabUp;
				// The view moves down by the overshoot and the clip offset moves up by the same
				// amount, which keeps the content and the clip aligned. Example: up at 200 and
				// cardPos at 260 gives an overshoot of 60.
				panel.clipOffset += Vector2.up * sabUp;
			}

			//下にログがある場合
			if (down > cardPos)
			{
				//下位置
				float sabDown = cardPos - down;
				//スクロールを動かす
				_logWindow._scrollView.transform.localPosition += Vector3.down * sabDown;
				// sabDown is negative here, so the same formulas move the view up instead.
				panel.clipOffset += Vector2.up * sabDown;
			}
		}
		#endregion
	}
}
