/*
 * Builds effect sequences for a class (leader) card: damage, healing, destroy, retire, and the
 * start and stop of the reflection and protection effects on the leader frame. It keeps both the
 * leader card view and the player's battle view. It finds the frame mesh under the card wrap on
 * first use and caches it. For damage it hooks a callback onto the damage effect that picks a
 * random hurt voice and queues the voice load, the damage motion, the face change and voice
 * playback on the immediate effect manager. Subclasses add a DestroyClassVfx after the base
 * removal.
 */
namespace Wizard.Battle.View.Vfx {
    using System;
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.Resource;

    /// <summary>
    /// Class card vfx creator base.
    /// </summary>
    public abstract class ClassCardVfxCreatorBase : CardVfxCreatorBase {
        /// <summary>
        /// Gets the party panel mgr.
        /// </summary>
        private IStatusPanelControl StatusPanelControl {
            // Runs GetComponent again on every access, so it depends on the battle view's Setup
            // having already assigned StatusParentPanel.
            get {
                return this._battleView.StatusParentPanel.GetComponent<IStatusPanelControl>();
            }
        }

        /// <summary>
        /// The max rand value s.
        /// </summary>
        private const int _maxRandValueS = 3;

        /// <summary>
        /// The max rand value l.
        /// </summary>
        private const int _maxRandValueL = 2;

        /// <summary>
        /// Clase Frameのmeshの名前
        /// </summary>
        private const string _leaderFrameMeshName = "Class";

        /// <summary>
        /// The leader frame mesh.
        /// </summary>
        private GameObject _leaderFrameMesh = null;

        /// <summary>
        /// The leader frame mesh.
        /// </summary>
        /// <value>The leader frame mesh.</value>
        private GameObject LeaderFrameMesh {
            // The lookup is cached once it succeeds. While CardWrapObject is still null this
            // returns null and tries again on the next access.
            get {
                if (_leaderFrameMesh == null && _classBattleCardView.CardWrapObject != null) {
                    _leaderFrameMesh = _classBattleCardView.CardWrapObject.transform.FindChild(_leaderFrameMeshName).gameObject;
                }
                return this._leaderFrameMesh;
            }
        }

        /// <summary>
        /// The class battle card view.
        /// </summary>
        protected readonly ClassBattleCardViewBase _classBattleCardView;

        /// <summary>
        /// The battle view.
        /// </summary>
        protected readonly BattlePlayerViewBase _battleView;

        /// <summary>
        /// The m_random.
        /// </summary>
        private readonly System.Random _random = new System.Random();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassCardVfxCreatorBase"/> class.
        /// </summary>
        /// <param name="isPlayer">If set to <c>true</c> is player.</param>
        /// <param name="battleCardView">Battle card view.</param>
        /// <param name="battleView">Battle view.</param>
        protected ClassCardVfxCreatorBase(bool isPlayer, ClassBattleCardViewBase battleCardView, BattlePlayerViewBase battleView, IBattleResourceMgr resourceMgr) : base(isPlayer, battleCardView, resourceMgr) {
            // Stored as the derived class type, alongside the base field, so ClassCharacter and
            // CardInfo can be reached without a cast.
            this._classBattleCardView = battleCardView;
            this._battleView = battleView;
        }

        /// <summary>
        /// キャラクタが攻撃された時の演出.
        /// </summary>
        /// <returns>演出.</returns>
        /// <param name="damage">ダメージ.</param>
        /// <param name="currentHealth">現在のHP.</param>
        /// <param name="maxHealth">最大HP.</param>
        /// <param name="baseHealth">基本HP</param>
        /// <param name="isReflectedDamage">反射ダメージならtrue、攻撃ダメージならfalse</param>
        public override VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage) {
            // The event is attached before the sequence is built, so the voice and motion callback
            // is in place when the damage effect starts. The order then is damage number, health
            // refresh, panel shake.
            var damageVfx = CreateDamageVfx(damage, isReflectedDamage);
            SetupDamageVfxEvent(damageVfx);
            return SequentialVfxPlayer.Create(
                damageVfx,
                new RefreshHealthVfx(this._battleCardView, currentHealth, maxHealth, baseHealth),
                this.CreateCharacterPanelShake()
            );
        }

