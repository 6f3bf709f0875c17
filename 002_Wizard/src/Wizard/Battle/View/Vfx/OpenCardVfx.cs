/*
 * Builds the steps that reveal a drawn card. Init stores the card, target position and rarity and
 * queues an immediate step that hides the card object. Each subclass calls Init before registering
 * its steps. The player version unmasks and parks the card, loads its resources and updates the
 * deck display, then moves, spins and scales the card to the target, with sounds and a rare
 * effect. The opponent version only parks the card at the enemy holder and updates the deck
 * display.
 */
using UnityEngine;
using System;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードを公開する。
    /// </summary>
    public class OpenCardVfx : SequentialVfxPlayer
    {
        /// <summary>バトルマネージャーのインスタンス</summary>
        protected BattleMgrBase m_BtlMgrIns;

        /// <summary>カードビュー</summary>
        protected IBattleCardView _cardView;

        /// <summary>移動位置</summary>
        protected Vector3 m_pos;

        /// <summary>カードがレアかどうか</summary>
        protected bool m_isCardRare;

        public OpenCardVfx()
        { }

        /// <summary>
        /// 各種初期化
        /// </summary>
        protected void Init(IBattleCardView cardView, Vector3 pos, bool isCardRare)
        {
            m_BtlMgrIns = BattleMgrBase.GetIns();
            _cardView = cardView;
            m_pos = pos;
            m_isCardRare = isCardRare;

            //各種メッシュを反映させるためにカードを一度レンダリング。
            //これを直接Registerするとnullになるので即時Vfxに登録
            m_BtlMgrIns.VfxMgr.RegisterImmediateVfx(
                InstantVfx.Create(() =>
                {
                    // The immediate queue hides the card apart from this sequence. PrepareMoveCard
                    // turns it on again later, at the card holder.
                    _cardView.GameObject.SetActive(false);
                })
            );
        }
    }

    /// <summary>
    /// プレイヤーのカードを公開する。
    /// </summary>
    public class PlayerOpenCardVfx : OpenCardVfx
    {
        public PlayerOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isCardRare)
        {
            // Init must come first, because RegisterOpenCardVfx reads _cardView.CardInfo and
            // m_BtlMgrIns while it builds the steps.
            Init(cardView, pos, isCardRare);
            RegisterOpenCardVfx();
        }

        /// <summary>
        /// カードを公開
        /// カードを引く>移動>スピンの前に実行して下さい
        /// </summary>
        private void RegisterOpenCardVfx()
        {
            var isPlayer = _cardView.CardInfo.IsPlayer;

            Register(new StopCardMaskVfx(_cardView));
            Register(PrepareMoveCard());
            Register(_cardView.LoadResource());
            // The deck count is read from the owner's DeckCardList when this sequence is built,
            // not when the step plays.
            Register(new DummyDeckChangeCardVfx(_cardView.CardInfo.IsPlayer, m_BtlMgrIns.GetBattlePlayer(isPlayer).DeckCardList.Count));
            Register(MoveCard());
        }

        private VfxBase PrepareMoveCard()
        {
            return InstantVfx.Create(() =>
            {
                // Stopping running tweens keeps an earlier iTween from moving or turning the card
                // after it is placed below.
                iTween.Stop(_cardView.GameObject);
                _cardView.CardWrapObject.transform.localPosition = Vector3.zero;
                _cardView.CardWrapObject.transform.localEulerAngles = Vector3.zero;
                // The card stays inactive while it is moved to the 3D container and set at the
                // card holder. It is turned on again with the normal template showing and the
                // field mesh and skill icon hidden.
                _cardView.GameObject.SetActive(false);
                _cardView.HideHandCardInfo();
                _cardView.GameObject.transform.parent = m_BtlMgrIns.m_Battle3DContainer.transform;
                _cardView.GameObject.transform.position = m_BtlMgrIns.m_CardHolder.transform.position;
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0, 180, -80);
                _cardView.GameObject.SetActive(true);
                _cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
                _cardView.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
                _cardView.CardTemplate.SkillIconTemp.gameObject.SetActive(false);
                // Only units show the normal attack and life labels. The evolved mesh and the
                // parents of the other attack and life labels are hidden.
                if (_cardView.CardInfo.IsUnit)
                {
                    _cardView.CardTemplate.NormalAtkLabelTemp.gameObject.SetActive(true);
                    _cardView.CardTemplate.NormalLifeLabelTemp.gameObject.SetActive(true);
                    _cardView.CardTemplate.FieldEvolMeshTemp.gameObject.SetActive(false);
                    _cardView.CardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                    _cardView.CardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                }
             });
        }

        private VfxBase MoveCard()
        {
            // During recovery the card is not animated, so this sequence leaves it where
            // PrepareMoveCard placed it.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            var vfx = SequentialVfxPlayer.Create();
            // The move, spin and scale start together. Each InstantVfx only starts its tween, so
            // the 0.4 second wait after them covers the 0.4 second move.
            var moveVfx = ParallelVfxPlayer.Create();

            vfx.Register(InstantVfx.Create(() =>
            {
                cardDrawSound();
            }));

            moveVfx.Register(InstantVfx.Create(() =>
            {
                iTween.MoveTo(
                    _cardView.GameObject,
                    iTween.Hash(
                        "position", m_pos,
                        "time", 0.4f,
                        "islocal", false,
                        "easetype", iTween.EaseType.easeOutCirc
                    )
                );
            }));

            moveVfx.Register(InstantVfx.Create(() =>
            {
                // RotateFrom animates from the given angles to the current ones, so (0,-2,0) is
                // set first as the end pose. The card turns from (0,176,-80) to (0,-2,0) over 0.39
                // seconds.
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0, -2, 0);
                iTween.RotateFrom(
                    _cardView.GameObject,
                    iTween.Hash(
                        "x", (float)0,
                        "y", (float)176,
                        "z", (float)-80,
                        "time", 0.39f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutQuad
                    )
                );
                cardOpenSound();
            }));

           moveVfx.Register(InstantVfx.Create(() =>
            {
                iTween.ScaleTo(
                    _cardView.GameObject,
                    iTween.Hash(
                        "x", (float)1,
                        "y", (float)1,
                        "z", (float)1,
                        "time", 0.39f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutExpo
                    )
                );
            }));

            vfx.Register(moveVfx);

            vfx.Register(WaitVfx.Create(0.4f));

            vfx.Register(InstantVfx.Create(() =>
            {
                // This runs after the wait, once the move to m_pos has had its full 0.4 seconds.
                PlayCardOpenEffect();
            }));

            return vfx;
        }

        /// <summary>
        /// カード公開エフェクト再生
        /// </summary>
        private void PlayCardOpenEffect()
        {
            // Only rare cards get an effect, placed at the card's position and turned to its
            // rotation. If the manager returns null, the rotation step is skipped.
            if(m_isCardRare)
            {
                Effect eff = GameMgr.GetIns().GetEffectMgrIns().Start(EffectMgr.EffectType.CMN_CARD_RARE_1, _cardView.Transform.position, null);
                if (eff != null)
                {
                    eff.GetGameObjIns().transform.rotation = _cardView.Transform.rotation;
                }
            }
        }

        private void cardOpenSoundLg()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.DRAW_CARD_OPEN_LG);
        }

        private void cardOpenSound()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.DRAW_CARD_OPEN);
        }

        private void cardDrawSound()
        {
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.DRAW);
        }
    }

    /// <summary>
    /// 相手プレイヤーもカードを公開する。
    /// </summary>
    public class OpponentOpenCardVfx : OpenCardVfx
    {
        /// <summary>
        /// 相手プレイヤーがカードを発動する（申し訳程度の実装）
        /// </summary>
        public OpponentOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isCardRare)
        {
            Init(cardView, pos, isCardRare);
            RegisterOpenCardVfx();
        }

        /// <summary>
        /// カードを公開
        /// カードを引く>移動>スピンの前に実行して下さい。
        /// </summary>
        private void RegisterOpenCardVfx()
        {
            var isPlayer = _cardView.CardInfo.IsPlayer;
            // Opponent cards skip unmasking, resource loading and the move. They are only parked
            // and counted, then IsEnd is set.
            Register(PrepareMoveCard());
            Register(new DummyDeckChangeCardVfx(_cardView.CardInfo.IsPlayer, m_BtlMgrIns.GetBattlePlayer(isPlayer).DeckCardList.Count));
            Register(InstantVfx.Create(() => IsEnd = true));
        }

        private VfxBase PrepareMoveCard()
        {
            return InstantVfx.Create(() =>
            {
                iTween.Stop(_cardView.GameObject);
                _cardView.GameObject.SetActive(false);
                _cardView.GameObject.transform.parent = m_BtlMgrIns.m_Battle3DContainer.transform;
                _cardView.GameObject.transform.position = m_BtlMgrIns.m_ECardHolder.transform.position;
                // The opponent card rests at z -100, where the player card uses -80, and only the
                // normal template is turned on.
                _cardView.GameObject.transform.localEulerAngles = new Vector3(0f, 180f, -100f);
                _cardView.GameObject.SetActive(true);
                _cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
            });
        }
        
        /// <summary>カードスピン</summary>
        public void MoveSpin(IBattleCardView cardView)
        {
            // The given card is activated, but the 180 degree local z rotation over 0.2 seconds is
            // applied to the stored _cardView.
            cardView.GameObject.SetActive(true);
            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.DRAW);
            iTween.RotateTo(
                _cardView.GameObject,
                iTween.Hash(
                    "z", 180f,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                )
            );
        }
    }
}
