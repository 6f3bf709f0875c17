/*
 * Lifts a picked card into play and handles cancelling that pick. The base class holds the card,
 * its view and a wait step that polls until the view is flagged as queued to be played. Subclasses
 * register that wait first, so their later steps run only once the card is in the play queue. The
 * spell subclass then removes the card from the queue view and moves it under the cemetery parent.
 * The summon subclass removes the card from the queue view, sets up its icons and runs summon
 * preparation and the summon unit animation.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 選択カードを持ち上げる演出
    /// </summary>
    public class StartPickCardVfx : SequentialVfxPlayer
    {
        protected readonly BattleCardBase _card;
        protected readonly BattleCardView _cardView;
        
        protected readonly WaitUntilCardIsInPlayQueueVfx _waitUntilCardIsInPlayQueueVfx;

        public StartPickCardVfx(BattleCardView cardView)
        {
            // The card is taken from the view's game object, so Cancel can check its turn, hand
            // and skill state.
            _card = cardView.GameObject.GetBattleCard();
            _cardView = cardView;

            _waitUntilCardIsInPlayQueueVfx = new WaitUntilCardIsInPlayQueueVfx(cardView);
        }

        public override VfxBase Cancel()
        {
            // プレイヤーでスペルを再生する際はキュー由来のキャンセル演出不要
            if (!_card.IsSelfTurn && 
                _card.Skills.CheckWhenPlaySelectTargetSkillCondition && 
                _card.IsInHand)
            {
                // A new sequence is returned only when all three conditions hold. It waits for the
                // queue flag before removing the view; in every other case Cancel returns this
                // same player.
                return Create(
                    _waitUntilCardIsInPlayQueueVfx,
                    InstantVfx.Create(() =>
                    {
                        _card.SelfBattlePlayer.BattleView.PlayQueueView
                            .RemoveCardFromView(_cardView);
                    })
                );
            }

            return this;
        }
        
        protected class WaitUntilCardIsInPlayQueueVfx : VfxBase
        {
            private BattleCardView _cardView;

            public WaitUntilCardIsInPlayQueueVfx(BattleCardView cardView)
            {
                _cardView = cardView;
            }

            public override void Play()
            {
                // If the card is already queued, the step ends in the same call. Otherwise a
                // coroutine checks once per frame and ends the step only when the flag turns true.
                if (_cardView.isCardQueuedToBePlayed)
                {
                    IsEnd = true;
                }
                else
                {
                    BattleCoroutine.GetInstance().StartCoroutine(Wait());
                }
            }

            private IEnumerator Wait()
            {
                while(!_cardView.isCardQueuedToBePlayed)
                {
                    yield return null;
                }
                IsEnd = true;
            }
        }
    }
    
    public class StartPlaySpellVfx : StartPickCardVfx
    {
        public StartPlaySpellVfx(BattleCardView cardView)
            : base(cardView)
        {
            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                Register(_waitUntilCardIsInPlayQueueVfx);
                // カードを消す
                Register(new PlayCardDisappearVfx(cardView));
            }
            else
            {
                // In recovery the constructor returns with nothing registered, so the removal and
                // reparenting step below is skipped as well.
                return;
            }
            
            Register(InstantVfx.Create(() =>
            {
                _card.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(cardView);

                // The true argument keeps the world position while the card is moved under the
                // cemetery parent.
                cardView.Transform.SetParent(
                    _card.SelfBattlePlayer.BattleView.CemeteryParent.transform, 
                    true);
            }));
        }
    }
    
    public class StartSummonCardVfx : StartPickCardVfx
    {
        /// <summary>
        /// These hide the base fields but are given the same card and view.
        /// </summary>
        private new readonly BattleCardBase _card;
        private new readonly BattleCardView _cardView;
        private StartPickCardVfx.WaitUntilCardIsInPlayQueueVfx waitUntilCardIsInPlayQueueVfx;

        public StartSummonCardVfx(
            BattleCardView cardView,
            Resource.IBattleResourceMgr resourceMgr) 
            : base(cardView)
        {
            // This runs at construction, not when played, and moves the collider centre to z =
            // -0.1.
            cardView.Collider.center = new Vector3(0, 0, -0.1f);
            
            _card = cardView.GameObject.GetBattleCard();
            _cardView = cardView;
            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                waitUntilCardIsInPlayQueueVfx = new WaitUntilCardIsInPlayQueueVfx(cardView);
                Register(waitUntilCardIsInPlayQueueVfx);
                // カードを消す
                Register(new PlayCardDisappearVfx(cardView));
            }
            
            // This removal is registered even in recovery, where no wait or disappear step comes
            // before it.
            Register(InstantVfx.Create(() =>
            {
                _card.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(cardView);
            }));
            
            Register(_cardView.InitializeBattleCardIcon(_card, _card.Skills));
            
            Register(new SummonCardPreperationVfx(_card));
            Register(new SummonUnitVfx(_card, false, false, resourceMgr));
        }
    }
}
