/*
 * Plays the deck-out sequence for the player or the enemy. Each constructor picks the last child
 * of that side's card holder at construction time, not at play time. If one exists, it queues a
 * sequence that plays a sound, moves the card under the battle container on the foreground layer,
 * and eases it forward over 1 s. The card then flies off over 0.5 s while tinting red and is
 * finally deactivated. A second sequence always follows: a rotated deck-out effect at the class
 * position (skipped during recovery), then a short wait and a 0.5 s camera shake ended by
 * ShakeComplete. The two classes differ only in their holder, the fly-off target and rotation, and
 * the sign of the effect rotation.
 */
using Cute;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// サクリファイス
    /// </summary>
    public class PlayerDeckOutVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Stored for use inside the queued lambdas, where the class position for the deck-out
        /// effect is read.
        /// </summary>
        private BattlePlayer _battlePlayer = null;
        private BattleMgrBase _battleMgr = null;

        /// <summary>
        /// サクリファイスを発動している間の演出を行う
        /// </summary>
        public PlayerDeckOutVfx(BattlePlayer battlePlayer, BattleMgrBase battleMgr)
        {
            _battlePlayer = battlePlayer;
            _battleMgr = battleMgr;

            GameObject card = null;

            // The last child is taken as the card to animate; an empty holder leaves card null,
            // and the card sequence is not queued.
            if (_battleMgr.m_CardHolder.transform.childCount > 0)
            {
                var index = _battleMgr.m_CardHolder.transform.childCount - 1;

                card = _battleMgr.m_CardHolder.transform.GetChild(index).gameObject;
            }

            if (card != null)
            {
                this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
                            // Reparenting to m_BtlContainer and switching to the foreground layer
                            // lets the card draw above the deck while it moves in local
                            // coordinates.
                            card.transform.parent = _battleMgr.m_BtlContainer.transform;
                            MotionUtils.SetLayerAll(card.gameObject, (int)MotionUtils.LayerEnum.FOREGROUND);
                            // Both tweens run in parallel over 1 s with easeInOutExpo, ending at
                            // local (180, -100, -500) tilted -10 on x. WaitVfx.Create(1f) below
                            // holds the sequence until they finish.
                            iTween.MoveTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "position", new Vector3(180f, -100f, -500f),
                                              "time", 1f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInOutExpo
                                              ));

                            iTween.RotateTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "rotation", new Vector3(-10f, 0f, 0f),
                                              "time", 1f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInOutExpo
                                              ));
                        }),
                        WaitVfx.Create(1f),
                        InstantVfx.Create(() =>
                        {
                            // The player's card flies off to local (500, 50, -200) and rolls to
                            // -40 on z over 0.5 s, while TweenColor tints it red over the same 0.5
                            // s.
                            iTween.MoveTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "position", new Vector3(500f, 50f, -200f),
                                              "time", 0.5f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInExpo
                                              ));

                            iTween.RotateTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "rotation", new Vector3(-10f, 0f, -40f),
                                              "time", 0.5f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInExpo
                                              ));

                            TweenColor.Begin(card.gameObject,0.5f ,Color.red);
                        }),                        
                        WaitVfx.Create(0.5f),
                        InstantVfx.Create(() =>
                        {
                            // The card is only deactivated here, after the 0.5 s wait, not
                            // destroyed.
                            card.SetActive(false);
                        })
                    ));
            }

            this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            // Recovery skips the effect itself, but the waits and camera shake
                            // still run.
                            if (!BattleMgrBase.GetIns().IsRecovery)
                            {
                                var obj = GameMgr.GetIns().GetEffectMgrIns().Start(
                                    EffectMgr.EffectType.CMN_CLASS_DECKOUT_1,
                                    _battlePlayer.Class.transform.position)
                                    .GetGameObjIns();

                                //回転させる
                                obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 40f));
                            }
                        }),                        
                        WaitVfx.Create(0.1f),
                        battlePlayer.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f),
                        WaitVfx.Create(0.5f),
                        battlePlayer.BattleCamera.ShakeComplete()
                    ));
        }
    }

    /// <summary>
    /// サクリファイス
    /// </summary>
    public class EnemyDeckOutVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Mirrors PlayerDeckOutVfx's fields, with a BattleEnemy whose class position anchors the
        /// effect.
        /// </summary>
        private BattleEnemy _battleEnemy = null;
        private BattleMgrBase _battleMgr = null;

        /// <summary>
        /// サクリファイスを発動している間の演出を行う
        /// </summary>
        public EnemyDeckOutVfx(BattleEnemy battleEnemy, BattleMgrBase battleMgr)
        {
            _battleEnemy = battleEnemy;
            _battleMgr = battleMgr;

            GameObject card = null;

            // Uses the enemy-side holder m_ECardHolder and, as on the player side, its last child.
            if (_battleMgr.m_ECardHolder.transform.childCount > 0)
            {
                var index = _battleMgr.m_ECardHolder.transform.childCount - 1;

                card = _battleMgr.m_ECardHolder.transform.GetChild(index).gameObject;
            }

            if (card != null)
            {
                this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
                            card.transform.parent = _battleMgr.m_BtlContainer.transform;
                            MotionUtils.SetLayerAll(card.gameObject, (int)MotionUtils.LayerEnum.FOREGROUND);
                            iTween.MoveTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "position", new Vector3(180f, -100f, -500f),
                                              "time", 1f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInOutExpo
                                              ));

                            iTween.RotateTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "rotation", new Vector3(-10f, 0f, 0f),
                                              "time", 1f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInOutExpo
                                              ));
                        }),
                        WaitVfx.Create(1f),
                        InstantVfx.Create(() =>
                        {
                            // The enemy's card leaves toward local (550, -100, -150) and rolls +40
                            // on z, the opposite roll from the player's card.
                            iTween.MoveTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "position", new Vector3(550f, -100f, -150f),
                                              "time", 0.5f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInExpo
                                              ));

                            iTween.RotateTo(card.gameObject,
                                          iTween.Hash
                                              (
                                              "rotation", new Vector3(-10f, 0f, 40f),
                                              "time", 0.5f,
                                              "islocal", true,
                                              "easetype", iTween.EaseType.easeInExpo
                                              ));

                            TweenColor.Begin(card.gameObject,0.5f ,Color.red);
                        }),
                        WaitVfx.Create(0.5f),
                        InstantVfx.Create(() =>
                        {
                            // Like the player side, the card is deactivated after the wait rather
                            // than destroyed.
                            card.SetActive(false);
                        })
                    ));
            }

            this.Register(SequentialVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            if (!BattleMgrBase.GetIns().IsRecovery)
                            {
                                var obj = GameMgr.GetIns().GetEffectMgrIns().Start(
                                    EffectMgr.EffectType.CMN_CLASS_DECKOUT_1,
                                    _battleEnemy.Class.transform.position)
                                    .GetGameObjIns();

                                //回転させる
                                obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -40f));
                            }
                        }),
                        WaitVfx.Create(0.1f),
                        battleEnemy.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f),
                        WaitVfx.Create(0.5f),
                        battleEnemy.BattleCamera.ShakeComplete()
                    ));
        }
    }
}
