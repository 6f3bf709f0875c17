/*
 * Default factory that turns card battle events into effect objects. Each effect is bound to the
 * card view, player flag and resource manager given at construction. Most methods wrap a single
 * effect class. Buff and debuff changes go through CreateChangeBuffStatusVfx, which adds an
 * optional short wait. Damage and healing run a popup and a health refresh in parallel. Several
 * events return the shared NullVfx instance so that nothing is shown. Every creator is virtual so
 * a subclass can replace any event's presentation.
 */
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class CardVfxCreatorBase : ICardVfxCreator
    {
        /** 値変動待ち時間 */
        private const float REFRESH_CARD_PARAMETER_WAIT_TIME = 0.2f;

        /// <summary>
        /// Decides which draw effect is used and is passed to AttackVfx.
        /// </summary>
        protected readonly bool m_isPlayer;
        protected readonly BattleCardView _battleCardView;
        protected readonly IBattleResourceMgr m_resourceMgr;

        public CardVfxCreatorBase(bool isPlayer, BattleCardView battleCardView, IBattleResourceMgr resourceMgr)
        {
            m_isPlayer = isPlayer;
            _battleCardView = battleCardView;
            m_resourceMgr = resourceMgr;
        }

        //--------------------------------------
        // カード演出の生成
        //--------------------------------------

        /** 引く演出生成 */
        public virtual VfxBase CreateDraw(Vector3 pos, bool isCardRare)
        {
            // The player's own draw uses PlayerOpenCardVfx and the opponent's uses
            // OpponentOpenCardVfx, both given the same position and rarity flag.
            if (m_isPlayer)
            {
                return new PlayerOpenCardVfx(_battleCardView, pos, isCardRare);
            }
            return new OpponentOpenCardVfx(_battleCardView, pos, isCardRare);
        }

        /** プレイヤー置く演出生成 */
        public virtual VfxBase CreatePick()
        {
            // The summon-start effect also receives the resource manager.
            return new StartSummonCardVfx(_battleCardView, m_resourceMgr);
        }

        /** 死亡演出生成 */
        public virtual VfxBase CreateDestroy(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            //不要な演出なので無効化
            return NullVfx.GetInstance();
        }

        /** 死亡演出生成 */
        public virtual VfxBase CreateDestroyHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            // Destruction in hand has a real effect, while field destruction returns NullVfx.
            return new DestroyHandCardVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        /** 消滅演出生成 */
        public virtual VfxBase CreateBanish(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new BanishVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        /** 消滅演出生成 */
        public virtual VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypes deathTypes, BattlePlayerBase battlePlayerBase)
        {
            // Unlike the other creators, this one returns VfxWithLoading, so callers can treat the
            // hand banish as an effect that loads first.
            return new BanishHandVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        public virtual VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInfo parameterChangeInfo)
        {
            // Refreshes health and attack together, then waits.
            return new ParameterChangeVfx(_battleCardView, parameterChangeInfo);
        }

        public virtual VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
        {
            // The buff and debuff creators differ only in the inner effect class; all of them
            // share the wrapping and the useWait rule.
            return CreateChangeBuffStatusVfx(new StartBuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true)
        {
            // isDead is forwarded to the stop effect unchanged.
            return CreateChangeBuffStatusVfx(new StopBuffVfx(_battleCardView, parameterChangeInfo, isDead), useWait);
        }

        public virtual VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartDebuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool isDead = false, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StopDebuffVfx(_battleCardView, parameterChangeInfo, isDead), useWait);
        }

        public virtual VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInfo parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartBuffInHandVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        /// <summary>
        /// The given effect becomes the first step of a new sequence. With useWait, a 0.2 second
        /// wait follows it; with false, the sequence holds only that effect.
        /// </summary>
        private VfxBase CreateChangeBuffStatusVfx(VfxBase originalVfx, bool useWait)
        {
            SequentialVfxPlayer vfxPlayer = SequentialVfxPlayer.Create(originalVfx);
            if (useWait == true)
            {
                vfxPlayer.Register(WaitVfx.Create(REFRESH_CARD_PARAMETER_WAIT_TIME));
            }
            return vfxPlayer;
        }

        /** 守護発動演出生成 */
        public virtual VfxBase CreateGuardStart()
        {
            return new GuardStartVfx(_battleCardView);
        }

        /** 守護解除演出生成 */
        public virtual VfxBase CreateGuardStop()
        {
            return new GuardStopVfx(_battleCardView);
        }

        /** キラー発動演出生成 */
        public virtual VfxBase CreateKillerStart()
        {
            // The icon is registered under the key "killer", and CreateKillerStop removes it by
            // the same key, so the two keys must match.
            return _battleCardView.AddBattleCardIcon("killer", "battle_notice_status_01");
        }

        /** キラー解除演出生成 */
        public virtual VfxBase CreateKillerStop()
        {
            // Removes the icon added under "killer".
            return _battleCardView.DeleteBattleCardIcon("killer");
        }

        /** プロテクション発動演出生成 */
        public virtual VfxBase CreateProtectionStart(ProtectionColorType type)
        {
            return new ProtectionStartVfx(_battleCardView, type);
        }

        /** プロテクション解除演出生成 */
        public virtual VfxBase CreateProtectionStop()
        {
            return new ProtectionStopVfx(_battleCardView);
        }

        /** 被攻撃回避発動演出生成 */
        public virtual VfxBase CreateNotBeAttackedStart()
        {
            return new NotBeAttackedStartVfx(_battleCardView);
        }

        /** 被攻撃回避解除演出生成 */
        public virtual VfxBase CreateNotBeAttackedStop()
        {
            return new NotBeAttackedStopVfx(_battleCardView);
        }

        /** 不可触発動演出生成 */
        public virtual VfxBase CreateUntouchableStart()
        {
            return new UntouchableStartVfx(_battleCardView);
        }

        /** 不可触解除演出生成 */
        public virtual VfxBase CreateUntouchableStop()
        {
            return new UntouchableStopVfx(_battleCardView);
        }

        /** クイック演出生成 */
        public virtual VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
        {
            // Both attack-state flags are passed straight to QuickVfx, which decides what to show.
            return new QuickVfx(_battleCardView, hasAttacksRemaining, isCardUnableToAttackClass);
        }

        /** 隠密発動演出生成 */
        public virtual VfxBase CreateSneakStart()
        {
            return new SneakStartVfx(_battleCardView);
        }

        /** 隠密解除演出生成 */
        public virtual VfxBase CreateSneakStop()
        {
            return new SneakStopVfx(_battleCardView);
        }

        /// <summary>
        /// Starts the looping hold effect; ForceCantAttackStop stops the same effect type on the
        /// same object.
        /// </summary>
        public virtual VfxBase CreateForceCantAttackStart()
        {
            return new ForceCantAttackPlay(_battleCardView);
        }

        /** 攻撃不可解除演出生成 */
        public virtual VfxBase CreateForceCantAttackStop()
        {
            return new ForceCantAttackStop(_battleCardView);
        }

        /** ドレイン発動演出生成 */
        public virtual VfxBase CreateDrainStart()
        {
            // Uses the key "drain", which must match the key in CreateDrainStop.
            return _battleCardView.AddBattleCardIcon("drain", "battle_notice_status_07");
        }

        /** ドレイン解除演出生成 */
        public virtual VfxBase CreateDrainStop()
        {
            return _battleCardView.DeleteBattleCardIcon("drain");
        }

        /** 攻撃演出生成 */
        public virtual VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView)
        {
            // Uses the two views passed in rather than this creator's own view; only the player
            // flag and resource manager come from this instance.
            return new AttackVfx(attackCardView, attackTargetCardView, m_isPlayer, m_resourceMgr);
        }

        /** 攻撃演出フロートアップ生成 */
        public virtual VfxBase CreateAttackFloatUp()
        {
            return new AttackFloatUpVfx(_battleCardView);
        }

        /** 攻撃演出フロートダウン生成 */
        public virtual VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
        {
            // Only the attacker passes its remaining attack count; a defender always passes 0. For
            // example, isAttacker true with 2 gives 2, and false gives 0.
            int arg = isAttacker ? attackableCount : 0;
            return new AttackFloatDownVfx(_battleCardView, arg, isDead);
        }

        /** カード移動演出生成 */
        public virtual VfxBase CreateMoving(Vector3 pos)
        {
            // Each drag update produces a fresh CardMoveVfx that moves the card halfway toward
            // pos.
            return new CardMoveVfx(_battleCardView, pos);
        }

        /** ダメージ演出生成 */
        public virtual VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage)
        {
            // The damage popup and the health bar refresh run at the same time.
            return ParallelVfxPlayer.Create(
                CreateDamageVfx(damage, isReflectedDamage),
                new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth)
            );
        }

        /// <summary>
        /// ダメージ演出を作成して返します。
        /// （デフォルトの実装では、ダメージ演出を返します。）
        /// </summary>
        /// <param name="damage">ダメージ量です。</param>
        /// <param name="isReflectedDamage">攻撃の反射によるダメージならば、<c>true</c>が入ります。</param>
        protected DamageVfx CreateDamageVfx(int damage, bool isReflectedDamage)
        {
            // ReflectedDamageVfx is returned as a DamageVfx, so callers handle both kinds of
            // damage the same way.
            DamageVfx damageVfx = isReflectedDamage ? new ReflectedDamageVfx(_battleCardView, damage) : new DamageVfx(_battleCardView, damage);
            return damageVfx;
        }

        /** 回復演出生成 */
        public virtual VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
        {
            // The health refresh and the heal popup run in parallel.
            return ParallelVfxPlayer.Create(
                new RefreshHealthVfx(_battleCardView, currentHealth, maxHealth, baseHealth),
                new HealingVfx(_battleCardView, healAmount)
            );
        }

        /// <summary>
        /// フィールドにいるカードのマスク演出を返します。
        /// （デフォルトでは、作成せずに無効化される、と言う動作）
        /// </summary>
        /// <returns>マスク演出。</returns>
        public virtual VfxBase CreateMaskCardInPlay()
        {
            // 表示しないので無効化
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 対象のカードにリフレクション使用中アイコンを付けるための演出を作成します。
        /// （デフォルトでは、作成せずに無効化される、と言う動作）
        /// </summary>
        /// <returns>アイコン表示のための演出。</returns>
        public virtual VfxBase CreateReflectionStart()
        {
            // 表示しないので無効化
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 対象のカードからリフレクション使用中アイコンを外すための演出を作成します。
        /// （デフォルトでは、作成せずに無効化される、と言う動作）
        /// </summary>
        /// <returns>アイコン非表示のための演出。</returns>
        public virtual VfxBase CreateReflectionStop()
        {
            // 表示しないので無効化
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 対象のカードに天恵の聖盾の演出を作成します。
        /// （デフォルトでは、作成せずに無効化される、と言う動作）
        /// </summary>
        /// <returns>対象のカードに天恵の聖盾を付けるための演出。</returns>
        public virtual VfxBase CreateHeavenlyAegisStart()
        {
            // 表示しないので無効化
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 対象のカードから天恵の聖盾を外すための演出を作成します。
        /// （デフォルトでは、作成せずに無効化される、と言う動作）
        /// </summary>
        /// <returns>アイコン非表示のための演出。</returns>
        public virtual VfxBase CreateHeavenlyAegisStop()
        {
            // 表示しないので無効化
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Built from the card passed in, not from this creator's view. The result may be an empty
        /// sequence for opponent hand cards or a clan of NONE.
        /// </summary>
        public virtual VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
        {
            return new ChangeAffiliationVfx(card, clan, tribe);
        }
    }
}
