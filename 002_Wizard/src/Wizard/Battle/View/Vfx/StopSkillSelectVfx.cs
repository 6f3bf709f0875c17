/*
 * Undoes a skill target selection as one sequence. It fades the background shader from the first
 * target, restores attack hints on other attackable cards, returns the targets either to the field
 * or to the hand, and finally stops the acting card's side log. The return path is chosen at
 * construction by whether any target is in hand, so a list that mixes hand and field cards takes
 * the hand path. An empty list takes the field path. The hand path turns touch off while the cards
 * move back and turns it on again after a short wait.
 */
using System.Linq;
using Wizard.Battle.View.Vfx.View;

namespace Wizard.Battle.View.Vfx
{
    public class StopSkillSelectVfx : SequentialVfxPlayer
    {
        private System.Collections.Generic.IList<BattleCardBase> _targetCards;
        private BattleCardBase m_ActCard;
        private HandViewBase m_HandView;
        private bool _isTurnEnd;

        public StopSkillSelectVfx(System.Collections.Generic.IList<BattleCardBase> list, BattleCardBase actCard, HandViewBase handView, bool isTurnEnd)
        {
            _targetCards = list;
            m_ActCard = actCard;
            m_HandView = handView;
            _isTurnEnd = isTurnEnd;

            // The whole undo is one nested sequence, built from the fields just set and registered
            // once.
            Register(StopSelectVfx());
        }

        public VfxBase StopSelectVfx()
        {
            // SequentialVfxPlayerをつくって
            var vfx = SequentialVfxPlayer.Create();

            ////////////////////////////
            // バトル発動カード関連
            ////////////////////////////
            // 影をもとにもどす
            vfx.Register(InstantVfx.Create(() =>
            {
                // An empty target list skips the fade; only the first target's background is used.
                if (_targetCards.Count > 0)
                {
                    _targetCards[0].BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeOut();
                }
                if (!_isTurnEnd)
                {
                    // ターンエンド以外の戻すフローの時はタッチの再ロックの為に一旦エフェクト止める
                    BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.UpdateTurnEndPulseEffect();
                }
            }));

            // 使わないカードの演出を戻す
            vfx.Register(ShowNonTargetCardAttackEffects());

            // カードを戻す(プレイエリア/ハンドで処理を変える)
            if (!_targetCards.Any(card => card.IsInHand))
            {
                // プレイエリアのフレームを消す
                vfx.Register(HideInPlaySelectFrames());
                // プレイエリアのカードを戻す
                vfx.Register(ReturnInPlayCardsBack());
            }
            else
            {
                // Touch goes off before the hand cards start moving and comes back only after the
                // wait below.
                vfx.Register(InstantVfx.Create(() =>
                {
                    BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.SetTouchable(false);
                }));

                // ハンドのフレームを消す
                vfx.Register(HideInHandSelectFrames());
                // ハンドのカードを戻す
                vfx.Register(ReturnHandCardsBack());

                // This 0.2 s matches the 0.2 s rotation and unhide times started in
                // ReturnHandCardsBack, so touch returns once those motions are due to end.
                vfx.Register(WaitVfx.Create(0.2f));

                vfx.Register(InstantVfx.Create(() =>
                {
                    BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.SetTouchable(true);
                }));
            }

            ////////////////////////////
            // バトルログ
            vfx.Register(InstantVfx.Create(() =>
            {
                // The side log stop is wrapped in a step so it happens after the cards are
                // returned, not when the sequence is built.
                StopActCardLog();
            }));

            return vfx;
        }

        ////////////////////////////
        // プレイカードをキャンセルで最初の位置に戻すVFX
        ////////////////////////////

        /// <summary>
        /// プレイエリアのカードを最初の位置に戻すVFXを作る
        /// </summary>
        private VfxBase ReturnInPlayCardsBack()
        {
            // Every target gets its own return step inside one parallel group, so all the cards
            // land together.
            var vfxPlayer = ParallelVfxPlayer.Create();

            foreach (var card in _targetCards)
            {
                vfxPlayer.Register(ReturnCardToGround(card));
            }

            return vfxPlayer;
        }

