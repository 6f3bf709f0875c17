/*
 * Builds the battle-opening effect sequence. The abstract base constructor hides both card holders
 * and registers one step that loads and initializes both class cards and both sides' resources. It
 * then calls the subclass's RegisterOpeningVfx to append the steps for that mode. The nested
 * classes are reusable building blocks that assemble their child effects in their constructors, so
 * IsRecovery, skin ids and reward data are read when the tree is built, while the InstantVfx
 * lambdas act only when played. DefaultOpeningVfx plays field pan, versus, character appearance
 * and voices; MidBattleOpeningVfx replaces the field pan with direct preloads, fade and BGM;
 * RecoveryOpeningBeforeMulliganVfx only preloads and shows the characters.
 */
#region

using System;
using UnityEngine;
using Wizard.Battle.Cemetery;
using Wizard.Battle.Ep;
using Wizard.Battle.Pp;

#endregion

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     Opening演出の基底クラス
    /// </summary>
    public abstract class OpeningVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Seconds the voice branch waits before OpeningVoiceVfx starts. That branch runs in
        /// parallel with the versus and character steps, so the voices begin 4.7 s after that
        /// parallel group starts.
        /// </summary>
        protected const float VOICE_WAIT_TIME = 4.7f;
        /// <summary>
        /// Assigned before RegisterOpeningVfx is called from the base constructor, because the
        /// overrides read it there: DefaultOpeningVfx passes it to OpeningFieldPanVfx and
        /// MidBattleOpeningVfx calls PlayBgm on it.
        /// </summary>
        protected readonly BackGroundBase _backGround;

        /// <summary>
        /// Runs before any subclass constructor body, so RegisterOpeningVfx is a virtual call made
        /// from the base constructor. Overrides can rely on _backGround and their arguments, but
        /// not on anything a subclass constructor body assigns.
        /// </summary>
        protected OpeningVfx(BackGroundBase backGround)
        {
            _backGround = backGround;

            var battleMgrBase = BattleMgrBase.GetIns();
            var playerBattle = battleMgrBase.BattlePlayer;
            var enemyBattle = battleMgrBase.BattleEnemy;
            // These are direct casts, so if either side's Class is not a ClassBattleCardBase,
            // construction throws InvalidCastException before anything is registered.
            var playerClass = (ClassBattleCardBase)playerBattle.Class;
            var enemyClass = (ClassBattleCardBase)enemyBattle.Class;

            // カード置き場は隠しておく.
            battleMgrBase.m_CardHolder.SetActive(false);
            // Both holders are hidden here, at construction, not during playback. Only the
            // character-appearance effects below switch them back on (m_CardHolder for the player,
            // m_ECardHolder for the enemy), so each mode must include one of the character-panel
            // steps.
            battleMgrBase.m_ECardHolder.SetActive(false);

            //バトル中の上部表示リソース
            this.Register(Create(
                //ロード
                InstantVfx.Create(() => { UIManager.GetInstance().CreatFadeBlack(); }),
                //プレイヤークラス
                playerClass.LoadResource(),
                //相手クラス
                enemyClass.LoadResource(),
                //プレイヤークラスの初期化
                InitializeClassVfx(playerClass),
                //相手クラスの初期化
                InitializeClassVfx(enemyClass),
                //プレイヤーオーバーフロー
                playerBattle.LoadResources(battleMgrBase.BattleResourceMgr),
                //相手オーバーフロー
                enemyBattle.LoadResources(battleMgrBase.BattleResourceMgr)
                ));

            // Called after the load group is registered, so every step a subclass adds comes after
            // the fade to black, class loads, class initialization and both overflow resource
            // loads.
            RegisterOpeningVfx(playerClass, enemyClass);
        }

        /// <summary>
        ///     クラス情報の初期化
        /// </summary>
        /// <param name="classBattleCard"> </param>
        /// <returns> </returns>
        private VfxBase InitializeClassVfx(ClassBattleCardBase classBattleCard)
        {
            // SelfBattlePlayer is the side that owns this class card; that side's PP panel is
            // initialized together with the card.
            var battlePlayer = classBattleCard.SelfBattlePlayer;
            // Deferred to play time, after the LoadResource steps registered before it, so the
            // Life and MaxLife values used are the ones current when the step plays.
            InstantVfx initializeClassCard = InstantVfx.Create(() =>
            {
                classBattleCard.BattleCardView.UpdateLife(classBattleCard.Life);

                // Colors are recomputed only when the leader is below maximum life; at full life
                // (for example Life 20, MaxLife 20) the label keeps the colors it already has.
                if (classBattleCard.Life < classBattleCard.MaxLife)
                {
                    var lifeLabelTemp = classBattleCard.BattleCardView.CardTemplate.LifeLabelTemp;
                    // Text color comes from RefreshAttackVfx's helper and the outline effectColor
                    // from RefreshHealthVfx's frame helper, both fed the same BaseMaxLife, Life
                    // and MaxLife.
                    lifeLabelTemp.color = RefreshAttackVfx.GetParameterTextColor(
                        classBattleCard.BaseMaxLife,
                        classBattleCard.Life,
                        classBattleCard.MaxLife);
                    lifeLabelTemp.effectColor = RefreshHealthVfx.GetParameterHealthFrameColor(
                        classBattleCard.BaseMaxLife,
                        classBattleCard.Life,
                        classBattleCard.MaxLife);
                }
            });
            // SetPpTotal is called now, at construction, with the current PpTotal; the VfxBase it
            // returns is what plays after the card step.
            VfxBase initializePpEpPanel = battlePlayer.SetPpTotal(battlePlayer.PpTotal);

            // Combines the card-life step and the PP panel step into one effect, card first.
            return Create(initializeClassCard, initializePpEpPanel);
        }

        /// <summary>
        ///     バトルUIを即時表示
        /// </summary>
        /// <param name="battlePlayerBase">対象のプレイヤー</param>
        /// <returns> </returns>
        public static VfxBase ShowBattleUIImmediatelyVfx(BattlePlayerBase battlePlayerBase)
        {
            // Everything happens in one instant step: hand positions are set, the status panel is
            // activated, then status, PP/EP, EP, deck and graveyard values are filled in. The
            // panel object must carry a component implementing IStatusPanelControl; otherwise
            // GetComponent returns null and the calls that follow throw.
            return InstantVfx.Create(() =>
            {
                GameObject statusParentPanel = battlePlayerBase.BattleView.StatusParentPanel;
                IStatusPanelControl statusPanelControl = statusParentPanel.GetComponent<IStatusPanelControl>();
                battlePlayerBase.HandControl.SetHandPosition();
                statusParentPanel.SetActive(true);
                statusPanelControl.ShowStatus();
                // The flag is true only while EpTotal is 2 or less, so an EpTotal of 3 passes
                // false.
                statusPanelControl.ShowPpEp(battlePlayerBase.EpTotal <= 2);
                statusPanelControl.SetEp(battlePlayerBase.EvolveWaitTurnCount, battlePlayerBase.EvolCount);
                // Counts are read when the step plays; a DeckCardList of 30 cards shows 30.
                statusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
                statusPanelControl.SetGrave(battlePlayerBase.CemeteryList.Count);
            });
        }

        /// <summary>
        ///     演出毎の処理を登録
        /// </summary>
        /// <param name="playerClass">プレイヤー側のクラスカード</param>
        /// <param name="enemyClass">相手側のクラスカード</param>
        public abstract void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass);

        /// <summary>
        ///     「バトル釜口:対戦の相手はXX卿…」
        /// </summary>
        protected class OpeningFieldPanVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// A parallel player, so the fade-in, the field opening or BGM, the 3-second wait and
            /// both skin preloads all start together. Outside recovery the group cannot end before
            /// the 3 s wait does.
            /// </summary>
            public OpeningFieldPanVfx(
                ClassBattleCardBase playerClass,
                ClassBattleCardBase enemyClass,
                BackGroundBase backGround)
            {
                //フェードイン
                Register(InstantVfx.Create(() => { UIManager.GetInstance().CreatFadeOpen(); }));

                // Recovery skips StartFieldOpening and the 3-second wait and only starts the BGM,
                // so the group is held up only by the preloads.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    Register(InstantVfx.Create(() => { backGround.PlayBgm(); }));
                }
                else
                {
                    // StartFieldOpening is passed as a method group and runs only when this step
                    // plays.
                    Register(InstantVfx.Create(backGround.StartFieldOpening));
                    Register(WaitVfx.Create(3.0f));
                }

                // スキンに応じたクラスキャラのテクスチャを先読みしておく
                int playerSkinId = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();
                // Format "00" pads to at least two digits: skin id 7 becomes "07", 12 stays "12"
                // and 123 stays "123"; the asset path is built from that string.
                string playerSkinIdString = playerSkinId.ToString("00");
                int enemySkinId = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
                string enemySkinIdString = enemySkinId.ToString("00");

                // Each WaitLoadResourceVfx waits on the ClassCharaBase path for one side's skin,
                // and both run alongside the field opening.
                Register(new WaitLoadResourceVfx(
                    Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                        playerSkinIdString,
                        Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
                Register(new WaitLoadResourceVfx(
                    Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                        enemySkinIdString,
                        Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            }
        }

        /// <summary>
        ///     レリック取得演出
        /// </summary>
        protected class OpeningVersusVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// A parallel player: the start effect and, when a rank winner reward exists, the
            /// reward sequence play side by side.
            /// </summary>
            public OpeningVersusVfx()
            {
                var battleMgrBase = BattleMgrBase.GetIns();

                // The reward is read at construction; null means only the start effect is
                // registered.
                RankWinnerReward reward = GameMgr.GetIns()._rankWinnerReward;
                // Skip time for CreateStartVfx is 2.0 s normally and 3.2 s when the reward
                // sequence is registered alongside it.
                float skipTime = 2.0f;
                if (reward != null)
                {
                    skipTime = 3.2f;
                }

                //バトル釜口:対戦の相手はXX卿…
                Register(battleMgrBase.m_BattleStartControl.CreateStartVfx(skipTime));

                if (reward != null)
                {
                    var objs = reward.RewardObjs;
                    // Needs at least three sprites and one label. sprites[0] fades to 0.65 as the
                    // backdrop, sprites[1] opens vertically, and sprites[2] is the box that pops
                    // in.
                    UISprite bg = objs.sprites[0],
                             window = objs.sprites[1],
                             box = objs.sprites[2];
                    var label = objs.labels[0];

                    // Set by the WaitLoadEffectVfx callback and read by the PlayEffectVfx factory,
                    // so those two steps must stay in this order.
                    GameObject effectGameObject = null;

                    // Sequential timeline with 3.3 s of explicit waits (1 + 0.3 + 1.8 + 0.2) plus
                    // load time: delay, open, sound and box, effects, hold, close, deactivate.
                    var vfx = Create();
                    vfx.Register(WaitVfx.Create(1f));
                    vfx.Register(InstantVfx.Create(() =>
                    {
                        // Alphas are zeroed before activation so bg, box and label appear
                        // transparent and are then tweened in.
                        bg.alpha = 0f;
                        box.alpha = 0f;
                        label.alpha = 0f;
                        reward.gameObject.SetActive(true);

                        TweenAlpha.Begin(bg.gameObject, 0.30f, 0.65f);
                        TweenAlpha.Begin(label.gameObject, 0.30f, 1f);
                        // The label starts at local x 100 and eases out to x 20 in 0.3 s, while
                        // the window starts at y-scale 0.01 and grows to 1 over the same 0.3 s.
                        label.transform.localPosition = new Vector3(100, 0);
                        window.transform.localScale = new Vector3(1, 0.01f);
                        iTween.MoveTo(label.gameObject, iTween.Hash("x", 20f, "time", 0.30f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
                        iTween.ScaleTo(window.gameObject, iTween.Hash("y", 1f, "time", 0.30f, "easetype", iTween.EaseType.easeInOutExpo));
                    }));
                    vfx.Register(WaitVfx.Create(0.3f));
                    vfx.Register(InstantVfx.Create(() =>
                    {
                        reward.PlayOpeningSE();
                    }));
                    vfx.Register(InstantVfx.Create(() =>
                    {
                        TweenAlpha.Begin(box.gameObject, 0.30f, 1f);
                        // The box starts at double size and shrinks to scale 1 in 0.3 s while
                        // fading to full alpha.
                        box.transform.localScale = Vector3.one * 2;
                        iTween.ScaleTo(box.gameObject, iTween.Hash("scale", (Vector3.one * 1), "time", 0.30f, "easetype", iTween.EaseType.easeOutExpo));
                    }));
                    // The first treasure effect is loaded and played attached to the box
                    // transform.
                    vfx.Register(new LoadAndPlayEffectVfx("cmn_start_treasure_1", string.Empty, box.transform, 0.0f));
                    // Only loads the second effect and hands the instance to the callback; the
                    // next step plays it.
                    vfx.Register(new WaitLoadEffectVfx("cmn_start_treasure_2", (GameObject e) =>
                    {
                        effectGameObject = e;
                    }));
                    // The factory runs at play time, after the load step has set effectGameObject.
                    // The spawn point is the box position shifted down by 5/320 = 0.015625 units.
                    vfx.Register(new PlayEffectVfx(() =>
                    {
                        // Particle color follows the reward grade, and scale grows 5% per grade:
                        // RewardGrade 4 gives 1 + 4 × 0.05 = 1.2.
                        effectGameObject.GetComponent<Effect>().ChangeParticleColor(reward.GetGradeColor());
                        effectGameObject.transform.localScale = Vector3.one * ((float)(1.0f + reward.RewardGrade * 0.05f));
                        return effectGameObject;
                    }, box.transform.position + (Vector3.down * 5f) / 320f, false));
                    // Holds the fully shown reward for 1.8 s before the close animation.
                    vfx.Register(WaitVfx.Create(1.80f));
                    vfx.Register(InstantVfx.Create(() =>
                    {
                        // The close mirrors the open: bg and label fade in 0.2 s and the box in
                        // 0.1 s, the window shrinks to y-scale 0.01 and the label eases to x -100.
                        // The following 0.2 s wait covers these tweens before deactivation.
                        TweenAlpha.Begin(bg.gameObject, 0.20f, 0f);
                        TweenAlpha.Begin(box.gameObject, 0.10f, 0f);
                        TweenAlpha.Begin(label.gameObject, 0.20f, 0f);
                        iTween.ScaleTo(window.gameObject, iTween.Hash("y", 0.01f, "time", 0.20f, "easetype", iTween.EaseType.easeInOutExpo));
                        iTween.MoveTo(label.gameObject, iTween.Hash("x", -100f, "time", 0.20f, "islocal", true, "easetype", iTween.EaseType.easeInExpo));
                    }));
                    vfx.Register(WaitVfx.Create(0.2f));
                    vfx.Register(InstantVfx.Create(() =>
                    {
                        reward.gameObject.SetActive(false);
                    }));

                    // Registered beside the start effect in this parallel player, so the reward
                    // sequence begins together with it.
                    Register(vfx);
                }
            }
        }

        /// <summary>
        ///     シールドキャラ演出
        /// </summary>
        protected class OpeningShowCharacterPanelVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Both leaders' appearances run in parallel, plus the SE and camera shake outside
            /// recovery, and the EP display step runs alongside that whole group.
            /// </summary>
            public OpeningShowCharacterPanelVfx()
            {
                var playerBattle = BattleMgrBase.GetIns().BattlePlayer;
                var createEffectCharacter = ParallelVfxPlayer.Create();
                createEffectCharacter.Register(new OpeningPlayerCharacterAppearanceVfx());
                createEffectCharacter.Register(new OpeningEnemyCharacterAppearanceVfx());

                // In recovery the SE and shake branch is left out. The appearance classes also
                // check IsRecovery themselves and then only show the characters.
                if (!BattleMgrBase.GetIns().IsRecovery)
                {
                    // Plays the SE, waits 0.5 s, shakes the player's battle camera by 0.3 on each
                    // axis for 0.3 s, waits 0.4 s, then calls ShakeComplete. Both shake effects
                    // are created here, at construction.
                    createEffectCharacter.Register(Create(
                        //クラスが出現SE
                        InstantVfx.Create(
                            () => { GameMgr.GetIns().GetSoundMgrIns().PlaySe(Se.TYPE.SYS_APPEAR_LEADER); }),
                        WaitVfx.Create(0.5f),
                        playerBattle.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0.0f),
                        WaitVfx.Create(0.4f),
                        playerBattle.Class.BattleCardView.m_BattleCamera.ShakeComplete()
                        ));
                }

                Register(ParallelVfxPlayer.Create(createEffectCharacter, new OpeningShowBattleUIVfx()));
            }
        }

        /// <summary>
        ///     バトル再開時シールドキャラ演出
        /// </summary>
        protected class RecoveryOpeningShowCharacterPanelVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Same structure as OpeningShowCharacterPanelVfx, but the shake is always added and
            /// there is no appearance SE. The appearance classes take their recovery branch only if
            /// IsRecovery is set when this is built.
            /// </summary>
            public RecoveryOpeningShowCharacterPanelVfx()
            {
                var playerBattle = BattleMgrBase.GetIns().BattlePlayer;
                var createEffectCharacter = ParallelVfxPlayer.Create();
                createEffectCharacter.Register(new OpeningPlayerCharacterAppearanceVfx());
                createEffectCharacter.Register(new OpeningEnemyCharacterAppearanceVfx());

                createEffectCharacter.Register(Create(
                    WaitVfx.Create(0.5f),
                    playerBattle.Class.BattleCardView.m_BattleCamera.ShakeCamera(Vector3.one * 0.3f, 0.3f, 0.0f),
                    WaitVfx.Create(0.4f),
                    playerBattle.Class.BattleCardView.m_BattleCamera.ShakeComplete()
                    ));

                Register(ParallelVfxPlayer.Create(createEffectCharacter, new OpeningShowBattleUIVfx()));
            }
        }

        /// <summary>
        ///     ボイスの再生
        /// </summary>
        protected class OpeningVoiceVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// When IsRecovery is set, the constructor returns before registering anything, so no
            /// voice is queued.
            /// </summary>
            public OpeningVoiceVfx(ClassBattleCardBase player, ClassBattleCardBase enemy)
            {
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    return;
                }

                // The player always uses BATTLESTART_DIFF; the enemy switches to BATTLESTART_SAME
                // when both skin ids match, for example both 3.
                ClassCharaPrm.EmotionType emotionIdPlayer =
                    ClassCharaPrm.EmotionType.BATTLESTART_DIFF;
                ClassCharaPrm.EmotionType emotionIdEnemy =
                    ClassCharaPrm.EmotionType.BATTLESTART_DIFF;
                if (GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId() ==
                    GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId())
                {
                    emotionIdEnemy = ClassCharaPrm.EmotionType.BATTLESTART_SAME;
                }

                // Each side's voice_id is looked up in its own emotion data under the chosen type,
                // at construction time.
                string voiceIdPlayer =
                    GameMgr.GetIns().GetDataMgrIns().GetPlayerEmotionData()[emotionIdPlayer].voice_id;
                string voiceIdEnemy =
                    GameMgr.GetIns().GetDataMgrIns().GetEnemyEmotionData()[emotionIdEnemy].voice_id;

                // The player voice loads and plays, WaitVoiceEndVfx holds until no voice is
                // playing, and only then does the enemy voice load and play.
                this.Register(
                    Create(
                        //ボイスリソース
                        player.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(voiceIdPlayer),
                        //プレイヤー開始ボイス
                        player.ClassBattleCardView.ClassCharacter.PlayVoice(voiceIdPlayer, false),
                        //ボイス終了待ち
                        new WaitVoiceEndVfx(),
                        //敵ボイスリソース
                        enemy.ClassBattleCardView.ClassCharacter.CreateLoadVoiceResource(voiceIdEnemy),
                        //敵スタートボイス
                        enemy.ClassBattleCardView.ClassCharacter.PlayVoice(voiceIdEnemy, false)
                        ));
            }
        }

        /// <summary>
        ///     ボイス終了待ちVFX
        /// </summary>
        protected class WaitVoiceEndVfx : VfxBase
        {
            /// <summary>
            /// Polled, not stored: the effect counts as ended whenever the sound manager reports no
            /// voice playing, and the empty setter discards any attempt to set it.
            /// </summary>
            public override bool IsEnd
            {
                get { return !GameMgr.GetIns().GetSoundMgrIns().IsVoicePlaying(); }
                protected set { }
            }
        }

        /// <summary>
        ///     EP表示VFX
        /// </summary>
        private class OpeningShowBattleUIVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// Both sides are captured now; the EP counters are written from EvolveWaitTurnCount
            /// and EvolCount when the step plays.
            /// </summary>
            public OpeningShowBattleUIVfx()
            {
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;
                BattleEnemy battleEnemy = BattleMgrBase.GetIns().BattleEnemy;
                this.Register(InstantVfx.Create(() =>
                {
                    battlePlayer.StatusPanelControl.SetEp(battlePlayer.EvolveWaitTurnCount, battlePlayer.EvolCount);
                    battleEnemy.StatusPanelControl.SetEp(battleEnemy.EvolveWaitTurnCount, battleEnemy.EvolCount);
                }));
            }
        }

        /// <summary>
        ///     プレイヤーキャラの登場VFX
        /// </summary>
        private class OpeningPlayerCharacterAppearanceVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// Player leader entrance. In recovery, one instant step shows the holder and the
            /// leader. Otherwise an effect flies to the leader, the hand cards fly in, and then the
            /// leader drops in with a random tilt over timed phases.
            /// </summary>
            public OpeningPlayerCharacterAppearanceVfx()
            {
                BattlePlayer battlePlayer = BattleMgrBase.GetIns().BattlePlayer;

                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    //リカバリタイムはシンプルに表示のみ
                    Register(InstantVfx.Create(() =>
                    {
                        GameObject cardHolder = BattleMgrBase.GetIns().m_CardHolder;
                        cardHolder.SetActive(true);

                        battlePlayer.Class.GameObject.SetActive(true);
                        PlayerClassBattleCardView playerClassView =
                            battlePlayer.Class.BattleCardView as PlayerClassBattleCardView;
                        // The view is cast with as and skipped if it is not a
                        // PlayerClassBattleCardView; the animation flag comes from the
                        // SHOW_LEADER_ANIMATION preference.
                        if (playerClassView != null)
                        {
                            playerClassView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
                        }
                    }));
                    return;
                }

                Register(Create(
                    //エフェクト出現
                    InstantVfx.Create(() =>
                    {
                        // The appearance effect starts at world (-1, -0.5, 0); the enemy version
                        // starts at the mirrored point (1, 0.5, 0).
                        GameObject effectClassAppear =
                            GameMgr.GetIns()
                                   .GetEffectMgrIns()
                                   .Start(EffectMgr.EffectType.CMN_CLASS_APPEAR_1, new Vector3(-1.0f, -0.5f, 0.0f))
                                   .GetGameObjIns();

                        // A random angle in degrees, converted to radians, sets a middle point one
                        // unit from the effect's start. For rand 90, cos is 0 and sin is 1, so the
                        // point is one unit straight up, and the GetBezierQuad path bends through
                        // it to the leader within 0.4 s.
                        float rand = UnityEngine.Random.value * 360.0f;
                        var dRotPosition =
                            effectClassAppear.transform.position +
                            new Vector3(Mathf.Cos(rand / 180.0f * Mathf.PI), Mathf.Sin(rand / 180.0f * Mathf.PI), 0);
                        Vector3[] paths =
                            MotionUtils.GetBezierQuad(effectClassAppear.transform.position,
                                                      dRotPosition,
                                                      battlePlayer.Class.transform.position,
                                                      10);

                        iTween.MoveTo(effectClassAppear,
                                      iTween.Hash("path",
                                                  paths,
                                                  "time",
                                                  0.4f,
                                                  "easetype",
                                                  iTween.EaseType.easeInQuad));
                    }),
                    //カード手札を飛ばす
                    InstantVfx.Create(() =>
                    {
                        GameObject cardHolder = BattleMgrBase.GetIns().m_CardHolder;
                        cardHolder.SetActive(true);

                        // Each child card moves from a random local x and y between -50 and 50
                        // with z -200 back to its current position in 0.3 s. Delay is (childCount
                        // - i) × 0.01 s, so with 5 cards child 4 starts at 0.01 s and child 0 at
                        // 0.05 s.
                        for (int i = 0; i < cardHolder.transform.childCount; i++)
                        {
                            Transform transform = cardHolder.transform.GetChild(i);
                            iTween.MoveFrom(transform.gameObject,
                                            iTween.Hash("x",
                                                        UnityEngine.Random.value * 100.0f - 50.0f,
                                                        "y",
                                                        UnityEngine.Random.value * 100.0f - 50.0f,
                                                        "z",
                                                        -200.0f,
                                                        "time",
                                                        0.3f,
                                                        "delay",
                                                        (cardHolder.transform.childCount - i) * 0.01f,
                                                        "islocal",
                                                        true,
                                                        "easetype",
                                                        iTween.EaseType.easeOutExpo));
                        }
                    }),
                    WaitVfx.Create(0.5f),
                    //Phase2続プレイヤキャラ
                    InstantVfx.Create(() =>
                    {
                        // The leader object is activated only now, 0.5 s after the effect and the
                        // hand cards start.
                        battlePlayer.Class.GameObject.SetActive(true);
                        PlayerClassBattleCardView playerClassView =
                            battlePlayer.Class.BattleCardView as PlayerClassBattleCardView;
                        playerClassView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));

                        //プレイヤーキャラを図置き
                        var dRotation = new Vector3(UnityEngine.Random.value * 40.0f - 20.0f,
                                                    UnityEngine.Random.value * 40.0f - 20.0f,
                                                    0);
                        // First tilt: a random rotation of up to ±20 degrees on x and y while
                        // moving to world z -0.2, both over 0.2 s.
                        iTween.MoveTo(battlePlayer.Class.GameObject,
                                      iTween.Hash("z",
                                                  -0.2f,
                                                  "time",
                                                  0.2f,
                                                  "easetype",
                                                  iTween.EaseType.easeOutQuad));
                        iTween.RotateTo(battlePlayer.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    dRotation,
                                                    "time",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeOutQuad));
                    }),
                    WaitVfx.Create(0.2f),
                    //Phase3プレイヤキャラ
                    InstantVfx.Create(() =>
                    {
                        // Second phase: local z 30 with a bounce over 0.5 s and a new random tilt
                        // in 0.2 s, then an elastic settle to zero rotation.
                        var dRotation = new Vector3(UnityEngine.Random.value * 40.0f - 20.0f,
                                                    UnityEngine.Random.value * 40.0f - 20.0f,
                                                    0);
                        iTween.MoveTo(battlePlayer.Class.GameObject,
                                      iTween.Hash("z",
                                                  30,
                                                  "time",
                                                  0.5f,
                                                  "islocal",
                                                  true,
                                                  "easetype",
                                                  iTween.EaseType.easeOutBounce));
                        iTween.RotateTo(battlePlayer.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    dRotation,
                                                    "time",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeInQuad));
                        // The 0.2 s delay equals the preceding RotateTo's time, so the 0.5 s
                        // settle back to Vector3.zero begins as the random tilt ends.
                        iTween.RotateTo(battlePlayer.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    Vector3.zero,
                                                    "time",
                                                    0.5f,
                                                    "delay",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeOutElastic));
                    })
                    ));
            }
        }

        /// <summary>
        ///     敵キャラの登場VFX
        /// </summary>
        private class OpeningEnemyCharacterAppearanceVfx : ParallelVfxPlayer
        {
            /// <summary>
            /// Enemy counterpart of the player entrance, with the same phases and timings but using
            /// m_ECardHolder, the enemy class object and EnemyClassBattleCardView.
            /// </summary>
            public OpeningEnemyCharacterAppearanceVfx()
            {
                BattleEnemy battleEnemy = BattleMgrBase.GetIns().BattleEnemy;

                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    //リカバリタイムはシンプルに表示のみ
                    Register(InstantVfx.Create(() =>
                    {
                        // Recovery shows the enemy holder and leader in one step, with the same
                        // preference-driven animation flag.
                        GameObject cardHolder = BattleMgrBase.GetIns().m_ECardHolder;
                        cardHolder.SetActive(true);

                        battleEnemy.Class.GameObject.SetActive(true);
                        EnemyClassBattleCardView enemyClassView =
                            battleEnemy.Class.BattleCardView as EnemyClassBattleCardView;
                        enemyClassView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));
                    }));
                    return;
                }

                Register(Create(
                    //エフェクト出現
                    InstantVfx.Create(() =>
                    {
                        // Starts at (1, 0.5, 0), opposite the player's (-1, -0.5, 0).
                        GameObject effectClassAppear =
                            GameMgr.GetIns()
                                   .GetEffectMgrIns()
                                   .Start(EffectMgr.EffectType.CMN_CLASS_APPEAR_1, new Vector3(1.0f, 0.5f, 0.0f))
                                   .GetGameObjIns();

                        // Uses the same random middle point as the player side: one unit from the
                        // effect's start in a random direction.
                        float rand = UnityEngine.Random.value * 360.0f;
                        var dRotPosition =
                            effectClassAppear.transform.position +
                            new Vector3(Mathf.Cos(rand / 180.0f * Mathf.PI), Mathf.Sin(rand / 180.0f * Mathf.PI), 0);
                        Vector3[] paths =
                            MotionUtils.GetBezierQuad(effectClassAppear.transform.position,
                                                      dRotPosition,
                                                      battleEnemy.Class.transform.position,
                                                      10);

                        iTween.MoveTo(effectClassAppear,
                                      iTween.Hash("path",
                                                  paths,
                                                  "time",
                                                  0.4f,
                                                  "easetype",
                                                  iTween.EaseType.easeInQuad));
                    }),
                    //カード手札を飛ばす
                    InstantVfx.Create(() =>
                    {
                        GameObject cardHolder = BattleMgrBase.GetIns().m_ECardHolder;
                        cardHolder.SetActive(true);

                        // Same staggered fly-in as the player's hand; the last child gets the
                        // shortest delay.
                        for (int i = 0; i < cardHolder.transform.childCount; i++)
                        {
                            Transform transform = cardHolder.transform.GetChild(i);
                            iTween.MoveFrom(transform.gameObject,
                                            iTween.Hash("x",
                                                        UnityEngine.Random.value * 100.0f - 50.0f,
                                                        "y",
                                                        UnityEngine.Random.value * 100.0f - 50.0f,
                                                        "z",
                                                        -200.0f,
                                                        "time",
                                                        0.3f,
                                                        "delay",
                                                        (cardHolder.transform.childCount - i) * 0.01f,
                                                        "islocal",
                                                        true,
                                                        "easetype",
                                                        iTween.EaseType.easeOutExpo));
                        }
                    }),
                    WaitVfx.Create(0.5f),
                    //Phase2続敵キャラ
                    InstantVfx.Create(() =>
                    {
                        // The enemy leader becomes visible only here, 0.5 s into the sequence.
                        battleEnemy.Class.GameObject.SetActive(true);
                        EnemyClassBattleCardView enemyClassView =
                            battleEnemy.Class.BattleCardView as EnemyClassBattleCardView;
                        enemyClassView.ClassCharacter.SetAnimationEnable(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION));

                        //敵キャラを図置き
                        var dRotation = new Vector3(UnityEngine.Random.value * 40.0f - 20.0f,
                                                    UnityEngine.Random.value * 40.0f - 20.0f,
                                                    0);
                        iTween.MoveTo(battleEnemy.Class.GameObject,
                                      iTween.Hash("z",
                                                  -0.2f,
                                                  "time",
                                                  0.2f,
                                                  "easetype",
                                                  iTween.EaseType.easeOutQuad));
                        iTween.RotateTo(battleEnemy.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    dRotation,
                                                    "time",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeOutQuad));
                    }),
                    WaitVfx.Create(0.2f),
                    //Phase3敵キャラ
                    InstantVfx.Create(() =>
                    {
                        // Same bounce, random tilt and elastic settle as the player's third phase.
                        var dRotation = new Vector3(UnityEngine.Random.value * 40.0f - 20.0f,
                                                    UnityEngine.Random.value * 40.0f - 20.0f,
                                                    0);
                        iTween.MoveTo(battleEnemy.Class.GameObject,
                                      iTween.Hash("z",
                                                  30,
                                                  "time",
                                                  0.5f,
                                                  "islocal",
                                                  true,
                                                  "easetype",
                                                  iTween.EaseType.easeOutBounce));
                        iTween.RotateTo(battleEnemy.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    dRotation,
                                                    "time",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeInQuad));
                        iTween.RotateTo(battleEnemy.Class.GameObject,
                                        iTween.Hash("rotation",
                                                    Vector3.zero,
                                                    "time",
                                                    0.5f,
                                                    "delay",
                                                    0.2f,
                                                    "easetype",
                                                    iTween.EaseType.easeOutElastic));
                    })
                    ));
            }
        }

        /// <summary>
        ///     マリガン
        /// </summary>
        protected class OpeningMulliganVfx : SequentialVfxPlayer
        {
            /// <summary>
            ///     マリガンフェイズ（マリガン開始時）
            /// </summary>
            public OpeningMulliganVfx()
            {
                // ChangePhase is called when this object is constructed, with a new mulligan phase
                // from PhaseCreator; the VfxBase it returns is the only step this player holds.
                var battleMgr = BattleMgrBase.GetIns();
                VfxBase vfx = battleMgr.ChangePhase(battleMgr.PhaseCreator.CreateMulliganPhase());
                this.Register(vfx);
            }
        }

        /// <summary>
        ///     マリガン戻りバトル用すぐバトル開始
        /// </summary>
        protected class OpeningStartBattleImmediatelyVfx : SequentialVfxPlayer
        {
            /// <summary>
            /// StartBattle is deferred to play time, and its effect is registered on the manager's
            /// VfxMgr sequential queue instead of in this player, so this player finishes after its
            /// single instant step.
            /// </summary>
            public OpeningStartBattleImmediatelyVfx()
            {
                this.Register(
                    InstantVfx.Create(() =>
                    {
                        var battleMgr = BattleMgrBase.GetIns();
                        var vfx = battleMgr.StartBattle();
                        battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
                    }));
            }
        }

        /// <summary>
        ///     PP/EPパネルを表示
        /// </summary>
        protected class OpeningShowEPPanels : SequentialVfxPlayer
        {
            /// <summary>
            /// At play time each side's PP/EP panel is shown, with the flag true while that side's
            /// EpTotal is 2 or less.
            /// </summary>
            public OpeningShowEPPanels()
            {
                this.Register(
                    InstantVfx.Create(
                        () =>
                        {
                            var battleMgr = BattleMgrBase.GetIns();
                            BattlePlayer playerBattle = battleMgr.BattlePlayer;
                            BattleEnemy enemyBattle = battleMgr.BattleEnemy;
                            playerBattle.StatusPanelControl.ShowPpEp(playerBattle.EpTotal <= 2);
                            enemyBattle.StatusPanelControl.ShowPpEp(enemyBattle.EpTotal <= 2);
                        }));
            }
        }

        /// <summary>
        ///     クラスパネルをすぐ表示
        /// </summary>
        protected class OpeningShowClassPanelsImmediately : SequentialVfxPlayer
        {
            /// <summary>
            /// At play time both leaders' BattleCardView objects are activated directly, with no
            /// entrance animation.
            /// </summary>
            public OpeningShowClassPanelsImmediately()
            {
                this.Register(
                    InstantVfx.Create(
                        () =>
                        {
                            var battleMgr = BattleMgrBase.GetIns();
                            BattlePlayer playerBattle = battleMgr.BattlePlayer;
                            BattleEnemy enemyBattle = battleMgr.BattleEnemy;
                            //バトル盤面;
                            playerBattle.Class.BattleCardView.GameObject.SetActive(true);
                            enemyBattle.Class.BattleCardView.GameObject.SetActive(true);
                        }));
            }
        }
    }

    /// <summary>
    ///     通常バトル
    /// </summary>
    public class DefaultOpeningVfx : OpeningVfx
    {
        /// <summary>
        /// The body is empty because the base constructor already registered the load group and
        /// called RegisterOpeningVfx.
        /// </summary>
        public DefaultOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        ///     演出毎の処理を登録
        /// </summary>
        /// <param name="playerClass">プレイヤー側のクラスカード</param>
        /// <param name="enemyClass">相手側のクラスカード</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {

            // First comes the field pan group, whose fade, field opening, 3-second wait and skin
            // preloads run together.
            this.Register(
                //バトルフィールド演出:リソースは読み込む．
                //バトル釜口:対戦の相手はXX卿…
                new OpeningFieldPanVfx(playerClass, enemyClass, _backGround));

            // Two branches run in parallel: versus and then character panels on one, a 4.7 s wait
            // and then the start voices on the other.
            this.Register(
                ParallelVfxPlayer.Create(
                    SequentialVfxPlayer.Create(
                        //プレイヤー・敵の情報表示
                        new OpeningVersusVfx(),
                        //プレイヤー・敵のキャラクター表示
                        new OpeningShowCharacterPanelVfx()
                        ),
                    SequentialVfxPlayer.Create(
                        //登場から４秒呆然
                        WaitVfx.Create(VOICE_WAIT_TIME),
                        //開始ボイス開始
                        new OpeningVoiceVfx(playerClass, enemyClass)
                        )
                    )
                );
            // Hand positions for both sides are set last, after the parallel group.
            this.Register(
                //手札配置
                InstantVfx.Create(
                    () =>
                    {
                        playerClass.SelfBattlePlayer.HandControl.SetHandPosition();
                        enemyClass.SelfBattlePlayer.HandControl.SetHandPosition();
                    })
                );
        }
    }

    /// <summary>
    ///     途中バトル
    /// </summary>
    public class MidBattleOpeningVfx : OpeningVfx
    {
        /// <summary>
        /// The body is empty; the base constructor registers the load group and then calls
        /// RegisterOpeningVfx.
        /// </summary>
        public MidBattleOpeningVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        ///     演出毎の処理を登録
        /// </summary>
        /// <param name="playerClass">プレイヤー側のクラスカード</param>
        /// <param name="enemyClass">相手側のクラスカード</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // スキンに応じたクラスキャラのテクスチャを先読みしておく
            int playerSkinId = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();
            // Uses the same two-digit skin id padding and preloads as OpeningFieldPanVfx, but
            // registered on this sequential player, so the fade-in follows both loads.
            string playerSkinIdString = playerSkinId.ToString("00");
            int enemySkinId = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
            string enemySkinIdString = enemySkinId.ToString("00");

            Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinIdString, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinIdString, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            //フェードイン
            this.Register(InstantVfx.Create(() => { UIManager.GetInstance().CreatFadeOpen(); }));
            // The BGM is started directly; this mode uses neither StartFieldOpening nor the
            // 3-second wait.
            this.Register(InstantVfx.Create(() =>
            {
                _backGround.PlayBgm(); }));
            // From here on the steps match DefaultOpeningVfx: versus, characters and voices in
            // parallel, then hand placement.
            this.Register(
                ParallelVfxPlayer.Create(
                    SequentialVfxPlayer.Create(
                        //プレイヤー・敵の情報表示
                        new OpeningVersusVfx(),
                        //プレイヤー・敵のキャラクター表示
                        new OpeningShowCharacterPanelVfx()
                        ),
                    SequentialVfxPlayer.Create(
                        //登場から４秒呆然
                        WaitVfx.Create(VOICE_WAIT_TIME),
                        //開始ボイス開始
                        new OpeningVoiceVfx(playerClass, enemyClass)
                        )
                    )
                );
            this.Register(
                //手札配置
                InstantVfx.Create(
                    () =>
                    {
                        playerClass.SelfBattlePlayer.HandControl.SetHandPosition();
                        enemyClass.SelfBattlePlayer.HandControl.SetHandPosition();
                    })
                );
        }
    }

    /// <summary>
    ///     リカバリ
    /// </summary>
    public class RecoveryOpeningBeforeMulliganVfx : OpeningVfx
    {
        /// <summary>
        /// The body is empty; registration happens in RegisterOpeningVfx, which the base
        /// constructor calls.
        /// </summary>
        public RecoveryOpeningBeforeMulliganVfx(BackGroundBase backGround) : base(backGround)
        {
        }

        /// <summary>
        ///     演出毎の処理を登録
        /// </summary>
        /// <param name="playerClass">プレイヤー側のクラスカード</param>
        /// <param name="enemyClass">相手側のクラスカード</param>
        public override void RegisterOpeningVfx(ClassBattleCardBase playerClass, ClassBattleCardBase enemyClass)
        {
            // スキンに応じたクラスキャラのテクスチャを先読みしておく
            int playerSkinId = GameMgr.GetIns().GetDataMgrIns().GetPlayerSkinId();
            // Pads to two digits as in the other modes: skin id 5 gives "05".
            string playerSkinIdString = playerSkinId.ToString("00");
            int enemySkinId = GameMgr.GetIns().GetDataMgrIns().GetEnemySkinId();
            string enemySkinIdString = enemySkinId.ToString("00");

            // Only the two preloads and the recovery character panel are registered here; this
            // mode queues no fade-in, versus, voice or hand-placement step.
            Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinIdString, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinIdString, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase)));
            //再開時の登場構図
            this.Register(new RecoveryOpeningShowCharacterPanelVfx());
        }

    }
}
