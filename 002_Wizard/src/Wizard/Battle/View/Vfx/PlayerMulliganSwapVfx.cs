/*
 * Plays the mulligan swap for one side. The cards being returned are first reparented to the
 * front, under the player card place. Then three things run in parallel: the old cards fly back to
 * the card holder, the drawn cards' resources load behind a loading screen before the new cards
 * are drawn into their slots, and a return sound plays. A 0.2 s wait closes the sequence.
 * Everything except the reparenting is built in the constructor, so slot positions use the screen
 * size at construction time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Model.BattleCard;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// プレイヤーのマリガンカード入れ替えエフェクト
	/// </summary>
	public class PlayerMulliganSwapVfx : SequentialVfxPlayer
	{
		private const float CARD_ROT_Z_PLAYER = 100f;							//プレイヤーはカードの向きに合わせてカードオブジェクトをZ100で入れ替え
		private const float CARD_ROT_Z_OPPONENT = CARD_ROT_Z_PLAYER * -1;		//相手もカードの向きに合わせる
		private IList<BattleCardBase> m_changeList;
		private IList<BattleCardBase> m_drawCards;
		private IList<int> m_PosIndexList;
		private bool _isPlayer = true;

		/// <summary>
		/// newCards and posList are paired by index, with posList[i] being the slot of newCards[i],
		/// so posList must hold at least as many entries as newCards.
		/// </summary>
		public PlayerMulliganSwapVfx( IList<BattleCardBase> newCards, IList<int> posList,
		                              IList<BattleCardBase> oldCards,bool isPlayer )
		{
			m_drawCards = newCards;
			m_changeList = oldCards;
			m_PosIndexList = posList;
			_isPlayer = isPlayer;

			// Reparenting runs as the first step at playback, so it happens just before the cards
			// start moving rather than when the effect is constructed.
			Register<InstantVfx>( InstantVfx.Create( () => {
				PrepareBuryCard();
			}));
			Register<VfxBase>( BuryAndDrawVfx() );
		}

		/// <summary>
		/// カードの焼却 => リソース(30%程度のロード時間)の先読み => カード再配置
		/// </summary>
		/// <returns>The and draw vfx.</returns>
		private VfxBase BuryAndDrawVfx()
		{
			float rectAspect = (float)Screen.width / (float)Screen.height;
			float screenWrapWidth = rectAspect * 0.9f;				// CameraCtrlの移動幅計算の元とスケールを合わせる
			SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
			ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();

			VfxBase returnOldCards = ReturnOldCardsVfx();
			parallel.Register( returnOldCards );

			// Loading must finish before any Draw starts, so the load and the draws share one
			// sequence, while that sequence runs alongside the card return.
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
			VfxBase load = LoadDrawCardsResourcesVfx ();
			sequentialVfxPlayer.Register ( load );

			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create ();
			for ( int i = 0; i != m_drawCards.Count(); ++i ) {
				// Slots split screenWrapWidth into thirds and use each third's centre, offset so
				// the middle slot sits at x = 0. On a 16:9 screen the width is 1.6, giving x ≈
				// -0.533, 0 and 0.533 for indices 0, 1 and 2.
				Vector3 pos = new Vector3 (screenWrapWidth / 3f * m_PosIndexList [i] + screenWrapWidth / 3f * 0.5f - screenWrapWidth * 0.5f, -0.19f, -0.8499999f);
				parallelVfxPlayer.Register (m_drawCards.ToList () [i].Draw (pos));
			}
			sequentialVfxPlayer.Register (parallelVfxPlayer);
			parallel.Register( sequentialVfxPlayer );

			parallel.Register( InstantVfx.Create(() => {
				var sm = GameMgr.GetIns().GetSoundMgrIns();
				sm.PlaySe( Se.TYPE.MULLIGAN_CARD_RETURN );
			}));
			parent.Register( parallel );
			parent.Register( WaitVfx.Create( 0.2f ) );

			return parent;
		}

		/// <summary>
		/// 演出準備
		/// </summary>
		private void PrepareBuryCard()
		{
			//入れ替えるカードを最前面に持ってくる
			foreach( BattleCardBase card in m_changeList )
			{
				card.GameObject.SetActive( false );
				card.GameObject.transform.parent = BattleMgrBase.GetIns().PCardPlace.transform;
				MotionUtils.SetLayerAll( card.GameObject, 10 );
				card.GameObject.SetActive( true );
			}
		}

		/// <summary>
		/// 古いカードをデッキに戻すエフェクト
		/// </summary>
		/// <returns>The old cards vfx.</returns>
		private VfxBase ReturnOldCardsVfx()
		{
			ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();
			foreach( BattleCardBase card in m_changeList ) {
				parallel.Register( MoveCardToDeck( card ) );
			}
			return parallel;
		}

		/// <summary>
		/// カードを相手のいる方へ移動させる演出
		/// </summary>
		/// <returns>The card to deck.</returns>
		/// <param name="card">Card.</param>
		private VfxBase MoveCardToDeck( BattleCardBase card )
		{
			// The holder position is read when this step is built, in the constructor, while the Z
			// rotation is read when the instant step runs.
			Vector3 cardHolderPos = GetCardHolderPos();
			SequentialVfxPlayer result = SequentialVfxPlayer.Create();
			result.Register( InstantVfx.Create( () => {
				// In recovery the card snaps to the holder face down at once; otherwise the same
				// pose is reached by tweens lasting 0.5 s.
				if( BattleMgrBase.GetIns().IsRecovery ) { 	//リカバリー戻しエフェクト
					card.transform.localPosition = cardHolderPos;
					card.transform.localRotation = Quaternion.Euler(0f, 180f, GetCardRotZ()) ;
				}else {									//マリガン戻しエフェクト
					iTween.MoveTo( card.GameObject, iTween.Hash(
											   "position", cardHolderPos,
											   "time", 0.5f,
											   "islocal", true,
											   "easetype", iTween.EaseType.easeInOutCubic ) );
					iTween.RotateTo ( card.GameObject, iTween.Hash (
												"x", 0f,
												"y", 180f,
												"z", GetCardRotZ(),
												"time", 0.5f,
												"islocal", true,
												"easetype", iTween.EaseType.easeInOutCubic) );
				}
			}));
			result.Register( InstantVfx.Create( () => {
				var sm = GameMgr.GetIns().GetSoundMgrIns();
				sm.PlaySe( Se.TYPE.SYS_HAND_MOVE_CENTER );
			}));
			// The wait matches the 0.5 s tween time, so the tweens have finished before the card's
			// view is stopped and hidden.
			result.Register( WaitVfx.Create( 0.5f ) );
			result.Register( InstantVfx.Create( () => {
				GameObject targetObject = card.BattleCardView.GameObject;
				iTween.Stop( targetObject );
				targetObject.SetActive( false );
			}));
			return result;
		}
		
		/// <summary>
		/// リソース先読みエフェクト
		/// </summary>
		/// <returns>The new card resources vfx.</returns>
		protected VfxBase LoadDrawCardsResourcesVfx()
		{
			SequentialVfxPlayer result = SequentialVfxPlayer.Create();

			result.Register( InstantVfx.Create( () => {
				UIManager.GetInstance().createInSceneLoading( true, true, true );
			} ) );

			// The loading screen opens before this step and closes after it, so it covers the
			// whole resource load.
			result.Register( new LoadDrawCardsResourcesVfx ( m_drawCards ) );

			result.Register( InstantVfx.Create (() => {
				UIManager.GetInstance().closeInSceneLoading( true );
			}));

			return result;
		}

		/// <summary>
		/// カードを返すと勘違いして、違うプレイヤーのところに行ってしまっているところを修正する
		/// </summary>
		/// <returns>The pair holder position.</returns>
		private Vector3 GetCardHolderPos()
		{
			return (_isPlayer)? BattleMgrBase.GetIns().m_CardHolder.transform.localPosition : BattleMgrBase.GetIns().m_ECardHolder.transform.localPosition;
		}


		private float GetCardRotZ()
		{
			return (_isPlayer)? CARD_ROT_Z_PLAYER: CARD_ROT_Z_OPPONENT;
		}

	}
}
