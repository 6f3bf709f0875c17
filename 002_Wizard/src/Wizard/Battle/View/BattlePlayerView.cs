/*
 * Drives the local player's side of the battle screen by turning input-level requests into effect
 * objects registered with the battle manager's effect queue, and by raising events so other
 * components can react. These requests cover dragging cards, drawing attack arrows, choosing skill
 * targets, opening card details and ending the turn. A counter of touch locks gates input, and
 * isSelecting, set while a card is being played or targets chosen, keeps the detail panel shut.
 * Popups created here are tracked through AddPopUpPanel so they can be closed in bulk. The keyword
 * helpers scan NGUI rich-text markup for underlined or bold keywords, find the one tapped, recolor
 * it while pressed and scroll the keyword list to it.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Cute;

namespace Wizard.Battle.View
{
	/// <summary>
	/// Player-side specialization of BattlePlayerViewBase: the overrides supply this side's object
	/// names, hand, queue and in-play view factories, and the recovery sequences used to rebuild
	/// the screen.
	/// </summary>
	public class BattlePlayerView : BattlePlayerViewBase
	{
		#region 定数
		/// <summary>
		/// Slot 0 of each two-element range array built in SetKeyWordView holds the index of the
		/// '[' that opens the underline or bold tag.
		/// </summary>
		private const int KEY_WORD_START = 0; //キーワード抽出用の配列添え字（開始位置） // [TKT_Battle_0012]キーワードクリック位置算出処理、単語末尾の多字表示対応
		/// <summary>
		/// Slot 1 holds the index of the ']' that ends the matching closing tag, so a range spans
		/// the whole tagged keyword including its markup.
		/// </summary>
		private const int KEY_WORD_END = 1; //キーワード抽出用の配列添え字（終了位置） // [TKT_Battle_0012]キーワードクリック位置算出処理、単語末尾の多字表示対応
		private const int KEY_WORD_DIALOG_LINE_OBJECT = 0; //キーワード詳細のスプライトのハイライト
		/// <summary>
		/// NGUI color tag placed after the underline or bold opener while a keyword is pressed; the
		/// color is closed by '[-]'.
		/// </summary>
		private const string KEY_WORD_PRESS_COLOR = "[00d2e4]"; //キーワード（下線）をおさえている時　黄緑 // リッチテキストによるカラーコード
		/// <summary>
		/// Color tag restored when the press ends; KeyWordColorSetDefault writes it back in place
		/// of whatever color tag follows '[u]'.
		/// </summary>
		private const string KEY_WORD_COLOR = "[ffcd45]"; //キーワード（下線）　デフォルト　青 // リッチテキストによるカラーコード
		#endregion

		#region Fields
		/// <summary>
		/// Set by OpenCardDetail and cleared only by HideDetailPanel; CreateKeyPanel,
		/// CreateBuffPanel, isFieldDetailOn and isHandDetailOn read it, and the parameterless
		/// GetKeywords needs it to be non-null.
		/// </summary>
		public BattleCardBase m_DetailOpenCard; // カード詳細窓が開いた際のカード情報を保持
		/// <summary>
		/// Holds the instantiated move effect while CardMoveEffectSwitch(true) is in force and is
		/// nulled when it is switched off; HideModeEffect dereferences it, so it may only be called
		/// while the effect is on.
		/// </summary>
		public GameObject CardMoveEffect;
		public bool moveSeFirst = false; // [TKT_Battle_1655]キャンセル時にISseOnがtrueになっていても効果音を止めるのではなく、効果音が終わったら再生しない初期状態に戻す
		/// <summary>
		/// True from ReverseDetailCard until DetailReverseOver is called once the flip has
		/// finished.
		/// </summary>
		public bool isDetailRotating = false;
		/// <summary>
		/// Set by RegisterPlayCard and StartShowSelect, cleared by StopShowSelect and
		/// ForceStopShowSelect; while true ShowDetailPanel refuses to open any detail.
		/// </summary>
		private bool isSelecting = false;
		/// <summary>
		/// Number of outstanding input locks; input is allowed only at zero. Each
		/// SetTouchable(false) needs a matching SetTouchable(true) or the screen stays locked.
		/// </summary>
		private int Touchable = 0;

		/// <summary>
		/// Notifications for the detail panel opening, the evolve dialogue opening, a drag starting
		/// or being cancelled, and a lock-on target being set or released; OnRetire is attached to
		/// the retire dialog's first button.
		/// </summary>
		public event Action OnOpenDetailPanel;
		public event Action OnOpenEvolveDialoguePanel;
		public event Action OnStartMoveCard;
		public event Action OnCancelMoveCard;
		public event Action OnLockOn;
		public event Action OnReleaseLockOn;
		public event Action OnRetire;
		/// <summary>
		/// Predicates combined by CanPlayerEndTurnImmediately; the turn counts as endable without
		/// confirmation only if every subscriber returns true. Setup adds the default predicate.
		/// </summary>
		public event Func<bool> OnCheckImmediateTurnEnd;
		public event Action<BattleCardBase> OnSelect;

		/// <summary>
		/// StartShowSelect appends one restore action for a hand card; CancelSkillTargetSelect runs
		/// everything queued and then clears it, so each action runs at most once.
		/// </summary>
		public Action OnCancelSkillTargetSelect;
		/// <summary>
		/// Per-drag cleanup: the card overload of DragArrowStart adds the hiding of the attack
		/// selection effect, and DragArrowStop runs and clears it.
		/// </summary>
		private event Action OnStopDragArrow;

		#region キーボード操作の為の定数
		/// <summary>
		/// Effect objects kept only while a keyboard lock-on is shown, so their layer can be put
		/// back before the reference is dropped.
		/// </summary>
		private GameObject _keyboardTurnEndEffect = null;
		private GameObject _keyboardSkillEffect = null;
		public BattleCardBase _keyboardAttackCard = null;
		public bool _isEvolutionCardLanding = false;
		#endregion
		#endregion

		//  [TKT_Battle_1647]アラート追加
		public Vector3 firstHitPoint = new Vector3(0, 0, 0);
		//  [TKT_Battle_1647]アラート追加

		#region Properties
		protected override string HandDeckObjectName { get { return "HandDeck"; } }
		/// <summary>
		/// IsKeyboardFieldCard matches object names against this value with a substring test.
		/// </summary>
		protected override string InPlayCardObjectName { get { return "FieldCard"; } }
		protected override string CemeteryObjectName { get { return "PlayerSemetary"; } }
		protected override string BanishObjectName { get { return "PlayerBanish"; } }
		public override GameObject PpIcon 
		{
			get
			{
				// Looked up by name under the 3D container on each access rather than cached.
				return m_battle3DContainer.transform.FindChild("PPPanel").FindChild("PPIcon").gameObject;
			}
		}

		public override GameObject PpMaxIcon 
		{
			get
			{
				return m_battle3DContainer.transform.FindChild("PPPanel").FindChild("PPMaxLabel").gameObject;
			}
		}

		private ArrowControl ArrowCtrl { get { return BattleMgr.m_ArrowControl; } }
		private PanelMgr PanelMgr { get { return BattleMgr.m_PanelMgr; } }
		private SoundMgr SoundMgr { get { return GameMgr.GetIns().GetSoundMgrIns(); } }
		/// <summary>
		/// Set by LockOnAttackTarget and cleared by ReleaseLockOnTarget.
		/// </summary>
		public BattleCardBase m_CurrentTarget { get; private set; }
		public GameObject TurnEndBtn { get; private set; }
		public TurnEndButtonUI TurnEndButtonUI { get { return TurnEndBtn.GetComponent<TurnEndButtonUI>(); } }
		public bool IsMenuOpen { get; set; }
		/// <summary>
		/// Collects the result of each subscribed predicate and requires all of them to be true;
		/// with only the predicate added in Setup, it is true exactly when no follower can attack
		/// and no hand card is movable.
		/// </summary>
		public bool CanPlayerEndTurnImmediately { get { return OnCheckImmediateTurnEnd.GetAllFuncCallResults<bool>().All(condition => condition);	} }
		public bool _isEvolutionSkillSelect { get; set; }
		/// <summary>
		/// Returns the live list itself, so callers see entries vanish as dialogs close.
		/// </summary>
		public IList<BattleDialog> GetPopupPanelList { get { return PopUpPanelList; } }
		public bool IsEvolutionStart { get; set; }
		#endregion

		#region 初期化メソッド
		/// <summary>
		/// Entries are added by AddPopUpPanel and removed by each dialog's OnClose handler, so the
		/// list holds only dialogs that are still open.
		/// </summary>
		private IList<BattleDialog> PopUpPanelList = new List<BattleDialog>(); // プレイヤーが使用するポップアップのリスト

		public BattlePlayerView(BattlePlayer battlePlayer) : base( battlePlayer )
		{
		}

		/// <summary>プレイヤーが使用する各オブジェクトの初期化。[btlContainer]バトルの主に2Dオブジェクトの親</summary>
		public override void Setup( GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer )
		{
			base.Setup( statusPanel, uiContainer, btlContainer, battle3DContainer );
			// The turn ends without asking only when no follower can attack and no hand card can be played.
			OnCheckImmediateTurnEnd += () => !_battlePlayer.CheckAttackableCards() && !_battlePlayer.HandCardList.Any(c => c.Movable(true));

			// The turn end button is found by name under the UI container and moved to a fixed
			// local position.
			TurnEndBtn = uiContainer.transform.FindChild("TurnEndBtn").gameObject;
			TurnEndBtn.transform.localPosition = new Vector3(601.5f, -7.5f, 0);
			//  [TKT_Battle1742]場のカードがオーバーボードリミットになる
			//  [TKT_Battle1744]手札の公開枚数が正しくない
			CommonPanel.transform.localPosition = new Vector3(-140.0f, -160.0f, 0);
		}

		/// <summary>
		/// Discards every card view in the play queue at once, without waiting for their motions.
		/// </summary>
		public override void ClearPlayQueue()
		{
			PlayQueueView.ForceClearPlayQueue();
		}
		#endregion

		public override void ShowCommonPanel()
		{
			CommonPanel.SetActive( true );
		}

		#region モーションキューが再生中か否か
		/// <summary>
		/// Hides the played card in hand over 0.3 seconds and marks a selection as in progress,
		/// which blocks detail panels until StopShowSelect or ForceStopShowSelect runs.
		/// </summary>
		public void RegisterPlayCard( BattleCardBase actCard )
		{
			HandView.HideCardFromView( actCard.BattleCardView , 0.3f );
			isSelecting = true; 
		}
		#endregion

		#region 対象選択中表示
		/// <summary>
		/// Builds the opening of skill target selection as a parallel effect group and returns it
		/// unplayed; the caller must register it. The method itself adds one touch lock, which is
		/// released by the SetTouchable(true) in the start effect's OnStart, keeping the lock count
		/// balanced.
		/// </summary>
		public override VfxBase StartShowSelect(bool isOnField, BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
		{
			this.OnSelect.Call(actCard);
			HideTurnEndButton();
			SetTouchable(false);

			// For a card played from hand, hide it and queue a cancel action that takes its view
			// out of the play queue and shows it in hand again.
			if (actCard.IsInHand == true)
			{
				HandView.HideCardFromView(actCard.BattleCardView, 0.3f);
				OnCancelSkillTargetSelect += () =>
				{
					PlayQueueView.ForceRemoveCardFromView(actCard.BattleCardView);
					HandView.UnhideCardFromView(actCard.BattleCardView, 0.3f);
				};
			}
			// True only for the two hand-target filter types; handed to StartSkillSelectVfx along
			// with the selectable cards.
			bool isHandHidden = skill.ApplyingTargetFilter is SkillTargetHandFilter || skill.ApplyingTargetFilter is SkillTargetHandOtherSelfFilter;
			SelectCardList = selectableCards.ToList(); // スキル対象選択中に[SelectCardList]で管理する

			ParallelVfxPlayer MyVfx = ParallelVfxPlayer.Create( );

			// スペル選択中表示開始
			var startSkillSelectVfx = new StartSkillSelectVfx(SelectCardList, isHandHidden);
			startSkillSelectVfx.OnStart += () => 
			{
				SetTouchable(true);
				// Picks the evolve description when isEvol is set, otherwise the normal one, and
				// posts it to the side log at once.
				string discription = isEvol == true ? actCard.EvoSkillDisc : actCard.SkillDisc;
				BattleMgr.VfxMgr.RegisterImmediateVfx<ShowSideLogVfx>(new ShowSideLogVfx( actCard, discription, 0f, isEvol));
			};
			MyVfx.Register( startSkillSelectVfx);

			//  [TKT_Battle_255]起動効果の処理の順番を既存と同じにするため、追加。
			MyVfx.Register( InstantVfx.Create
            (
				()=>
				{
					// フレーム更新（手札のカードのプレイアブル判定を実施する為）
					//  手札での判定より低頻度でいいので。
					this._battlePlayer.UpdateHandCardsPlayability(true);
				}
    		));

			// Pulling the hand in and a 0.1 second wait run in parallel with the other members of
			// the group.
			MyVfx.Register(HandView.PullHandIn());
			MyVfx.Register(WaitVfx.Create(0.1f));


			// The flag is set as the group is built, before any of its effects have played.
			isSelecting = true;

			return MyVfx; //Vfxを返している	
		}

		// スペル選択中表示終了
		public void StopShowSelect(BattleCardBase actCard, bool isAct, bool isTurnEnd)
		{
			// During recovery no effects are built; only the selection flag is cleared.
			if( BattleMgrBase.GetIns().IsRecovery == true )
			{
				isSelecting = false;
				return;
			}
			// Sequential: the stop effect finishes first, then, if requested, the hand refresh and
			// the cost update run in that order.
			SequentialVfxPlayer MyVfx = SequentialVfxPlayer.Create();
			var selectVfx = new StopSkillSelectVfx(SelectCardList, actCard, HandView,isTurnEnd);

			MyVfx.Register(selectVfx);
			
			//  所持ポイント変更に応じたコスト更新
			if(isAct == false)
			{
				MyVfx.Register(InstantVfx.Create(() => 
				{
					foreach(var card in _battlePlayer.HandCardList)
					{
						// フレーム更新（ArrowCostの表示が出てしまうので、再考の余地あり。）
						card.BattleCardView.areArrowsForcedOff = false;
						card.BattleCardView.UpdateMovability();
					}
				}));
				MyVfx.Register(_battlePlayer.UpdateHandCardsCost());
			}
			BattleMgr.VfxMgr.RegisterSequentialVfx<SequentialVfxPlayer>(MyVfx);
			// Cleared immediately, even though the stop effects are still queued.
			isSelecting = false;
		}

		/// <summary>
		/// スキル対象選択中UIを消去
		/// </summary>
		public void ForceStopShowSelect()
		{
			// Registers no effects, unlike StopShowSelect: each hand card still flagged as queued
			// to be played is pulled out of the queue directly.
			for( int i=0; i<_battlePlayer.HandCardList.Count; i++ )
			{
				if ( _battlePlayer.HandCardList[i].BattleCardView.isCardQueuedToBePlayed == true ) // [TKT_Battle982] キューに残っているカードが表示されていれば
				{
					ForceRemoveQueue( _battlePlayer.HandCardList[i].BattleCardView ); //キューからカードを削除する
				}
			}
			isSelecting = false;
		}

		/// <summary>カードをキューから強制削除
		/// 不具合が発生した時に暫定的な処置の為作成
		/// 本来はプレイ処理の終了処理で削除するのが本来の手順だが、ここの部分で
		/// カードのモーション完了のタイミングで削除するのでそれを無視して強制的に
		/// 削除するようにしている
		/// </summary>
		/// <param name="view"></param>
		protected void ForceRemoveQueue( BattleCardView view )
		{
			// Stops the coroutine waiting for the card to reach the queue before removing the
			// view, then unhides it in hand over 0.3 seconds.
			BattleCoroutine.GetInstance().StopCoroutine( view._waitUntilCardIsInQueueCorutine );
			PlayQueueView.RemoveCardFromView( view );
			HandView.UnhideCardFromView( view , 0.3f );
		}

		public void CancelSkillTargetSelect()
		{
			// Runs every queued restore action once and drops them, so a second call does nothing.
			if(OnCancelSkillTargetSelect != null)
			{
				OnCancelSkillTargetSelect();
				OnCancelSkillTargetSelect = null;
			}
		}
		#endregion

		#region リセット関数
		/// <summary>
		/// Resets every transient input state in turn: the touch detail, alert, drag arrow (running
		/// its cleanup), attack selection, lock-on, keyboard effects when a keyboard is used,
		/// optionally all popups, and both side logs.
		/// </summary>
		public void AllClear( bool popUpClose=false )
		{
			BattleMgr.TouchControl.ResetDetail();
			//- Alert is on
			HideAlertDialogue();
			//- Arrow is on
			DragArrowStop( BattleMgr );
			AttackSelectControl.CancelAttackSelect( false , BattleMgr.BattleEnemy );
			ReleaseLockOnTarget();
			if( BattleMgrBase.UseKeyboard == true )
			{
				LockOnKeyboardSkillEffectOff();
				LockOnKeyboardTurnEndOff();
			}
			if( popUpClose == true && PopUpPanelList.Count > 0 )
			{//現在開かれているポップアップのすべてを消去
				for(int i=0; i<PopUpPanelList.Count; i++)
				{
					PopUpPanelList[i].dialog.CloseWithoutSelect();
				}
			}
			BattleMgr.m_PSideLogControl.RemoveAllLog();
			BattleMgr.m_ESideLogControl.RemoveAllLog();
		}

		/// <summary>選択したポップアップ以外のポップアップを消去</summary>
		/// <param name="deselectionItem">選択したポップアップ</param>
		public void ClearDifferentiatePopUp( List<BattleDialogItem> deselectionItem )
		{
			// Closes every tracked popup whose kind is not listed; for example with Menu in
			// deselectionItem and a Menu and a TurnEnd dialog open, only the TurnEnd dialog is
			// closed.
			if( PopUpPanelList.Count > 0 )
			{
				for( int i = 0; i < PopUpPanelList.Count; i++ )
				{
					bool SkipFlag = false;
					for ( int j = 0; j < deselectionItem.Count; j++)
					{
						if ( PopUpPanelList[ i ].item == deselectionItem[ j ] )
						{
							SkipFlag = true;
							break;
						}
					}
					if ( SkipFlag == true )
					{
						continue;
					}
					PopUpPanelList[i].dialog.CloseWithoutSelect();
				}
			}

		}
		#endregion

		#region Lock-on target
		/// <summary>
		/// The selection sound plays only when the target changes, so re-hovering the same card is
		/// silent, while the effect and OnLockOn fire on every call with a non-null target.
		/// </summary>
		public void LockOnAttackTarget( BattleCardBase Attacker, BattleCardBase Target )
		{
			if( Target != m_CurrentTarget )
			{
				GameMgr.SoundMgrIns().PlaySe(Se.TYPE.SYS_ARROW_SELECT);
				m_CurrentTarget = Target;
			}

			if( m_CurrentTarget != null )
			{
				LockOnEffectOn( Target );
				OnLockOn.Call();
			}
		}
		public void ReleaseLockOnTarget()
		{
			// The event is raised before the target is cleared, so handlers can still read
			// m_CurrentTarget.
			OnReleaseLockOn.Call();
			m_CurrentTarget = null;

			LockOnEffectOff();
		}
		#endregion

		#region 詳細開閉
		/// <summary>詳細表示を閉じる</summary>
		public void ReverseDetailCard()
		{
			GameObject existDetailObj = null;
			// Picks whichever detail object is active, checking normal before skill and falling
			// back to the field one otherwise.
			if(BattleMgr.m_DetailMgr.m_DetailNormal.activeSelf == true)
			{
				existDetailObj = BattleMgr.m_DetailMgr.m_DetailNormal;
			}
			else if(BattleMgr.m_DetailMgr.m_DetailSkill.activeSelf == true)
			{
				existDetailObj = BattleMgr.m_DetailMgr.m_DetailSkill;
			}
			else
			{
				existDetailObj = BattleMgr.m_DetailMgr.m_DetailField;
			}
			//  [TKT_Battle_1616]カードの詳細画像のキャンセル動作を魔女専用の動きとしてトリガーする
			isDetailRotating = true;
			// The flip is played at once; isDetailRotating stays true until DetailReverseOver.
			var detailRotationVfx = new ReverseCardVfx(existDetailObj);
			BattleMgr.VfxMgr.RegisterImmediateVfx<VfxBase>(detailRotationVfx);
		}
		//  詳細画像の裏返し処理が終わった
		public void DetailReverseOver()
		{
			isDetailRotating = false;
		}

		/// <summary>
		/// Opens the detail panel for a card when the request is allowed, remembers the card,
		/// enables the keyword button if the card has known keywords, and subscribes the effect
		/// cleanups for when the panel hides.
		/// </summary>
		public void ShowDetailPanel( BattleMgrBase battleMgrBase, OperateMgr operateMgr , BattleCardBase card , DetailPanelControl.ShowRequest showRequest )
		{
			// for non-mouse operation
			if( BattleMgrBase.UseMouseControl == false )
			{
				// Without mouse control, the panel goes back to its default side before opening.
				BattleMgr.m_DetailMgr.m_DetailPanelControl.SetScreenPosition(false);
			}

			if( isSpellSelect() == false )
			{
				// Battle-log requests open only while input is locked; every other request needs
				// input unlocked and isDetailAble to pass. For example, a BATTLELOG request with
				// one lock held opens, but a hand-card request with one lock held does not.
				if ( ( showRequest == DetailPanelControl.ShowRequest.BATTLELOG 
					&& IsTouchable() == false )
					|| ( showRequest != DetailPanelControl.ShowRequest.BATTLELOG 
					&& IsTouchable() == true 
					&& isDetailAble( card , showRequest ) == true ) )//変身選択中にも上司でタッチコントロールが働くので、開けないように制御
				{
					OnOpenDetailPanel.Call();
					m_DetailOpenCard = card;
					OpenCardDetail( battleMgrBase, operateMgr, card, showRequest );            

					IList<string> skills = GetKeywords();

					List<string> keywords = Data.Master.BattleKeyWordDic.Values.ToList();
					// The keyword button is enabled only if at least one keyword found in the card
					// text is a value of BattleKeyWordDic.
					bool keyWordDetailsExist = false;
					foreach( string keyword in skills )
					{
						if( keywords.IndexOf( keyword ) >= 0 ) //特殊テキストがセットされていたら
						{
							keyWordDetailsExist = true;
							break;
						}
					}
					BattleMgr.m_DetailMgr.m_DetailPanelControl.SetKeyBtnActive( keyWordDetailsExist );
					// These handlers are subscribed each time the panel opens and run when it
					// hides: the selection and battle-log effects stop and the card's
					// HideAttackFinished is called.
					BattleMgr.m_DetailMgr.m_DetailPanelControl.OnHideOneTime += DetailPanelSelectEffectOff;
					BattleMgr.m_DetailMgr.m_DetailPanelControl.OnHideOneTime += StopBattleLogSelectDetailPanelEffect;
					BattleMgr.m_DetailMgr.m_DetailPanelControl.OnHideOneTime += card.BattleCardView.HideAttackFinished; // [TKT_Bug_1221] 詳細画面を見て元の画面に戻ったときにメインアクションに進める用に追加
				}
			}
		}

		public void CallOnOpenEvolveDialoguePanel()
		{
			OnOpenEvolveDialoguePanel.Call();
		}

		/// <summary>
		/// Same keyword test as ShowDetailPanel, but for any card parameter and without opening a
		/// panel.
		/// </summary>
		public static bool HasKeyword(CardMaster.CardParameter cardParameter)
		{
			IList<string> skills = GetKeywords(cardParameter);

			List<string> keywords = Data.Master.BattleKeyWordDic.Values.ToList();
			bool keyWordDetailsExist = false;
			foreach( string keyword in skills )
			{
				if( keywords.IndexOf( keyword ) >= 0 ) //特殊テキストがセットされていたら
				{
					keyWordDetailsExist = true;
					break;
				}
			}
			return keyWordDetailsExist;
		}

		public void HideDetailPanel()
		{
			// Does nothing when no detail is open; otherwise the detail object is chosen by card
			// type (spell, then field, else normal) before the panel itself is hidden.
			if(m_DetailOpenCard != null)
			{
				if(m_DetailOpenCard.IsSpell == true)
				{
					BattleMgr.m_DetailMgr.m_DetailSkill.SetActive(false);
				}
				else if(m_DetailOpenCard.IsField == true)
				{
					BattleMgr.m_DetailMgr.m_DetailField.SetActive(false);
				}
				else
				{
					BattleMgr.m_DetailMgr.m_DetailNormal.SetActive(false);
				}
				HideCardDetail( m_DetailOpenCard );
				m_DetailOpenCard = null;
			}
		}

		public BattleCardBase GetDetailCard()
		{
			return m_DetailOpenCard;
		}

		/// <summary>詳細表示を閉じる</summary>
		private void HideCardDetail( BattleCardBase targetCard )
		{
			BattleMgr.m_DetailMgr.m_DetailPanelControl.Hide();
			BattleMgr.m_DetailMgr.m_DetailPanelControl.SetScreenPosition(false);
		}

		private void OpenCardDetail( BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase targetCard, DetailPanelControl.ShowRequest showRequest )
		{
			// Records the card, shows the panel, then restarts the highlight except for
			// evolution-select and battle-log requests; the old highlight is stopped first so it
			// does not stay on the previous card.
			m_DetailOpenCard = targetCard;
			//- Update ripple view position
			BattleMgr.m_DetailMgr.m_DetailPanelControl.Show( battleMgrBase, operateMgr, targetCard, showRequest );
			if( showRequest != DetailPanelControl.ShowRequest.EVOLUTION_SELECT && showRequest != DetailPanelControl.ShowRequest.BATTLELOG )
			{
				DetailPanelSelectEffectOff();
				DetailPanelSelectEffectOn( targetCard );
			}
		}

		public void SetDetailScreenPosition(bool right)
		{
			BattleMgr.m_DetailMgr.m_DetailPanelControl.SetScreenPosition(right);
		}
		#endregion

		#region 矢印表示
		public void DragArrowStart( BattleMgrBase battleMgr, BattleCardBase attackCard, GameObject arrowHead )
		{
			BattleCardView view = attackCard.BattleCardView;
			// The arrow start and the voice run in parallel; the voice first waits for its
			// resource to load and then plays the attack voice for the evolved or unevolved form.
			VfxBase vfx = new StartArrowMoveVfx( battleMgr, attackCard.BattleCardView.CardWrapObject, arrowHead );


			var seAndVoiceVfx = SequentialVfxPlayer.Create
			(
				new WaitLoadVoiceResourceVfx( view, view.VoiceInfo.VoiceId ),
				new PlayCRISoundVfx( view, view.VoiceInfo.GetAtkVoice(attackCard.IsEvolution).Voice )
			);
			
			BattleMgr.VfxMgr.RegisterImmediateVfx<ParallelVfxPlayer>( ParallelVfxPlayer.Create( vfx, seAndVoiceVfx ) );

			
			//- Card attack selection change visible state
			view.BattleCardIconAnimations.ShowAttackSelectionEffect();
			// Queues the removal of the attack highlight for the next DragArrowStop.
			OnStopDragArrow += () =>
			{
				view.BattleCardIconAnimations.HideAttackSelectionEffect();
			};
		}

		public void DragArrowStart( BattleMgrBase battleMgr, GameObject startObject, GameObject arrowHead )
		{
			// Plain arrow start from any object: no voice, no highlight and nothing queued for
			// DragArrowStop.
			VfxBase vfx = new StartArrowMoveVfx( battleMgr, startObject, arrowHead );
			BattleMgr.VfxMgr.RegisterImmediateVfx<VfxBase>( vfx );
		}

		public void DragArrow( BattleMgrBase battleMgr, GameObject arrowHead, Vector3 pos )
		{
			// A new move effect is registered for every pointer position passed in.
			VfxBase vfx = new AttackArrowMoveVfx( battleMgr, arrowHead, pos );
			BattleMgr.VfxMgr.RegisterImmediateVfx<VfxBase>( vfx );
		}

		public void DragArrowStop( BattleMgrBase battleMgr )
		{
			VfxBase vfx = new StopArrowMoveVfx( battleMgr );
			BattleMgr.VfxMgr.RegisterImmediateVfx<VfxBase>( vfx );

			// Runs and clears the drag cleanup after the stop effect is registered.
			if(OnStopDragArrow != null)
			{
				OnStopDragArrow();
				OnStopDragArrow = null;
			}
		}
		#endregion

		#region カード動作
		/// <summary>
		/// カード移動開始
		/// </summary>
		/// <param name="moveCard">移動したカード</param>
		/// <param name="isEffectAndSoundOn">SE/エフェクト トラッキングONにするか否か</param>
		public void MoveCardStart( BattleCardBase moveCard, bool isEffectAndSoundOn)
		{
			ParallelVfxPlayer MyVfx = ParallelVfxPlayer.Create();
			// isEffectAndSoundOn is passed to StartCardMoveVfx; OnStartMoveCard is raised after
			// the effect is registered.
			MyVfx.Register( new StartCardMoveVfx( moveCard, (BattlePlayer)_battlePlayer ,isEffectAndSoundOn) ); //カード移動の際のPlayer移動を登録

			BattleMgr.VfxMgr.RegisterImmediateVfx<ParallelVfxPlayer>( MyVfx );

			OnStartMoveCard.Call();
		}

		/// <summary>カードドラッグ中処理</summary>
		/// <param name="hitCard"></param>
		/// <param name="pos"></param>
		public void MoveCard( BattleCardBase hitCard, Vector3 pos )
		{
			// The card builds its own moving effect for the given position.
			BattleMgr.VfxMgr.RegisterImmediateVfx<VfxBase>( hitCard.Moving( pos ) );
		}

		/// <summary>カードをもとに戻す</summary>
		/// <param name="hitCard"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		public void MoveCardCancel( BattleCardBase hitCard , Vector3 position , Quaternion rotation , bool IsPress )
		{
			ParallelVfxPlayer MyVfx = ParallelVfxPlayer.Create();

			// Sends the card back to the given position and rotation; only when IsPress is set are
			// hand playability refreshed and OnCancelMoveCard raised.
			MyVfx.Register( new StopCardMoveVfx( hitCard, position, rotation ) );

			// フレーム更新（ドラッグしてやめたら手札のカードのプレイアブル判定を実施するため、IsPressの時だけに処理させる。）
			if(IsPress)
			{
				MyVfx.Register( InstantVfx.Create
				(
					()=>
					{
						// フレーム更新（手札のカードのプレイアブル判定を実施する為）
						//  手札での判定より低頻度でいいので。
						this._battlePlayer.UpdateHandCardsPlayability(false);
					}
				));
				OnCancelMoveCard.Call();
			}
			BattleMgr.VfxMgr.RegisterImmediateVfx< ParallelVfxPlayer >( MyVfx );
		}

		public void CancelCardDrag( BattleCardBase cardBeingDragged )
		{
			BattlePlayer player = BattleMgr.BattlePlayer;
			// A card not in this player's hand gives -1 and the call is ignored; otherwise the
			// slot's position and rotation come from the hand control for that index, e.g. the
			// third card uses index 2.
			int indexInHandList = player.HandCardList.IndexOf( cardBeingDragged );
			if( indexInHandList == -1 )
			{//見つかられなかった時
				return;
			}
			Vector3 pos = player.HandControl.GetHandCardPos( indexInHandList );
			Quaternion rot = UnityEngine.Quaternion.Euler( player.HandControl.GetHandCardRot( indexInHandList ) );
			// IsPress is always true here, so a cancelled drag always refreshes playability and
			// raises OnCancelMoveCard.
			MoveCardCancel( cardBeingDragged, pos, rot, true );
		}

		public void CardMoveEffectSwitch( bool on )
		{
			if( on == true )
			{
				// modeエフェクト再生.
				CardMoveEffect = GameMgr.EffectMgrIns().Start( EffectMgr.EffectType.CMN_CARD_MOVE_1 ).GetGameObjIns();
			}
			else
			{
				CardMoveEffect = null;
				GameMgr.EffectMgrIns().Stop( EffectMgr.EffectType.CMN_CARD_MOVE_1 );
			}
		}

		public void HideModeEffect( bool on )
		{
			CardMoveEffect.SetActive( on );
		}

		public bool IsMoving()
		{
			// True as soon as any hand card reports it is moving; an empty hand gives false.
			foreach( BattleCardBase card in _battlePlayer.HandCardList )
			{
				if( card.BattleCardView.GetIsOnMove() == true )
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region アラート
		public void ShowAlert( PanelMgr.BattleAlertType AlertType, bool isClass = false, string text = null )
		{
			// No alerts are shown while watching a battle.
			if(GameMgr.GetIns().IsWatchBattle == true)
			{
				return;
			}

			int LocalPosition = 0;
			bool isPortrait = true;

			// Each alert type gets a vertical position and orientation; for example NotEnoughPp
			// gives 600 upright, InPlayIsFull gives 700 with isPortrait false, and any type not
			// listed keeps 0 and upright.
			switch( AlertType )
			{
			// 上 800
			case PanelMgr.BattleAlertType.EvoButDrunk:
			case PanelMgr.BattleAlertType.CannotAttackClass:
				LocalPosition = 800;
				break;

			// 中 600
			case PanelMgr.BattleAlertType.NotEnoughPp:
			case PanelMgr.BattleAlertType.GuardExisted:
			case PanelMgr.BattleAlertType.CannotAttackNotHasGuard:
			case PanelMgr.BattleAlertType.CannotAttackAmulet:
			case PanelMgr.BattleAlertType.CannotAttackTarget:
			case PanelMgr.BattleAlertType.AlreadyAttackedThisTurn:
			case PanelMgr.BattleAlertType.CannotAttackOnSameTurn:
			case PanelMgr.BattleAlertType.CannotAttackGeneric:
				LocalPosition = 600;
				break;

			// 下
			case PanelMgr.BattleAlertType.CannotPlay:
			case PanelMgr.BattleAlertType.NoInPlayTarget:
			case PanelMgr.BattleAlertType.SelectedEmotionIcon:
				LocalPosition = 800;
				break;

			case PanelMgr.BattleAlertType.InPlayIsFull:
				LocalPosition = 700;
				isPortrait = false;
				break;

			case PanelMgr.BattleAlertType.SelectTargetCard:
			case PanelMgr.BattleAlertType.SelectTargetCardOver:
				LocalPosition = 900;
				isPortrait = false;
				break;

			case PanelMgr.BattleAlertType.EmoteLimit:
			case PanelMgr.BattleAlertType.ContainRandomElement:
			case PanelMgr.BattleAlertType.NoSelectedEvolutionTarget:
			case PanelMgr.BattleAlertType.NoSelectedEmotionIcon:
			case PanelMgr.BattleAlertType.ElfInfomation:
			case PanelMgr.BattleAlertType.RoyalInfomation:
			case PanelMgr.BattleAlertType.WitchInfomation:
			case PanelMgr.BattleAlertType.DragonInfomationNotAwake:
			case PanelMgr.BattleAlertType.DragonInfomationAwake:
			case PanelMgr.BattleAlertType.VampireInfomationNotRevenge:
			case PanelMgr.BattleAlertType.VampireInfomationRevenge:
			case PanelMgr.BattleAlertType.NecromanceInfomation:
			case PanelMgr.BattleAlertType.BishopInfomation:
				LocalPosition = 1000;
				break;

			default:
				break;
			}
			PanelMgr.InfoAlertDialogueAction( AlertType, LocalPosition, isPortrait , isClass, text );
		}

		public bool IsShowingAlert()
		{
			// Read from the active state of the alert dialogue object.
			return BattleMgr.m_AlertDialogue.gameObject.activeSelf;
		}

		public void HideAlertDialogue() 
		{
			if( IsShowingAlert() )
			{
				PanelMgr.AlertActionFalse();
			}
		}

		/// <summary>
		/// Hides one alert type through PanelMgr.Hide, and only while an alert is showing.
		/// </summary>
		public void HideAlertDialogue( PanelMgr.BattleAlertType alertType )
		{
			if( IsShowingAlert() )
			{
				PanelMgr.Hide( alertType );
			}
		}
		#endregion

		#region エフェクト
		/// <summary>　ターゲット選択時のロックオンのエフェクト設定</summary>
		/// <param name="SelectCard"></param>
		public void LockOnEffectOn( BattleCardBase SelectCard )
		{
			// Any visible alert is closed before the target effect is attached to the card.
			if( IsShowingAlert() )
			{
				PanelMgr.AlertActionFalse();
			}

			GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.CMN_CARD_TARGET_1, SelectCard.BattleCardView.CardWrapObject.transform.position, SelectCard.BattleCardView.CardWrapObject );
		}

		/// <summary>　ターゲット選択時のロックオンのエフェクト解除</summary>
		public void LockOnEffectOff()
		{
			GameMgr.GetIns().GetEffectMgrIns().Stop( EffectMgr.EffectType.CMN_CARD_TARGET_1 );
		}

		/// <summary>　詳細パネル表示中カードの選択エフェクト再生</summary>
		public void DetailPanelSelectEffectOn( BattleCardBase selectedCard )
		{
			// Only field and hand cards that have a wrap object get the highlight.
			if ( selectedCard.BattleCardView.CardWrapObject != null )
			{
				if ( selectedCard.IsOnField == true || selectedCard.IsInHand == true )
				{
					GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_TARGET_3, selectedCard.BattleCardView.CardWrapObject.transform.position, selectedCard.BattleCardView.CardWrapObject);
				}
			}
		}

		/// <summary>BattleLog開いてすぐのアタッチエフェクト再生</summary>
		public void PlayBattleLogSelectDetailPanelEffect( GameObject log )
		{
			GameMgr.GetIns().GetEffectMgrIns().StartBuff( EffectMgr.EffectType.CMN_UI_TARGET_3, log );
		}

		/// <summary>　アタッチエフェクト再生停止</summary>
		public void StopBattleLogSelectDetailPanelEffect()
		{
			// Stops the battle-log highlight started by PlayBattleLogSelectDetailPanelEffect.
			GameMgr.GetIns().GetEffectMgrIns().Stop( EffectMgr.EffectType.CMN_UI_TARGET_3 );
		}

		/// <summary>　詳細パネル表示中カードの選択エフェクト再生停止</summary>
		public void DetailPanelSelectEffectOff()
		{
			GameMgr.GetIns().GetEffectMgrIns().Stop( EffectMgr.EffectType.CMN_CARD_TARGET_3 );
		}
		#endregion

		#region condition
		public bool isDetailAble( BattleCardBase card, DetailPanelControl.ShowRequest showRequest)
		{
			// Field cards always qualify; hand cards only if they are the player's own or a battle
			// is being watched; cards elsewhere only for an admin watching during the mulligan. In
			// every case the card's own detail conditions must also hold.
			bool isDetailable = false;
			if(card.IsOnField == true)
			{
				isDetailable = true;
			}
			else if(card.IsInHand == true)
			{
				if(card.IsPlayer == true || GameMgr.GetIns().IsWatchBattle == true)
				{
					isDetailable = true;
				}
			}
			else if(GameMgr.GetIns().IsAdmin && showRequest==DetailPanelControl.ShowRequest.MULLIGAN && GameMgr.GetIns().IsWatchBattle == true)
			{
				isDetailable = true;
			}
			return isDetailable && card.AreCanShowDetailConditionsFulfilled;
		}

		public bool isClickAble()
		{
			// Mirrors IsTouchable.
			bool isClickAble = true;
			if(IsTouchable() == false)
			{
				isClickAble = false;
			}
			return isClickAble;
		}

		public bool isDetailOn()
		{
			// A missing panel control counts as no detail shown.
			if( BattleMgr.m_DetailMgr.m_DetailPanelControl == null )
			{
				return false;
			}
			return BattleMgr.m_DetailMgr.m_DetailPanelControl.IsShow;
		}

		public bool isSpellSelect()
		{
			return isSelecting;
		}

		public bool isFieldDetailOn()
		{
			bool isFieldDetail = false;
			if(m_DetailOpenCard != null && m_DetailOpenCard.IsOnField == true)
			{
				isFieldDetail = true;
			}
			return isFieldDetail;
		}

		public bool isHandDetailOn()
		{
			bool isHandDetail = false;
			if(m_DetailOpenCard != null && m_DetailOpenCard.IsInHand == true)
			{
				isHandDetail = true;
			}
			return isHandDetail;
		}
		#endregion

		#region TurnAction
		/// <summary>ターンエンドが押された際の確認ポップアップ表示</summary>
		public void ShowTurnEndDialoge( GameObject return_obj = null )
		{
			SystemText sysText = Data.SystemText;
			// The text changes when attackers are still available; the dialog sends
			// "TurnEndConfirm" to return_obj and is tracked as a TurnEnd popup.
			string text = sysText.Get("Battle_0110");
			if(BattleMgrBase.GetIns().BattlePlayer.CheckAttackableCards() == true)
			{
				text = sysText.Get("Battle_0132");
			}
			SoundMgr.PlaySe( Se.TYPE.SYS_TURN_END_CONFIRM );
			DialogBase fakeStiaDialog = UIManager.GetInstance().CreateDialogClose( false );
			fakeStiaDialog.SetTitleLabel( sysText.Get("Dia_Battle_001_Title") );
			fakeStiaDialog.SetText( text );
			fakeStiaDialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
			fakeStiaDialog.SetButtonText( sysText.Get("Dia_Battle_001_Button") );
			fakeStiaDialog.SetReturnMsg( return_obj, "TurnEndConfirm"   , string.Empty , string.Empty , string.Empty );
			// Closing the dialog releases one touch lock.
			fakeStiaDialog.OnClose += () => 
			{ 
				SetTouchable(true);
			};
			fakeStiaDialog.ClickSe_Btn1 = Se.TYPE.NONE;
			AddPopUpPanel(fakeStiaDialog, BattleDialogItem.TurnEnd);
		}

		public void ShowPlayerTurnEnd( bool isAuto = false)
		{
			// A manual turn end and an automatic one use different button effects; both then play
			// the turn end sound and hide the button.
			ParallelVfxPlayer MyVfx = ParallelVfxPlayer.Create();
			//- TurnEnd Effect
			if( isAuto == false )
			{
				MyVfx.Register( InstantVfx.Create(() =>
				{
					GameMgr.EffectMgrIns().Start( EffectMgr.EffectType.CMN_UI_TURN_1  , TurnEndButtonUI.GetBtnPosition() , null );
				}) );
			}
			else
			{
				MyVfx.Register( InstantVfx.Create(() =>
				{
					GameMgr.EffectMgrIns().Start( EffectMgr.EffectType.CMN_UI_TURN_4  , TurnEndButtonUI.GetBtnPosition() , null );
				}) );
			}
			
			//- Update UI
			MyVfx.Register( InstantVfx.Create(() =>
			{
				SoundMgr.PlaySe( Se.TYPE.SYS_TURN_END );
				TurnEndButtonUI.HideBtn();
			}) );
			BattleMgr.VfxMgr.RegisterImmediateVfx<ParallelVfxPlayer>( MyVfx );
		}

		public virtual void ShowTurnEndPulseEffect()
		{
			TurnEndButtonUI.EnableEndTurnPulsateEffect();
		}
		/// <summary>
		/// Returns the shared null effect so the call can be used where an effect is expected.
		/// </summary>
		public virtual VfxBase HideTurnEndPulseEffect()
		{
			TurnEndButtonUI.DisableEndTurnPulsateEffect();
			return NullVfx.GetInstance();
		}
		public virtual void HideTurnEndButton()
		{
			TurnEndButtonUI.HideBtn();
		}

		public void UpdateTurnEndPulseEffect()
		{
			// The pulse shows only on the player's own turn when the turn can end without
			// confirmation.
			if( CanPlayerEndTurnImmediately == true && _battlePlayer.IsSelfTurn == true )
			{
				ShowTurnEndPulseEffect();
			}
			else
			{
				HideTurnEndPulseEffect();
			}
		}
		#endregion

		#region バトルメニューパネル
		/// <summary>キーワード詳細ページ表示</summary>
		public void ShowKeyPanel(int page)
		{
			DetailPanelControl		detailPanelControl = BattleMgr.m_DetailMgr.m_DetailPanelControl;
			detailPanelControl.ShowKeySubPanel(page);
		}

		/// <summary>キーワード詳細ページ消去</summary>
		public void HideKeyPanel()
		{
			DetailPanelControl		detailPanelControl = BattleMgr.m_DetailMgr.m_DetailPanelControl;
			detailPanelControl.HideKeySubPanel();
		}

		/// <summary>　キーワードパネル生成</summary>
		public DialogBase CreateKeyPanel( UILabel label )
		{
			// Returns null when no detail card is open; otherwise the panel is tracked as a Skill
			// popup.
			if( m_DetailOpenCard != null )
			{
				DialogBase item = CreateKeyPanel(m_DetailOpenCard.BaseParameter, label);

				AddPopUpPanel(item, BattleDialogItem.Skill);
				return item;
			}
			return null;
		}
		/// <summary>　バフパネル生成</summary>
		public DialogBase CreateBuffPanel()
		{
			// Builds the panel from the open card's buff list, or returns null when no detail card
			// is open.
			if ( m_DetailOpenCard != null )
			{
				DialogBase item = CreateBuffPanel( m_DetailOpenCard._buffInfoList );

				AddPopUpPanel( item, BattleDialogItem.Skill );
				return item;
			}
			return null;
		}


		public static DialogBase CreateKeyPanel(CardMaster.CardParameter cardParameter, UILabel label)
		{
			// Passes the full master keyword list together with the keywords found in this card's
			// text; the label, when given, lets the tapped keyword receive focus.
			IList<string> skills = GetKeywords(cardParameter);

			return CreateKeywordsPanel_Inner( "Common_0119" ,
				( BattleKeywordInfoListMgr info ) => info.SetKeywordInfos( Data.Master.BattleKeyWordDic.Values.ToList() , skills ) ,label );
		}

		public static DialogBase CreateBuffPanel( List<BuffInfo> buffInfo )
		{
			// DrawBuffInfo splits the buff list into the base card ID list and text list the panel
			// expects.
			BuffInfo.DrawBuffInfo dInfo = new BuffInfo.DrawBuffInfo( buffInfo );
			return CreateKeywordsPanel_Inner("Battle_0443",
				( BattleKeywordInfoListMgr info ) => info.SetBuffInfos( dInfo._baseCardIDList, dInfo._buffTextList ) );
		}

		/// <summary>
		/// The order matters: the prefab is loaded and instantiated under the dialog, filled by
		/// funcSetup, attached, then given its scroll view, and only then is the tapped keyword
		/// located and focused.
		/// </summary>
		private static DialogBase CreateKeywordsPanel_Inner( string titleTextID , Action<BattleKeywordInfoListMgr> funcSetup, UILabel label=null )
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
			//スキル説明
			GameMgr.PrefabMgrIns().Load("Prefab/UI/SkillInfo/SkillInfoList");
			GameObject targetKeywords = NGUITools.AddChild( dialog.gameObject, GameMgr.PrefabMgrIns().Get("Prefab/UI/SkillInfo/SkillInfoList") );
			BattleKeywordInfoListMgr info = targetKeywords.GetComponent<BattleKeywordInfoListMgr>();

			funcSetup( info );

			dialog.SetObj( targetKeywords );
			info.SetScrollView( dialog );
			//- Set selected keyword.
			if( label != null )
			{
				string keywordText;
				int startIndex;
				int endIndex;
				// The out values are discarded; only the scroll focus registered inside is used
				// here.
				SetKeyWordView( label , info , out keywordText ,out startIndex , out endIndex );
			}
			dialog.SetSize( DialogBase.Size.S );
			dialog.SetTitleLabel( Data.SystemText.Get( titleTextID ) );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.NONE );

			return dialog;
		}

		/// <summary>
		/// キーワードの表示箇所の設定
		/// </summary>
		/// <param name="label"></param>
		/// <param name="keywordInfo"></param>
		/// <param name="keywordText"></param>
		/// <param name="startIndex"></param>
		/// <param name="endIndex"></param>
		// [TKT_Battle_0012]キーワードクリック位置算出処理、単語末尾の多字表示対応
		private static void SetKeyWordView( UILabel label , BattleKeywordInfoListMgr keywordInfo , out string keywordText , out int startIndex , out int endIndex )
		{
			string text = label.text; //キーワードがあるテキストボックス
			string replaceText = text;

			bool indexAddflag = false; //強調表示のタグをカウントするか否か
			List<int[]> rangeList = new List<int[]>();

			// バトルキーワード配列
			List<string> keywords = Data.Master.BattleKeyWordDic.Values.ToList();

			// The tag letter depends on the language: 'u' where keywords are underlined, 'b' where
			// they are bold.
			char underLine = 'u';

			// もし下線タグを使わない言語であったら
			if( IsKeyWordUnderLine() == false )
			{
				underLine = 'b';
			}

			// テキストをぜんぶ見る
			for ( int charlength = 0; charlength < replaceText.Length; charlength++ )
			{
				if( replaceText[ charlength ] == ']' &&  replaceText[ charlength - 1 ] == underLine && replaceText[ charlength - 2 ] == '/' ) // [/u]
				{
					if( indexAddflag == true )
					{
						indexAddflag = false;
						int length = charlength - rangeList[ rangeList.Count - 1 ][ KEY_WORD_START ] + 1;
						string getKeyword = replaceText.Substring( rangeList[ rangeList.Count - 1 ][ KEY_WORD_START ], length );

						// リッチテキストの返信タグを削除し、キーワード名のみにする
						getKeyword = Regex.Replace( getKeyword, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", "" );

						// キーワード配列に、選ばれたキーワードがあるか否か
						if ( keywords.IndexOf( getKeyword ) >= 0 && getKeyword != string.Empty )
						{
							rangeList[ rangeList.Count - 1 ][ KEY_WORD_END ] = charlength;
						}
						else
						{
							rangeList.RemoveAt( rangeList.Count - 1 );
						}
					}
				}
				else if( replaceText[ charlength ] == '[' && replaceText[ charlength + 1 ] == underLine )
				{
					indexAddflag = true;
					rangeList.Add( new int[] { charlength , 0 });
				}
			}

			// No tagged keyword: empty text and both indices 0.
			if ( rangeList.Count == 0 )
			{
				keywordText = string.Empty;
				startIndex = endIndex = 0;
				return;
			}
			// クリックした箇所の文字が下線部内にあったら
			var overTextNumber = label.GetCharacterIndexAtPositionRangeSpecification(UICamera.lastHit.point, rangeList);
			int getStart = 0;
			int getEnd = 0;
			// Keeps the last range containing that index; if none does, start and end stay 0.
			for( int i = 0; i < rangeList.Count; i++ )
			{
				if( rangeList[ i ][ KEY_WORD_START ] <= overTextNumber && rangeList[ i ][ KEY_WORD_END ] >= overTextNumber )
				{
					getStart = rangeList[ i ][ KEY_WORD_START ];
					getEnd = rangeList[ i ][ KEY_WORD_END ];
				}
			}
			startIndex = getStart;
			endIndex = getEnd;

			// The slice includes both ends; a zero end means nothing was hit, so the keyword text
			// is emptied.
			string resetKeyText = replaceText.Substring( getStart, getEnd - getStart + 1 );
			keywordText = resetKeyText;
			keywordText = Regex.Replace( keywordText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", "" );
			if( getEnd == 0 )
			{
				keywordText = string.Empty;
			}
			// Newlines are also removed here so the text can be compared with the list's keyword
			// names.
			resetKeyText = Regex.Replace(resetKeyText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", "");

			// スクロールビュー生成
			// キーワード位置調整
			if( keywordInfo != null )
			{
				List<string> keywordNameList = keywordInfo.GetKeyWordNameList();
				int keyWordNumber = 0;
				// Index of the last list entry equal to the tapped word; 0, the first entry, if
				// none matches.
				for ( int i = 0; i < keywordNameList.Count; i++)
				{
					if(keywordNameList[i] == resetKeyText)
					{
						keyWordNumber = i;
					}
				}

				// Runs after the list has been laid out: the focus ratio is the target row's y
				// offset from the first row divided by the last row's y plus its first child's y
				// plus the scroll view height.
				keywordInfo.SetResetTableFinishAction( () =>
				{
					//- Get skill ui list view information.
					IList<NguiObjs> skillListNguiObjs = keywordInfo.GetSkillInfoList();
					float target_position_y = 0.0f;
					float target_position_set_y = 0.0f;

					// 一番大きいスキルのYのポジションで測っているのでもしかしたら、タテのグリッドの位置がポジションのサイズ分プラスする必要がある
					target_position_y = skillListNguiObjs[ skillListNguiObjs.Count - 1 ].transform.localPosition.y + skillListNguiObjs[ skillListNguiObjs.Count - 1 ].objs[ 0 ].transform.localPosition.y + keywordInfo.GetScrollViewSizeY();
					//- Get each skill position.
					target_position_set_y = skillListNguiObjs[ keyWordNumber ].transform.localPosition.y - skillListNguiObjs[ 0 ].transform.localPosition.y;

					//- Set center position missing.
					float getRatio = target_position_set_y / target_position_y;

					keywordInfo.SetKeyWordFocus( getRatio );
				} );
			}
		}

		private static void ChangeKeyWordNewLineToSpace( ref string keyWordText )
		{
		}


		/// <summary>
		/// iosでNGUIのUILabelのURLサポート(下線） がサポートされてないので、色だけを変えることで対応する。
		/// </summary>
		/// <returns></returns>
		private static bool IsKeyWordUnderLine()
		{
			// True only for the four language types listed; every other language marks keywords in
			// bold instead.
			if ( Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Jpn.ToString()
			     || Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Kor.ToString()
			     || Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Cht.ToString() 
			     || Cute.CustomPreference.GetLanguage() == Global.LANG_TYPE.Chs.ToString())
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// キーワードが押されてる時に色を変えるハンドラ設定
		/// </summary>
		/// <param name="labelObject"></param>
		public static void SetKeyWordColor(GameObject labelObject)
		{
			// Pressing the label recolors the keyword under the pointer; starting a drag restores
			// the default colors.
			UIEventListener.Get(labelObject).onPress += PressKeyWordColorChange;
			UIEventListener.Get(labelObject).onDragStart += KeyWordColorSetDefault;
		}
		/// <summary>
		/// キーワード文字の色を押されていると変わるように変更する
		/// </summary>
		/// <param name="gameObject"></param>
		/// <param name="press"></param>
		public static void PressKeyWordColorChange( GameObject gameObject, bool press )
		{
			UILabel targetText = gameObject.GetComponent<UILabel>();

			string keyText;
			int startIndex;
			int endIndex;

			// Passing null for the info list means only the range is located and no scrolling is
			// set up.
			SetKeyWordView( targetText, null, out keyText, out startIndex, out endIndex );

			if( string.IsNullOrEmpty( keyText ) == true )
			{
				return;
			}
			// The label is rebuilt as the text before startIndex, new opening tags, the plain
			// keyword, closing tags and the text after endIndex. For the "Ward" example pressed in
			// an underline language this gives "ab[u]" + KEY_WORD_PRESS_COLOR + "Ward[-][/u]".
			string keyWord = KEY_WORD_PRESS_COLOR;
			string keyWordDefolt = "[-]";

			string restStrFront = string.Empty;
			string restStrBack = string.Empty;

			if( startIndex != 0 )
			{
				restStrFront = targetText.text.Substring( 0, startIndex );
			}

			if( endIndex + 1 != targetText.text.Length)
			{
				restStrBack = targetText.text.Substring( endIndex + 1 );
			}

			// IOSは下線リッチテキストではなく、太文字から色変わるリッチテキストへ変更をする。
			if( IsKeyWordUnderLine() == true )
			{
				if( press == true ) // もし押してたら
				{
					keyWord = "[u]" + keyWord;
				}
				else
				{
					keyWord = "[u]" + KEY_WORD_COLOR;
				}
				keyWordDefolt = keyWordDefolt + "[/u]";
			}
			else
			{
				if(press == true)
				{
					keyWord = "[b]" + keyWord;
					keyWordDefolt = keyWordDefolt + "[/b]";
				}
				else
				{
					// In bold languages the keyword has no color at rest, so releasing leaves
					// plain bold tags.
					keyWord = "[b]";
					keyWordDefolt = "[/b]";
				}
			}
			targetText.text = restStrFront + keyWord + keyText + keyWordDefolt + restStrBack;
		}

		/// <summary>
		/// 押してない時のデフォルト色への修正。スワイプした時や判定外に触れた時にデフォルトの色になるように変更
		/// </summary>
		/// <param name="gameObject"></param>
		public static void KeyWordColorSetDefault(GameObject gameObject)
		{
			// Rewrites every tagged keyword in the label, not only the pressed one; for example
			// "[u]" followed by any lowercase color tag becomes "[u]" + KEY_WORD_COLOR, and in
			// bold languages "[b][xxxx]" becomes "[b]" and "[-][/b]" becomes "[/b]".
			UILabel targetText = gameObject.GetComponent<UILabel>();
			if(string.IsNullOrEmpty(targetText.text) == false)
			{
				string keySelectPress = string.Empty;
				string keyText = string.Empty;
				string keyWord = KEY_WORD_COLOR;
				string keyWordDefolt = "[-]";

				// もしjpenであったら
				if(IsKeyWordUnderLine() == true)
				{
					keySelectPress = @"\[u\]\[[0-9a-z]*\]";
					keyText = @"\[-\]\[/u\]";
					keyWord = "[u]" + keyWord;
					keyWordDefolt = "[-]" + "[/u]";
				}
				else
				{
					keySelectPress = @"\[b\]\[[0-9a-z]*\]";
					keyText = @"\[-\]\[/b\]";
					keyWord = "[b]";
					keyWordDefolt = "[/b]";
				}

				targetText.text = Regex.Replace(targetText.text, keySelectPress, keyWord); // デフォ色にするためにKeySelectOccur除外
				targetText.text = Regex.Replace(targetText.text, keyText, keyWordDefolt);
			}
		}

		/// <summary>
		/// カードの説明のテキストにあるキーワードを取り出す関数
		/// </summary>
		/// <returns>findKeyword</returns>
		private IList<string> GetKeywords()
		{
			// Uses the open detail card, so it must only be called while one is set.
			return GetKeywords( m_DetailOpenCard.BaseParameter );
		}

		private static IList<string> GetKeywords(CardMaster.CardParameter cardParameter)
		{
			string group_name = "KEYWORD";
			// The first pattern captures text between "[u]" plus that one color tag and "[-][/u]",
			// the second text between "[b]" and "[/b]"; the lazy match stops at the first closing
			// tag and does not cross line breaks.
			string[] patterns =
			{
				// カラーコードは[ffcd45]以外も使用される可能性があるので以下の正規表現とする.
				// u：キーワード アンダーライン
				@"\[u\]\[ffcd45\](?<" + group_name + @">.*?)\[-\]\[/u\]",
				@"\[b\](?<" + group_name + @">.*?)\[/b\]"
			};

			List<string> keywords = new List<string>(); // テキストに使われているキーワードを含める
			// Both descriptions are searched as one string; words keep the order of first
			// appearance and repeats are dropped, e.g. "[b]Rush[/b]" twice plus "[b]Bane[/b]"
			// gives Rush, Bane.
			string textAll = cardParameter.SkillDisc + cardParameter.EvoSkillDisc;
			for (int i = 0; i < patterns.Length; i++)
			{
				MatchCollection match = Regex.Matches(textAll, patterns[i]);

				foreach(Match m in match)
				{
					string word = m.Groups[group_name].Value;
					if ( keywords.Contains( word ) == false )
					{
						keywords.Add( word );
					}
				}
			}
			return keywords;
		}

		/// <summary>　バトルログパネル生成</summary>
		public DialogBase CreateBattleLog()
		{
			// Every existing dialog is closed before the battle log dialog is built; it is tracked
			// as a Menu popup.
			UIManager.GetInstance().dialogAllClear();//現在存在しているダイアログを消去

			SystemText sysText = Data.SystemText;

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false ); 
			dialog.SetSize( DialogBase.Size.BATTLE_LOG );
			dialog.SetWindowFrameVisible(false, false);
			dialog.SetWindowSprite( "Battle", "frame_battle_log" );
			dialog.transform.localPosition = DialogBase.BATTLELOG_WINDOWSPRITE_POS;
			dialog.SetTitleLabel( sysText.Get("Battle_0407") );
			dialog.SetTitleLabelPosition( DialogBase.BATTLELOG_TITLELABEL_POS );
			dialog.SetTitleLineVisible( true );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn );
			dialog.SetButtonLineVisible( true );

			AddPopUpPanel( dialog, BattleDialogItem.Menu );

			return dialog;
		}

		/// <summary>　バトルメニューパネル生成</summary>
		public DialogBase CreateBattleMenu()
		{
			SystemText sysText = Data.SystemText;

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false ); 
			dialog.SetSize( DialogBase.Size.BATTLE_MENU );

			dialog.SetWindowFrameVisible(true, false);

			dialog.SetWindowSpritePosition( DialogBase.BATTLEMENU_WINDOWSPRITE_POS );
			dialog.SetTitleLabel( sysText.Get("Battle_0407") );
			dialog.SetTitleLabelPosition( DialogBase.BATTLEMENU_TITLELABEL_POS );
			dialog.SetTitleLabelFontSize( DialogBase.BATTLEMENU_TITLELABEL_FONT_SIZE );
			dialog.SetTitleLineVisible( true );
			dialog.SetCloseButtonAnchors( DialogBase.BATTLEMENU_CLOSE_BUTTON_POS );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.BATTLE_MENU );
			dialog.SetButtonLineVisible( true );

			AddPopUpPanel( dialog, BattleDialogItem.Menu );

			// ボタン要素追加
			if ( GameMgr.GetIns().IsReplayBattle == true )
			{
				dialog.SetButtonText( null, sysText.Get("Common_0149"));
			}
			else if ( GameMgr.GetIns().IsWatchBattle == true )
			{
				dialog.SetButtonText( null, sysText.Get("Common_0147"));
			}

			return dialog;
		}

		/// <summary>　リタイア確認ウィンドウ表示</summary>
		public DialogBase ShowRetireConfirmPanel()
		{
			SystemText sysTxt = Data.SystemText;

			DialogBase diaog = UIManager.GetInstance().CreateDialogClose(false);
			// Confirming the first button raises OnRetire; only the title and texts differ between
			// replay, spectating and a normal battle.
			diaog.onPushButton1 += OnRetire;
			
			if ( GameMgr.GetIns().IsReplayBattle == true )
			{
				// "Common_0021" = "確認"
				// "Battle_0471" = "戦闘結果をスキップします。\nよろしいですか?"
				// "Dia_Battle_003_Button_2" = "スキップ"
				diaog.SetTitleLabel( sysTxt.Get("Common_0021") );
				diaog.SetText( sysTxt.Get("Battle_0471"));
				diaog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
				diaog.SetButtonText(sysTxt.Get("Dia_Battle_003_Button_2"));
			}
			else if ( GameMgr.GetIns().IsWatchBattle == true )
			{
				diaog.SetTitleLabel( sysTxt.Get("Common_0021") );
				diaog.SetText( sysTxt.Get("Battle_0462"));
				diaog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
				diaog.SetButtonText(sysTxt.Get("Dia_Battle_003_Button_2"));
			}
			else
			{
				diaog.SetTitleLabel(sysTxt.Get("Battle_0099"));
				diaog.SetText(sysTxt.Get("Battle_0100"));
				diaog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
				diaog.SetButtonText(sysTxt.Get("Dia_Battle_003_Button"));
			}
			AddPopUpPanel( diaog, BattleDialogItem.Retire );

			return diaog;
		}

		/// <summary>　バトル設定窓表示</summary>
		public DialogBase CreateBattleSetting()
		{
			// Closes every dialog first; the settings window is not added to PopUpPanelList.
			UIManager.GetInstance().dialogAllClear();//現在存在しているダイアログを消去，
			return UIManager.GetInstance().createSetting( Dialog.Setting.SettingBase.Type.NORMAL );
		}
		#endregion
		public override bool IsTouchable()
		{
			return Touchable <= 0;
		}
		public void SetTouchable( bool able )
		{
			// Example: two locks give 2, one unlock gives 1 and input stays blocked, a second
			// unlock gives 0, and further unlocks stay at 0. Every change also refreshes hand
			// playability.
			Touchable += able == true ? -1: 1;
			if( Touchable < 0 )
			{//マイナスにならないようにする
				Touchable = 0;
			}
			_battlePlayer.UpdateHandCardsPlayability(false);
		}
		public void ResetTouchable()
		{
			// Drops all locks at once, whatever their count.
			Touchable = 0;
			_battlePlayer.UpdateHandCardsPlayability(false);
		}
		/// <summary>
		/// Kind of a tracked popup, used by ClearDifferentiatePopUp to decide which ones to keep.
		/// </summary>
		public enum BattleDialogItem
		{
			Menu,
			TurnEnd,
			Evol,
			Skill,
			Retire,
		}
		public class BattleDialog
		{
			public DialogBase				dialog;
			public BattleDialogItem			item;
		}
		public void AddPopUpPanel( DialogBase dia, BattleDialogItem diaItem )
		{
			BattleDialog dialogObj = new BattleDialog();
			dialogObj.dialog = dia;
			dialogObj.item = diaItem;
			PopUpPanelList.Add( dialogObj );
			// The handler removes this exact entry object when its dialog closes.
			dia.OnClose += ()=>
			{
				PopUpPanelList.Remove( dialogObj );
			};
		}

		/// <summary>プレイヤー側のリカバリー</summary>
		public override VfxBase Recovery( bool doseFirst )
		{
			// The base recovery and the unlock step run in parallel, and the hand is pulled out
			// after both have finished.
			VfxBase draw = base.Recovery(doseFirst);
			var useVfx = ParallelVfxPlayer.Create();
			useVfx.Register( draw );
			useVfx.Register( InstantVfx.Create( ()=>
			{
				// Unlocks one step at a time until the count reaches zero, refreshing playability
				// on each step, then shows the turn end button.
				while( this.IsTouchable() == false )
				{//画面がタップ不可能になっていたら、リカバリーしてすぐの処理のため、強制でタップ可能にして、タッチできなくなるのを防ぐ
					this.SetTouchable(true);
				}
				this.ShowTurnEndButton();
			} ) );
			return SequentialVfxPlayer.Create( useVfx, this.HandView.PullHandOut() );
		}

		/// <summary>ターンエンドが押せるようにする</summary>
		public void ShowTurnEndButton()
		{
			TurnEndBtn.gameObject.SetActive( true );
			TurnEndButtonUI.ShowBtn(false);
		}

		/// <summary>手札のカードのリカバリー</summary>
		public override VfxBase RecoveryInHandCards()
		{
			// All cards recover in parallel first; only then are they reparented, added to the
			// hand view with no transition and attached to the hand control.
			ParallelVfxPlayer drawCards = ParallelVfxPlayer.Create();
			ParallelVfxPlayer attachHand = ParallelVfxPlayer.Create();
			foreach( BattleCardBase card in _battlePlayer.HandCardList )
			{
				BattleCardView cardView = card.BattleCardView;
				card.SetOnDraw(false);
				drawCards.Register( card.RecoveryInHand() );
				var vfx = SequentialVfxPlayer.Create();
				vfx.Register( new PlayerDrawCardToHandVfx.ChangePlayerHandCardParentVfx( cardView ) );
				vfx.Register( InstantVfx.Create( ()=>
				{
					HandView.AddCardToView( cardView, 0.0f );
					_battlePlayer.HandControl.AttachCardView( cardView );
				} ) );
				attachHand.Register( vfx );
			}

			return SequentialVfxPlayer.Create( drawCards, attachHand );
		}

		/// <summary>マリガン候補のカードのリカバリー</summary>
		public override VfxBase RecoveryMulligan()
		{
			// Only loads each hand card's resources in parallel; cards are not reattached to the
			// hand here.
			ParallelVfxPlayer drawMulligan = ParallelVfxPlayer.Create();
			foreach( BattleCardBase card in _battlePlayer.HandCardList )
			{
				card.SetOnDraw(false);
				drawMulligan.Register( card.BattleCardView.LoadResource() );
			}
			return drawMulligan;
		}
		/// <summary>ターン開始時の処理のリカバリー</summary>
		public override VfxBase RecoveryTurnStart()
		{
			VfxBase turnStart = base.RecoveryTurnStart();
			
			//- [TKT_Battle_401] 演出は再生した後でボタンを表示
			return SequentialVfxPlayer.Create
			(
				turnStart,
				// ターンエンドボタン表示
				InstantVfx.Create(()=>
				{
					TurnEndButtonUI.ShowBtn(CanPlayerEndTurnImmediately);
				})
			);
		}

		/// <summary>
		/// 手札のビュー生成
		/// </summary>
		/// <param name="gameObject"></param>
		/// <returns></returns>
		protected override HandViewBase CreateHandView(GameObject gameObject)
		{
			var ClassCardView = _battlePlayer.Class.BattleCardView;
			// The hand view receives the class card's view, the EP panel, the battle manager and
			// the player's camera.
			return new PlayerHandView(gameObject, EpPanel, ClassCardView, BattleMgr, _battlePlayer.BattleCamera);
		}

		protected override PlayQueueViewBase CreatePlayQueueView()
		{
			return new PlayerPlayQueueView(_battlePlayer.BattleCamera);
		}

		protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
		{
			return new PlayerInplayView(gameObject);
		}

		/// <summary>
		/// ITurnEndButton に Eff を付ける
		/// </summary>
		public void LockOnKeyboardTurnEndOn()
		{
			GameObject btn = TurnEndButtonUI.GetTurnEndButton();
			Vector3 btnPos = btn.transform.position;

			// The effect object is kept and moved to another layer only when an effect was
			// actually created.
			Effect effect = GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.CMN_CARD_TARGET_3, btnPos, btn);
			if( effect != null && effect.GetGameObjIns() != null)
			{
				_keyboardTurnEndEffect = effect.GetGameObjIns();
				_keyboardTurnEndEffect.SetLayer(24, true);
			}
		}

		// ITurnEndButton に Eff を付ける
		public void LockOnKeyboardEndOn( GameObject obj )
		{
			Vector3 btnPos = obj.transform.position;

			// Unlike LockOnKeyboardTurnEndOn, the effect object is not kept, so no layer is put
			// back later.
			GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.CMN_CARD_TARGET_3, btnPos, obj);
		}

		public void LockOnKeyboardTurnEndOff()
		{
			if(_keyboardTurnEndEffect != null)
			{
				_keyboardTurnEndEffect.SetLayer( 10, true); // UICameraのLayerがDefaultの10に入っているはずなので，デフォルトのレイヤーに戻す。
				_keyboardTurnEndEffect = null;
			}
			// Stops by the same effect type that the detail highlight and the skill lock-on use.
			GameMgr.GetIns().GetEffectMgrIns().Stop( EffectMgr.EffectType.CMN_CARD_TARGET_3 );
		}

		/// <summary>　ターゲット選択時のロックオンのエフェクト設定</summary>
		/// <param name="SelectCard"></param>
		public Effect LockOnKeyboardSkillEffectOn( BattleCardBase SelectCard )
		{
			if( IsShowingAlert() )
			{
				PanelMgr.AlertActionFalse();
			}

			return GameMgr.GetIns().GetEffectMgrIns().Start( EffectMgr.EffectType.CMN_CARD_TARGET_3, SelectCard.BattleCardView.CardWrapObject.transform.position, SelectCard.BattleCardView.CardWrapObject );
		}

		/// <summary>　ターゲット選択時のロックオンのエフェクト解除</summary>
		public void LockOnKeyboardSkillEffectOff()
		{
			GameMgr.GetIns().GetEffectMgrIns().Stop( EffectMgr.EffectType.CMN_CARD_TARGET_3 );
		}

		public void LockOnSkillTarget(BattleCardBase target)
		{
			// Keeps the effect object and moves it to another layer only when the effect was
			// created; ReleaseLockOnSkillTarget puts the layer back.
			Effect skillEffect = LockOnKeyboardSkillEffectOn(target);
			if( skillEffect != null && skillEffect.GetGameObjIns() != null)
			{
				_keyboardSkillEffect = skillEffect.GetGameObjIns();
				_keyboardSkillEffect.SetLayer(31, true);
			}
		}

		public void ReleaseLockOnSkillTarget()
		{
			if(_keyboardSkillEffect != null)
			{
				_keyboardSkillEffect.SetLayer( 10, true); // UICameraのLayerがDefaultの10に入っているはずなので，デフォルトのレイヤーに戻す。
				_keyboardSkillEffect = null;
			}
			LockOnKeyboardSkillEffectOff();
		}

		public bool IsKeyboardFieldCard(string name)
		{
			// Substring test, so any name containing InPlayCardObjectName counts as a field card.
			return name.Contains(InPlayCardObjectName);
		}
	}
}
