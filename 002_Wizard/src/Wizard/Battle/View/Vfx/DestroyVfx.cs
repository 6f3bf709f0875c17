/*
 * Builds the removal sequences for a card leaving play: destroyed on the field, discarded from an
 * overflowing hand, cleared as an action card, or a class dying. DestroyVfx holds the shared
 * pieces: choosing the destroy effect and its sound from the death flags, playing the generic
 * break sound when no flag applies, and unloading evolved card art. Each subclass constructor
 * registers its steps in order with RegisterToMainVfx. Most sequences hide the card, move it under
 * the cemetery parent, and finish by unloading resources. During recovery, voices and effects are
 * skipped, but the card is still hidden and moved.
 */
using Cute;
using Object = UnityEngine.Object;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カード破壊VFX 継承用
    /// </summary>
    public abstract class DestroyVfx : VfxWithLoadingSequential
    {
        protected readonly IBattleCardView _view;
        protected readonly IBattleResourceMgr _resourceMgr;

        protected DestroyVfx(IBattleCardView view, IBattleResourceMgr resourceMgr)
        {
            _view = view;
            _resourceMgr = resourceMgr;
        }

        /// <summary>
        /// Only evolved cards unload their image material; any other card gets the shared NullVfx
        /// as a no-op step.
        /// </summary>
        protected VfxBase CreateUnloadResourceVfx()
        {
            return _view.CardInfo.IsEvolution ?
                _resourceMgr.UnloadCardImageMaterial(_view.CardInfo.CardId, _view.CardInfo.IsEvolution, _view.CardInfo.IsUnit) :
                NullVfx.GetInstance();
        }

        /// <summary>
        /// Flags are checked in priority order: banishDestroy first, then the whenDestroy branch
        /// (custom path, killer, chant, mysteries, then the default), then killer and mysteries
        /// without whenDestroy. For example, whenDestroy with destroyedByKiller and no custom path
        /// gives "cmn_card_destroy_4" with sound "se_cmn_card_destroy_4".
        /// </summary>
        protected FileNamePair GetDestroyEffectFileNames(BattleCardBase.DeathTypes deathTypes, BattleCardView battleCardView)
        {
            // 自分のカードを手札に戻すときは消滅演出無し
            if (deathTypes.banishDestroy)
            {
                return new FileNamePair("cmn_card_destroy_6");
            }
            // カード効果による破壊
            if (deathTypes.whenDestroy)
            {
                //設定してあるパスがあったらそれを使用する
                var path = battleCardView.CardInfo.BaseParameter.DestroyEffectPath;
                // A card's own DestroyEffectPath takes priority over every other whenDestroy flag.
                if (!string.IsNullOrEmpty(path))
                {
                    return new FileNamePair(path);
                }
                // カード自身か相手の能力による破壊
                if (deathTypes.destroyedByKiller)
                {
                    return new FileNamePair("cmn_card_destroy_4");
                }
                // 詠唱の代償による破壊
                if (deathTypes.chantDestroy)
                {
                    return new FileNamePair("cmn_card_destroy_5");
                }
                //不運or時限爆弾による破壊
                if (deathTypes.mysteriesDestroy)
                {
                    return new FileNamePair("cmn_card_destroy_8");
                }                   
                // カード自体の能力による破壊
                return new FileNamePair("cmn_card_destroy_3");
                
            }
            
            // カード効果によらない破壊
            if (deathTypes.destroyedByKiller)
            {
                return new FileNamePair("cmn_card_destroy_2");
            }
            //不運or時限爆弾による破壊
            if (deathTypes.mysteriesDestroy)
            {
                return new FileNamePair("cmn_card_destroy_8");
            }                   

            // ダメージ以外の要因による破壊
            return new FileNamePair("cmn_card_destroy_1", null);
        }

        /// <summary>
        /// Plays only when none of the five flags is set, which is exactly the case where
        /// GetDestroyEffectFileNames returns the pair with no sound.
        /// </summary>
        protected void PlayDestroySE(BattleCardBase.DeathTypes deathTypes)
        {
            // カード処分・戦闘時爆破破壊・代償破壊は別の効果音があるので無い場合のみ効果音を鳴らす
            if (!deathTypes.banishDestroy &&
                !deathTypes.whenDestroy &&
                !deathTypes.destroyedByKiller &&
                !deathTypes.chantDestroy &&
                !deathTypes.mysteriesDestroy)
            {
                GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_BREAK_CHARACTER);
            }
        }

        protected class FileNamePair
        {
            public FileNamePair(string baseName)
            {
                ObjectFileName = baseName;
                // The one-argument form derives the sound name by prefix, so "cmn_card_destroy_6"
                // pairs with "se_cmn_card_destroy_6".
                SeFileName = "se_" + baseName;
            }

            public FileNamePair(string objectFileName, string seFileName)
            {
                ObjectFileName = objectFileName;
                SeFileName = seFileName;
            }

            public string ObjectFileName { get; private set; }
            public string SeFileName { get; private set; }
        }
    }


    /// <summary>
    /// カード破壊VFX 場のカード破壊時に使用する
    /// 実動作破壊はこちらでして下さい(【破壊時】以外の効果処理)
    /// </summary>
    public class DestroyInPlayCardVfx : DestroyVfx
    {
        public DestroyInPlayCardVfx(BattleCardView targetToDestroyView, BattleCardBase.DeathTypes deathTypes,
                                    BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr
            ) :
            base(targetToDestroyView, resourceMgr)
        {
            // During recovery no voice or effect is played. The card is still hidden and
            // moved under the cemetery parent.
            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                // The voice resource wait comes before the voice step, so GetDestroyVoice has data
                // by the time it runs.
                RegisterToMainVfx(new WaitLoadVoiceResourceVfx(targetToDestroyView, targetToDestroyView.VoiceInfo.VoiceId));

                RegisterToMainVfx(InstantVfx.Create(() =>
                {
                    if (targetToDestroyView.playVoiceOnDeath)
                    {
                        var playCriSoundVfx = new PlayCRISoundVfx(
                            targetToDestroyView,
                            targetToDestroyView.VoiceInfo.GetDestroyVoice(targetToDestroyView.CardInfo.IsEvolution, targetToDestroyView.CardInfo.IsExecutedEarthRite).Voice
                            );
                        playCriSoundVfx.Play();
                    }
                }));

                DestroyVfx.FileNamePair fileNamePair = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
                RegisterToMainVfx(ParallelVfxPlayer.Create(
                    new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName,
                                             targetToDestroyView.Transform),
                    InstantVfx.Create(() => PlayDestroySE(deathTypes))
                    )
                    );
            }

            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);
                // The card is deactivated before the in-play view removes it; the 0.1 matches the
                // wait registered next.
                battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView, 0.1f);
            }));

            RegisterToMainVfx(WaitVfx.Create(0.1f));

            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                // Reparenting to the cemetery happens only after the wait, once the in-play view
                // has had its 0.1 s.
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
            }));
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }

    /// <summary>
    /// カード破壊VFX カード溢れ用
    /// 実動作破壊はこちらでして下さい(【破壊時】以外の効果処理)
    /// </summary>
    public class DestroyOverflowCard : DestroyVfx
    {
        public DestroyOverflowCard(BattleCardView targetToDestroyView,
                                   BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr) :
            base(targetToDestroyView, resourceMgr)
        {
            // そもそもエフェクトが入ってないので破壊エフェクトは出ない
            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                var fileNamePair = new DestroyVfx.FileNamePair("cmn_card_destroy_6");
                // Uses the same effect name as banishDestroy, spawned at the card wrap and passing
                // an extra argument of 1.
                RegisterToMainVfx(new LoadAndPlayEffectVfx
                                      (fileNamePair.ObjectFileName, fileNamePair.SeFileName,
                                       targetToDestroyView.CardWrapObject.transform, 1));
            }

            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
            }));
            RegisterToMainVfx(WaitVfx.Create(0.1f));
            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }

    /// <summary>
    /// アクションカードの破壊VFX
    /// クラスカード除く
    /// </summary>
    public class DestroyActionCardVfx : DestroyVfx
    {
        public DestroyActionCardVfx(BattleCardView targetToDestroyView,
            BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr) :
            base(targetToDestroyView, resourceMgr)
        {
            // Runs the same way in or out of recovery: no effect or sound, just hiding,
            // reparenting and unloading.
            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);
                targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
            }));

            RegisterToMainVfx(CreateUnloadResourceVfx());
        }
    }

    /// <summary>
    /// クラスカード破壊VFX クラスカード破壊時に使用する
    /// 実動作破壊はこちらでして下さい(【破壊時】以外の効果処理)
    /// </summary>
    public class DestroyClassVfx : DestroyVfx
    {
        public DestroyClassVfx(BattleCardView targetToDestroyView,
                               BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr,
                               int classId, bool isRetire) :
            base(targetToDestroyView, resourceMgr)
        {
            var soundMgr = GameMgr.GetIns().GetSoundMgrIns();

            var fileNamePair = new DestroyVfx.FileNamePair("cmn_class_destroy_1");

            // Retire chooses the retire emotion. In a quest battle, an enemy class's death is
            // switched to STORY_LOSE even when it retires.
            var emotionType =
                isRetire ? ClassCharaPrm.EmotionType.RETIRE : ClassCharaPrm.EmotionType.DESTROY;

            //ストーリー戦でのEnemy死亡は特別演出とする
            if (!battlePlayerBase.IsPlayer && GameMgr.GetIns().GetDataMgrIns().m_BattleType == DataMgr.BattleType.QUEST)
                emotionType = ClassCharaPrm.EmotionType.STORY_LOSE;


            var emotionAndSeVfx = ParallelVfxPlayer.Create();

            //メニュー、ターンボタンを消しておく(ItemUseControllerのVfxブロック解除を待っているとセリフが再生されないため)
            var player = battlePlayerBase._battleMgr.BattlePlayer;
            var enemy = battlePlayerBase._battleMgr.BattleEnemy;
            // Registered as an immediate VFX so the turn-end and menu buttons hide at once rather
            // than waiting behind the queued sequence.
            battlePlayerBase._battleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(()=>{
                    player.PlayerBattleView.HideTurnEndButton();
                    player._battleMgr.MenuButtonObject.gameObject.SetActive(false);
            }));


            //両者死亡時はセリフを再生しない(プレイヤーが先攻の場合は再生する)
            if (player.Class.IsDead && enemy.Class.IsDead && battlePlayerBase.IsSelfTurn)
            {
                emotionAndSeVfx.Register(battlePlayerBase.Emotion.PlayEmotion(emotionType, 2f));
            }
            else if (player.Class.IsDead && enemy.Class.IsDead && !battlePlayerBase.IsSelfTurn)
            {
                emotionAndSeVfx.Register(WaitVfx.Create(2f));
            }
            else
            {
                emotionAndSeVfx.Register(battlePlayerBase.Emotion.PlayEmotion(emotionType, 2f));
            }

            //クラス死亡処理
            var destroyClassVfx = SequentialVfxPlayer.Create();
            //手札を下げる演出
            destroyClassVfx.Register(WaitVfx.Create(1f));
            destroyClassVfx.Register(ParallelVfxPlayer.Create(
                new LoadAndPlayEffectVfx(fileNamePair.ObjectFileName, fileNamePair.SeFileName, targetToDestroyView.Transform),
                battlePlayerBase.BattleView.HandView.PullHandIn(),
                InstantVfx.Create(() =>
                {
                    soundMgr.PlaySe(Se.TYPE.SYS_BREAK_LEADER);
                    soundMgr.StopBGM();
                })
            ));
            destroyClassVfx.Register(InstantVfx.Create(() =>
            {
                //少し小さくしながらブレさせる, どうしてもiTweenじゃ足りない
                for (var i = 0; i < 10; i++)
                    iTween.ShakePosition(targetToDestroyView.GameObject, iTween.Hash(
                        "amount", Vector3.one * (i * 0.005f),
                        "time", 0.1f,
                        "delay", i * 0.1f
                    ));
            }));
            destroyClassVfx.Register(WaitVfx.Create(1f));
            destroyClassVfx.Register(InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.SetActive(false);
            }));
            // Camera shake of 0.2 lasts 2 s, and the 2 s wait below lets it run before
            // ShakeComplete.
            destroyClassVfx.Register(targetToDestroyView.m_BattleCamera.ShakeCamera(Vector3.one * 0.2f, 2.0f));
            destroyClassVfx.Register(InstantVfx.Create(() =>
            {
                targetToDestroyView.m_BackGround.StartFieldShake();
            }));
            destroyClassVfx.Register(WaitVfx.Create(2f));
            destroyClassVfx.Register(targetToDestroyView.m_BattleCamera.ShakeComplete());

            var resetFlag = InstantVfx.Create(() =>
            {
                targetToDestroyView.GameObject.GetComponent<CardTemplate>().Collider.enabled = false;
            });

            // Emotion, destruction sequence and collider disabling run in parallel, so the class
            // stops taking clicks as soon as the sequence starts.
            RegisterToMainVfx(ParallelVfxPlayer.Create(emotionAndSeVfx, destroyClassVfx, resetFlag));
        }
    }
}