        /// <summary>
        /// カードを地面の位置に戻すVFXを作る
        /// </summary>
        private VfxBase ReturnCardToGround(BattleCardBase targetCard)
        {
            // Class cards are left where they are and get a null step, which adds nothing to the
            // group.
            if (targetCard.IsClass)
            {
                return NullVfx.GetInstance();
            }

            //カードを最初のフィールドの位置に戻す
            return InstantVfx.Create(() =>
            {
                targetCard.BattleCardView.HideAttackFinished();
                // cardの動き止めるｙ
                iTween.Stop(targetCard.BattleCardView.GameObject);
                // Both the card object and the template's wrap object are stopped, so earlier
                // tweens on either do not run on top of the landing motion.
                iTween.Stop(targetCard.BattleCardView.CardTemplate.CardWrapObjTemp);

                //念のためにカードの位置を修正しておく
                ResetCardPosition(targetCard);

                //揺れて地面に着地する
                var damp = -targetCard.BattleCardView.CardWrapObject.transform.localPosition.z / 40;
                // The tilt scales with height. damp is minus the wrap's local z divided by 40, so
                // z = -20 gives 0.5, and each tilt axis drawn between -20 and 20 degrees shrinks
                // to between -10 and 10. A card already at z = 0 gets no tilt.
                var ldir = new UnityEngine.Vector3(UnityEngine.Random.value * 40 - 20, UnityEngine.Random.value * 40 - 20, 0);
                ldir = damp * ldir;
                // The card drops to local z 0 over 0.5 s with a bounce while tilting for 0.2 s.
                // The second rotation waits 0.2 s and then eases back to zero over 0.5 s.
                iTween.MoveTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("z", 0.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
                iTween.RotateTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("rotation", ldir, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad));
                iTween.RotateTo(targetCard.BattleCardView.CardWrapObject, iTween.Hash("rotation", UnityEngine.Vector3.zero, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic));
            });
        }

        //リサイズ等でカードの位置がおかしくなったときにここで直す
        private void ResetCardPosition(BattleCardBase targetCard)
        {
            var player = targetCard.SelfBattlePlayer;
            var i = player.BattleView.InPlayView.GetViewIndex(targetCard.BattleCardView);
            // An index of -1 skips the correction and leaves the position unchanged.
            if (i != -1)
            {
                var pos = player.BattleView.InPlayView.GetPositionInView(i, false);

                // Only x comes from the slot position; y and z keep their current values, so the
                // landing tween still controls depth.
                targetCard.transform.localPosition = new UnityEngine.Vector3(pos.x, targetCard.transform.localPosition.y, targetCard.transform.localPosition.z);
            }
        }
        ////////////////////////////
        // ハンドカードをキャンセルで最初の位置に戻すVFX
        ////////////////////////////

