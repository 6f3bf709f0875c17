/*
 * Drives a class information button in battle that, while held, shows a spell boost counter on
 * each hand card with spell charge. LoadResources queues the base loading and then a step that
 * builds the button from a prefab and wires its press and release events; SetUpEvent stores the
 * player whose hand is read. Both must have run before the button is used, because the handlers
 * read _player and the Show, Hide and Recovery methods touch _infomationUI. Counters are created
 * once per card view and afterwards only hidden and shown again.
 */
using Wizard.Battle.View.Vfx;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class WitchInfomationUI : ClassInfomationUIBase
    {
        /// <summary>
        /// Set in SetUpEvent, not in the constructor, so it is null until then.
        /// </summary>
        BattlePlayerBase _player;
        Wizard.Battle.View.BattlePlayerViewBase _SelfBattlePlayerView;

        readonly Vector3 SPELL_CHARGE_COUNT_POSITION = new Vector3( -15f, 38f, -0.1f );


        public WitchInfomationUI(BattlePlayerBase battlePlayerBase, View.BattlePlayerViewBase battlePlayerView)
            : base( battlePlayerBase )
        {
            _SelfBattlePlayerView = battlePlayerView;
        }

        /// <summary>
        /// 情報ボタンを表示させる
        /// </summary>
        public override void ShowInfomation()
        {
            base.ShowInfomation();
            // Turns on the button after the base class has done its own showing.
            _infomationUI.SetActive( true );
        }

        /// <summary>
        /// 情報ボタンを隠す
        /// </summary>
        public override void HideInfomation()
        {
            base.HideInfomation();
            _infomationUI.SetActive( false );
        }
        /// <summary>
        /// 「！」マークのアラートを表示させる
        /// </summary>
        protected override void ShowAlert()
        {
            var spellBoostedCardList = SelectSpellBoostCard( _player.HandCardList );

            // The alert is raised only when the view accepts touch and the filtered hand holds no
            // card with spell charge.
            if (_SelfBattlePlayerView.IsTouchable() && spellBoostedCardList.Count() <= 0)
			{
                AlertReset("Battle_0454");
            }
        }
        
        /// <summary>
        /// 「！」マークのアラートを隠す
        /// </summary>
        protected override void HideAlert()
        {
            if (_alertObject != null)
            {
                _alertObject.SetActive( false );
            }
        }
        
		/// <summary>
		/// [ソース取得＆インスタンス生成]
		/// </summary>
		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
            // The base resources load first, then the button build runs as a second step of the
            // same sequence, so callers get one VfxBase covering both.
            var sequentialVfxPlayer = SequentialVfxPlayer.Create();

            sequentialVfxPlayer.Register( base.LoadResources( parent, isPlayer ) );
            sequentialVfxPlayer.Register( InstantVfx.Create( () =>
            {
                GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_3");
                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_3"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);

                _infomationUI.transform.FindChild( "Label" ).GetComponent<UILabel>().text = Data.SystemText.Get( "Battle_0436" );
				
				UIButton button = _infomationUI.GetComponent<WizardUIButton>();
                
                // Press runs ShowCount then ShowAlert, and release runs HideCount then HideAlert,
                // in the order added.
                button.onPress.Add( new EventDelegate(ShowCount) );
                button.onPress.Add( new EventDelegate(ShowAlert) );
                button.onRelease.Add( new EventDelegate(HideCount) );
                button.onRelease.Add( new EventDelegate(HideAlert) );

                // Loads the counter prefab now so ShowCount can take it from the prefab manager
                // with Get.
                GameMgr.PrefabMgrIns().Load("UI/Battle/SpellBoostCount");
				
				BoxCollider boxCol = _infomationUI.GetComponent<BoxCollider>();
				UISprite sprite = _infomationUI.GetComponent<UISprite>();

                // Fits the collider to the sprite's size with a depth of 500 and centers it, so
                // touches land on the whole visible button.
                boxCol.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 500);
                boxCol.center = new Vector3(0, 0, 0);
				
                var attachAtlasList = new List<GameObject>();
                attachAtlasList.Add( _infomationUI );

                UIManager.GetInstance().AttachAtlas( attachAtlasList, true );

                // The button starts hidden until ShowInfomation activates it.
                _infomationUI.SetActive( false );
            } ) );

            return sequentialVfxPlayer;
		}

        /// <summary>
        /// プレイヤー情報から、ボタン表示を更新する時に確認する項目を登録
        /// </summary>
        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent( player );
            _player = player;
        }

        /// <summary>
        /// 復帰処理
        /// </summary>
        public override void Recovery()
        {
            base.Recovery();
            // Switching the object off and on again makes Unity run OnDisable and OnEnable on its
            // components, and leaves the button visible.
            _infomationUI.SetActive( false );
            _infomationUI.SetActive( true );
        }

        private void ShowCount()
        {
            // No counters are shown while the view refuses touch or a selection is in progress.
            if (_SelfBattlePlayerView.IsTouchable() && !IsSelectNow)
            {
                var spellBoostedCardList = SelectSpellBoostCard( _player.HandCardList );
				
                List<BattleCardBase> cardList = spellBoostedCardList.ToList();
                
				if( true == _player.IsPlayer )
				{
					cardList.AddRange( spellBoostedCardList.ToList() );
				}
				
                var attachAtlasList = new List<GameObject>();

                for (int i = 0; i < cardList.Count; i++)
                {
                    // The named child marks a card that already has a counter, so each card view
                    // gets at most one and it is reused on later presses.
                    if( false == cardList[i].BattleCardView.HasChild( "SpellBoostCount" ) )
                    {
						// カウンター作製(子オブジェクト設定)
						GameObject spellBoostCountPrefab = Object.Instantiate( GameMgr.PrefabMgrIns().Get("UI/Battle/SpellBoostCount") );
						spellBoostCountPrefab.transform.localPosition = SPELL_CHARGE_COUNT_POSITION;
						attachAtlasList.Add( spellBoostCountPrefab );
						
						// カード一枚ずとに設定できるように、カードViewに子オブジェクトとして装着しておく
						cardList[i].BattleCardView.AttachChild( "SpellBoostCount", spellBoostCountPrefab, false );
                    }
                    
                    SpellBoostCountChange( cardList[i].SpellChargeCount, cardList[i].BattleCardView.GetChild( "SpellBoostCount" ) );
                }

                // Only newly created counters are in this list; reused ones had their atlas
                // attached when they were made.
                UIManager.GetInstance().AttachAtlas( attachAtlasList, true );
            }
        }

        private void HideCount()
        {
            // Counters are deactivated, not destroyed, so the next press can reuse them.
            var spellBoostedCardList = SelectSpellBoostCard( _player.HandCardList );

            List<BattleCardBase> cardList = spellBoostedCardList.ToList();

            for (int i = 0; i < cardList.Count; i++)
            {
				GameObject spellBoostCount = cardList[i].BattleCardView.GetChild( "SpellBoostCount" );
				
				if( null != spellBoostCount )
				{
					spellBoostCount.SetActive( false );
				}
            }
        }

        private void SpellBoostCountChange(int count, GameObject SpellBoostCount)
        {
            SpellBoostCount.transform.FindChild( "Label" ).GetComponent<UILabel>().text = count.ToString();

            // Clears any local rotation before activating the counter.
            SpellBoostCount.transform.localEulerAngles = new Vector3(0, 0, 0);
            SpellBoostCount.gameObject.SetActive( true );
        }

        private IEnumerable<BattleCardBase> SelectSpellBoostCard(IEnumerable<BattleCardBase> cardList)
        {
            // Lazy filter: it is evaluated again each time the result is enumerated, so it
            // reflects the hand at that moment.
            return cardList.Where(s => s.HasSpellCharge);
        }
    }
}
