/*
 * Holds emote commands built from assets, a rule for reserved emote keys, AI setup data, and a
 * tutorial enemy AI that replays scripted turn actions instead of deciding. ExecuteEnemyAI starts
 * a coroutine that takes one turn's actions from the queue given to the constructor. It checks
 * every 0.5 s and waits while the battle has ended, effects are still playing or a popup is shown.
 * Otherwise it runs the next scripted action, and when none remain it waits 2.5 s and ends the
 * turn. currentAction is shared with SelectSkillTarget, which reads its second target ID, and
 * isShowingPopup is cleared by the action's success callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
	//! AIEmoteSet
	public class AIEmoteSet
	{
		private List<AIEmoteCmd>	cmdList		= new List<AIEmoteCmd>();
		
		public AIEmoteSet()
		{
		}
		
		public void	CreateFromAsset( List<AIEmoteDataAsset> assetList )
		{
			// Clearing first makes a repeated call replace the list instead of appending; one
			// command is made per asset, in input order.
			this.cmdList.Clear();
			
			foreach( var asset in assetList )
			{
				this.cmdList.Add( new AIEmoteCmd( asset ) );
			}
		}

		/// <summary>
		/// Returns the live list itself, so callers see the changes made by a later
		/// CreateFromAsset.
		/// </summary>
		public IEnumerable<AIEmoteCmd>	EmoteCmds { get { return this.cmdList; } }
	}


	//! AIEmoteUtility
	public class AIEmoteUtility
	{
		// システム(AI)用に予約された Emote Key かを取得
		public static bool	IsSystemEmoteKey( int emoteKey )
		{
			// Keys below 1000 are reserved, so 999 gives true and 1000 gives false; negative keys
			// also count as reserved.
			return( emoteKey < 1000 );
		}
	}


	//! 状態定数
	public class AITestGlobal
	{
		// このテストで最大 Life
		public static int AI_MAX_LIFE = 20;
	}


	//! 初期設定時のAI設定データ構造
	public class AISetUpData
	{
		public int						classID;
		public AI_LOGIC_LV				logicLv;
		public string					deckName;
		public string					styleName;
		public string					emoteName;
		public bool						doesUseEmote;

		public AISetUpData( int _classID, AI_LOGIC_LV _logicLv, string _deckName, string _styleName, string _emoteName, bool _doesUseEmote )
		{
			this.classID		= _classID;
			this.logicLv		= _logicLv;
			this.deckName		= _deckName;
			this.styleName		= _styleName;
			this.emoteName		= _emoteName;
			this.doesUseEmote	= _doesUseEmote;
		}
	}

	/// <summary>
	///チュートリアル用のAI
	/// </summary>
	public class EnemyAITutorial : IEnemyAI
    {
        // BattleMgrインスタンス取得
        // ※なるべく参照したくないが仕方ない
        private BattleMgrBase m_BtlMgrIns  = null;

        /// <summary>
        /// The queue is kept by reference and shrinks by one entry each time a turn coroutine
        /// starts.
        /// </summary>
        public EnemyAITutorial(Queue<TutorialSingleTurnActions> actionQueue)
        {
            m_BtlMgrIns = BattleMgrBase.GetIns();
            this.actionQueue = actionQueue;
        }

        //! バトル開始時の状態設定
        public bool SetUpBattleState( int classID, AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName )
        {
	        // Ignores every argument and reports success, because behaviour comes only from the
	        // action queue.
	        return true;
        }


        #region 未実装の機能
        // エモートコントローラ取得
        public IAIEmoteCtrl EmoteCtrl() { return new AIEmoteCtrlNull(); }
        #endregion


        /// <summary>
        ///ターン開始AI実行
        /// </summary>
        public void ExecuteEnemyAI( bool useWait )
        {
            // The enumerator is stored so StopEnemyAI can stop this run; a new call overwrites it,
            // and useWait is not read.
            aiCoroutine = ExecuteCurrentTurnActions();
            BattleCoroutine.GetInstance().StartCoroutine( aiCoroutine );
        }

        public void StopEnemyAI()
        {
            // Null until ExecuteEnemyAI has run once.
            if( aiCoroutine != null )
            {
                BattleCoroutine.GetInstance().StopCoroutine( aiCoroutine );
            }
        }


        /// <summary>
        ///初期化
        /// </summary>
        public void InitOnGame( BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer ) { }

        /// <summary>
        ///マリガン
        /// </summary>
        public void Mulligan( IList<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer ) { }
        
        /// <summary>
        /// スキルターゲット選択 
        /// </summary>
        public void SelectSkillTarget( BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol )
        {
            // Searches player cards and then enemy class and in-play cards for the first whose
            // base card ID equals the current action's targetCardID2. skill, selectableCards and
            // isEvol are not used.
            var allCards = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList.Concat(m_BtlMgrIns.BattleEnemy.ClassAndInPlayCardList);
            var selectCard = allCards.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);
            if (selectCard != null)
            {
                // With no match nothing is selected; with a match, selection is delayed 0.2 s and
                // its effect is then queued in sequence.
                ImmediateVfxMgr.GetInstance().Register(
                        SequentialVfxPlayer.Create(
                                WaitVfx.Create(0.2f),
                                InstantVfx.Create(
                                        () =>
                                        {
                                            VfxBase vfx = m_BtlMgrIns.OperateMgr.BattleCardSelect(actCard, selectCard, false);
                                            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
                                        })));
            }

        }
        
        // -------------------------------- ダメージ計算用（自ブレ防止のため） --------------------------------
        public float	CalcFieldAdvantage() { return 0f; }
        /// <summary>
        /// Every evaluation returns 0, so all cards score the same here.
        /// </summary>
        public float	Atk_EvaluateBattleCard(BattleCardBase card, IList<int> playPtn, bool useStyle) { return 0f; }
        public float	Atk_EvaluateBattleCardOnErase(BattleCardBase card, IList<int> playPtn) { return 0f; }
        public float	Atk_EvaluateBattleCardOnReturn(BattleCardBase card, IList<int> playPtn, int restPp) { return 0f; }


		/// <summary>
		///ターン内コルーチンで行っている動作の本処理
		/// </summary>
		IEnumerator ExecuteCurrentTurnActions()
        {
            // Null when the queue is empty, in which case the first action attempt returns false
            // and the turn ends after the long wait.
            TutorialSingleTurnActions currentTurnActions = GetCurrentTurnActions();
            
            // Each wait object is made once and reused for every yield.
            var shortWait = new WaitForSeconds(ShortWaitTime);
            var longWait = new WaitForSeconds(LongWaitTime);
            while (true)
            {
                yield return shortWait;

                // After the battle ends the loop keeps polling and neither acts nor ends the turn.
                if (m_BtlMgrIns.IsBattleEnd)
                {
                    continue;
                }

                // Waiting for queued effects lets each action's animation finish before the next
                // one is issued.
                if (!m_BtlMgrIns.VfxMgr.IsEnd)
                {
                    continue;
                }

                // Set by ExecuteAction_Popup and cleared only by the action's OnActionSuccess
                // callback.
                if (isShowingPopup)
                {
                    continue;
                }

                // アクションが無効の場合もあるので、次のトークンへ進む
                if (ExecuteSingleTutorialAction(currentTurnActions))
                {
                    // True even when an action found no matching card, so that action is skipped;
                    // false only when no actions remain.
                    continue;
                }

                break;
            }

            yield return longWait;

            // The turn end is queued as a sequential effect behind anything still pending.
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(m_BtlMgrIns.OperateMgr.TurnEndOperation(false));
        }

	    private TutorialSingleTurnActions GetCurrentTurnActions()
	    {
            if (actionQueue.Count > 0)
            {
                return actionQueue.Dequeue();
            }
            else
            {
                return null;
            }
	    }
        
        /// <summary>
        ///行動変更
        /// </summary>
        bool ExecuteSingleTutorialAction(TutorialSingleTurnActions currentTurnActions)
        {
            if (currentTurnActions == null)
            {
                return false;
            }

            // Stays null once the turn's actions are used up; for a turn holding PLAY then ATTACK,
            // calls return true, true, then false.
            currentAction = currentTurnActions.GetNextAction();
            if (currentAction == null)
            {
                return false;
            }

            switch (currentAction.actionType)
            {
                case TutorialAction.ActionType.ATTACK:
                    ExecuteAction_Attack(currentAction);
                    break;
                case TutorialAction.ActionType.PLAY:
                    ExecuteAction_Play(currentAction);
                    break;
                case TutorialAction.ActionType.EVOLVE:
                    ExecuteAction_Evolve(currentAction);
                    break;
                case TutorialAction.ActionType.POPUP:
                    ExecuteAction_Popup(currentAction);
                    break;
                // NONE and unknown types use up the action without effect and still return true.
                case TutorialAction.ActionType.NONE:
                default:
                    break;
            }

            return true;
        }

        void ExecuteAction_Play(TutorialAction currentAction)
        {
            // The enemy hand card is matched by targetCardID1; with no match the action is
            // dropped.
            var handCard = m_BtlMgrIns.BattleEnemy.HandCardList.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (handCard == null)
            {
                return;
            }
            
            // InitSetCard's effect is registered before PlayCard's so the two play in that order.
            VfxBase vfx = m_BtlMgrIns.OperateMgr.InitSetCard(handCard, false, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
            vfx = m_BtlMgrIns.OperateMgr.PlayCard(handCard, false, null, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }

        void ExecuteAction_Attack(TutorialAction currentAction)
        {
            // The attacker comes from enemy in-play cards by ID1 and the target from player class
            // and in-play cards by ID2; either one missing drops the attack.
            var attackCard = m_BtlMgrIns.BattleEnemy.InPlayCards.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (attackCard == null)
            {
                return;
            }

            var targetCard = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);
            if (targetCard == null)
            {
                return;
            }
            
            VfxBase vfx = m_BtlMgrIns.OperateMgr.Attack(attackCard, targetCard, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }

        void ExecuteAction_Evolve(TutorialAction currentAction)
        {
            // The enemy in-play card is matched by ID1; if it is absent, no evolution happens.
            var evolCard = m_BtlMgrIns.BattleEnemy.InPlayCards.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (evolCard == null)
            {
                return;
            }
            VfxBase evolVfx = m_BtlMgrIns.OperateMgr.Evolution(evolCard, false, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(evolVfx);
        }
        
        void ExecuteAction_Popup(TutorialAction currentAction)
        {
            // Set before the callbacks run, so the coroutine holds at its next check until the
            // popup succeeds.
            isShowingPopup = true;

            // A handler is added on every run of this action, and clearing the flag lets the loop
            // continue.
            currentAction.OnActionSuccess += () =>
                                             {
                                                 isShowingPopup = false;
                                             };

            // ポップアップ表示時の処理を呼ぶ
            currentAction.OnBecomeCurrentAction.Call();
            
            // ポップアップ表示時の処理を呼ぶ2
            VfxBase vfx = currentAction.OnBecomeCurrentActionFunc.GetAllFuncVfxResults();
            // All the function results are queued together as one sequential effect.
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }


        private Queue<TutorialSingleTurnActions> actionQueue;

        private const float ShortWaitTime = 0.5f;
        private const float LongWaitTime = 2.5f;

        /// <summary>
        /// Written by ExecuteSingleTutorialAction and read by SelectSkillTarget.
        /// </summary>
        private TutorialAction currentAction = null;
        private bool isShowingPopup = false;

        private IEnumerator aiCoroutine;
    }
}