        /// <summary>
        /// ハンドのカードを最初の位置に戻すVFXを作る
        /// </summary>
        private VfxBase ReturnHandCardsBack()
        {
            BattleMgrBase battleMgr = BattleMgrBase.GetIns();
            var vfxPlayer = ParallelVfxPlayer.Create();

            foreach (var card in _targetCards)
            {
                // The view is read per card, so each closure works on its own card.
                var targetCardView = card.BattleCardView;

                vfxPlayer.Register(InstantVfx.Create(() =>
                    {
                        var targetCardGameObject = targetCardView.GameObject;

                        // カードの動き止める
                        iTween.Stop(targetCardGameObject);
                        iTween.Stop(targetCardView.CardTemplate.CardWrapObjTemp);

                        // 表向きに+少し回転して戻す(fftv3.09fix)
                        iTween.RotateTo(targetCardView.CardTemplate.CardWrapObjTemp, iTween.Hash("rotation", UnityEngine.Vector3.zero, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInCubic));

                        // The card goes back under the hand control's transform before its layer
                        // changes and before it is unhidden in the hand view.
                        targetCardGameObject.transform.parent = battleMgr.BattlePlayer.HandControl.Transform;
                        bool activeSelf = targetCardGameObject.activeSelf;
                        // The object is deactivated while layer 10 is set on it and its children,
                        // then returned to the active state it had, so a card that was inactive
                        // stays inactive.
                        targetCardGameObject.SetActive(false);
                        MotionUtils.SetLayerAll(targetCardGameObject, 10);
                        targetCardGameObject.SetActive(activeSelf);
                        m_HandView.UnhideCardFromView(targetCardView, 0.2f);
                        targetCardView.HideAttackFinished();
                    }
                ));
                // Hiding the hand card info runs alongside this card's instant step inside the
                // same parallel group.
                vfxPlayer.Register(targetCardView.ShowHandCardInfo(false));
            }

            return vfxPlayer;
        }

        ////////////////////////////
        // 選択中のエフェクトを消すためのVFX
        ////////////////////////////

        /// <summary>
        /// プレイエエリアのカードのフレームを消すVFXを作る
        /// </summary>
        private VfxBase HideInPlaySelectFrames()
        {
            return InstantVfx.Create(() =>
            {
                for (int i = 0; i < _targetCards.Count; i++)
                {
                    BattleCardBase card = _targetCards[i];
                    // Only cards that can attack, are on the field and are on their own turn get
                    // the attack hint; every other target simply loses its in-play frame.
                    if (card.Attackable && card.IsOnField && card.IsSelfTurn)
                    {
                        //攻撃できるカードは攻撃予告出す
                        card.BattleCardView.BattleCardIconAnimations.ShowCanAttackEffect(card.IsCantAttackClass);
                    }
                    else
                    {
                        card.BattleCardView.ShowInPlayFrameEffect(false);
                    }
                }
            });
        }

        /// <summary>
        /// ハンドのカードのフレームを消すVFXを作る
        /// </summary>
        private VfxBase HideInHandSelectFrames()
        {
            return InstantVfx.Create(() =>
            {
                // Every target loses its in-hand frame, with no attack check, unlike the field
                // version.
                for (int i = 0; i < _targetCards.Count; i++)
                {
                    BattleCardBase card = _targetCards[i];
                    card.BattleCardView.ShowInHandFrameEffect(false);
                }
            });
        }

        /// <summary>
        /// 対象ではないカードの攻撃権エフェクトを表示させてないけども攻撃できるやつは演出表示するVFXを作る
        /// </summary>
        private VfxBase ShowNonTargetCardAttackEffects()
        {
            var vfxPlayer = ParallelVfxPlayer.Create();

            // The list holds the player's class and in-play cards. Targets are skipped here
            // because the hide-frame steps handle them, and each hint becomes its own instant step
            // in one parallel group.
            System.Collections.Generic.List<BattleCardBase> list = BattleMgrBase.GetIns().BattlePlayer.ClassAndInPlayCardList;
            for (int i = 0; i < list.Count; i++)
            {
                BattleCardBase inPlayCard = list[i];
                if (inPlayCard.Attackable && !_targetCards.Contains(inPlayCard))
                {
                    //攻撃できるカードは攻撃予告出す
                    vfxPlayer.Register(InstantVfx.Create(() => { inPlayCard.BattleCardView.BattleCardIconAnimations.ShowCanAttackEffect(inPlayCard.IsCantAttackClass); }));
                }
            }

            return vfxPlayer;
        }

        private void StopActCardLog()
        {
            // The stop goes through the manager's immediate queue rather than this sequence, for
            // the acting card given at construction.
            BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx<StopSideLogVfx>(new StopSideLogVfx(m_ActCard));
        }
    }
}