        /// <summary>
        /// キャラクタが回復した時の演出. UIのライフポイント部だけにしか影響しない.
        /// </summary>
        /// <returns>演出.</returns>
        /// <param name="healAmount">回復量</param>
        /// <param name="currentHealth">現在のHP.</param>
        /// <param name="maxHealth">最大HP.</param>
        /// <param name="baseHealth">基本HP</param>
        public override VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth) {
            // The health refresh and the heal number run together rather than one after the other.
            return ParallelVfxPlayer.Create(
                new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth),
                new HealingVfx(this._battleCardView, healAmount)
            );
        }

        /// <summary>
        /// Creates the panel shake.
        /// </summary>
        /// <returns>VFX.</returns>
        public virtual VfxBase CreateCharacterPanelShake() {
            // No shake by default; subclasses may override this to supply one.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Creates the in play.
        /// </summary>
        /// <returns>The in play.</returns>
        public virtual VfxBase CreateRetire(BattlePlayerBase battlePlayerBase) {
            // Reflection is stopped on the frame before the class is removed from play, so the
            // frame effect is cleared first.
            return SequentialVfxPlayer.Create(
                this.CreateReflectionStop(),
                battlePlayerBase.Class.RemoveFromInPlay()
            );
        }

        /// <summary>
        /// 破壊演出を作成する
        /// </summary>
        /// <returns>演出</returns>
        /// <param name="deathTypes">デスタイプス.</param>
        /// <param name="battlePlayerBase">バトルプレイヤー基底.</param>
        public override VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase) {
            // Only removes the class from play; the player and enemy subclasses add the destroy
            // effect after this.
            return battlePlayerBase.Class.RemoveFromInPlay();
        }

        /// <summary>
        /// 反射バフの開始演出を作成する
        /// </summary>
        /// <returns>演出</returns>
        public override VfxBase CreateReflectionStart() {
            // Uses the cached frame mesh, which is null while the card wrap does not exist yet.
            return new StartReflectionVfx(this.LeaderFrameMesh);
        }

        /// <summary>
        /// 反射バフの終了演出を作成する
        /// </summary>
        /// <returns>演出</returns>
        public override VfxBase CreateReflectionStop() {
            return new StopReflectionVfx(this.LeaderFrameMesh);
        }

        /// <summary>
        /// プロテクト開始演出を作成する.
        /// </summary>
        /// <returns>演出</returns>
        public override VfxBase CreateProtectionStart(ProtectionColorType type) {
            return new ProtectionClassStartVfx(this.LeaderFrameMesh, type);
        }

        /// <summary>
        /// プロテクト終了演出を作成する.
        /// </summary>
        /// <returns>演出</returns>
        public override VfxBase CreateProtectionStop() {
            return new ProtectionClassStopVfx(this.LeaderFrameMesh);
        }

        /// <summary>
        /// ダメージの演出にイベントを設定する.
        /// </summary>
        /// <param name="vfx">Vfx.</param>
        protected virtual void SetupDamageVfxEvent(DamageVfx vfx) {
            // The callback gets the damage amount; the card's IsPlayer flag chooses whether the
            // player or enemy emotion table is read.
            vfx.OnStartAnimation += (damage) => {
                IClassCharacter classCharacter = this._classBattleCardView.ClassCharacter;

                DataMgr dataMgrIns = GameMgr.GetIns().GetDataMgrIns();
                string cueName = string.Empty;
                var getEmotionDataFunc = this._classBattleCardView.CardInfo.IsPlayer
                    ? (Func<System.Collections.Generic.Dictionary<ClassCharaPrm.EmotionType, Emotion>>)dataMgrIns.GetPlayerEmotionData
                    : dataMgrIns.GetEnemyEmotionData;

                // ダメージを受けた場合の音声を選択する。
                // ダメージが7以上なら特殊なものに替える。
                if (damage >= 7) {

                    // Next(2) yields 0 or 1, so for example 8 damage picks DAMAGE_L_1 or
                    // DAMAGE_L_2 with equal chance.
                    var value = this._random.Next(_maxRandValueL);
                    switch (value) {
                        case 0:
                            cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_L_1].voice_id;
                            break;
                        case 1:
                            cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_L_2].voice_id;
                            break;
                    }

                    // If the chosen entry has no voice_id, the code falls back to DAMAGE_L_1.
                    if (string.IsNullOrEmpty(cueName)) {
                        cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_L_1].voice_id;
                    }
                } else {
                    // Next(3) yields 0 to 2, so for example 6 damage picks one of DAMAGE_S_1 to
                    // DAMAGE_S_3; an empty pick falls back to DAMAGE_S_1.
                    var value = _random.Next(_maxRandValueS);
                    switch (value) {
                        case 0:
                            cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_S_1].voice_id;
                            break;
                        case 1:
                            cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_S_2].voice_id;
                            break;
                        case 2:
                            cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_S_3].voice_id;
                            break;
                    }

                    if (string.IsNullOrEmpty(cueName)) {
                        cueName = getEmotionDataFunc()[ClassCharaPrm.EmotionType.DAMAGE_S_1].voice_id;
                    }
                }
                // ダメージ演出を書くときは、この作成順番に気をつけてください。
                // フラグの問題。
                ImmediateVfxMgr.GetInstance().Register(
                    SequentialVfxPlayer.Create(
                    classCharacter.CreateLoadVoiceResource(cueName),
                    InstantVfx.Create(
                        () => {
                            // This runs after the voice resource has loaded and before PlayVoice
                            // in the same sequence, so the damage motion and the skin_02 face
                            // start just before the voice.
                            classCharacter.PlayMotion(ClassCharaPrm.MotionType.damage);
                            classCharacter.ChangeFace(ClassCharaPrm.FaceType.skin_02);
                        }),
                    classCharacter.PlayVoice(cueName, false)
                ));
            };
        }
    }
}
