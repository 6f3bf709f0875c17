/*
 * Shows floating damage and heal numbers over a card, along with the debuff loop effect and the
 * deck-count refresh. DamageVfxBase's constructor first queues a resource wait and then an instant
 * step that loads the number prefab and prepares its particle shader. The subclass constructors
 * then queue a step that starts the StartShowValue coroutine on BattleCoroutine. That coroutine
 * instantiates the prefab, uses SetupNumberAnimation to point one child particle system at each
 * decimal digit, holds the number for 2.5 seconds, then destroys it and raises OnEndAnimation.
 * DamageVfx adds a red flash, a knockback, and a light or heavy hit effect, and ReflectedDamageVfx
 * shifts where the number appears.
 */
using Cute;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>数字関係のVFX</summary>
    public abstract class DamageVfxBase : SequentialVfxPlayer, IEffectVfx
    {
        /// <summary>ダメージ表示アニメーションの長さ</summary>
        private const float DAMAGE_ANIMATION_LENGTH = 2.5f;
        /// <summary>ダメージの表示アニメーションの数字間マージン</summary>
        private const float DAMAGE_TEXT_MARGIN = 0.26f;
        /// <summary>表示できる最大値</summary>
        private const int DAMAGE_MAX_VALUE = 9999;
        /// <summary>
        /// Divisor that turns a digit into a fractional texture-sheet start frame: digit 7 becomes
        /// 7 / 16 = 0.4375.
        /// </summary>
        private const int TEXTURE_SHEET_MAX = 16;

        /// <summary>
        /// Fetched once in the constructor; DamageVfx reads IsRecovery from it, and
        /// SetupNumberAnimation uses DamageCount from it for draw order.
        /// </summary>
        protected BattleMgrBase _battleMgr;
        /// <summary>ダメージ・回復を受けるカード</summary>
        protected readonly IBattleCardView _targetCardView;

        /// <summary>数字のゲームオブジェクト</summary>
        private GameObject _numberObject;
        /// <summary>エフェクトのゲームオブジェクト</summary>
        private GameObject _damageEffect;
        /// <summary>
        /// Becomes true only in the SetParticleShader callback; StartShowValue checks it before
        /// instantiating the prefab.
        /// </summary>
        private bool IsLoadEnd;

        /// <summary>エフェクト名</summary>
        protected abstract string _effectName { get; }

        protected DamageVfxBase(IBattleCardView targetCardView)
        {
            _battleMgr = BattleMgrBase.GetIns();
            _targetCardView = targetCardView;

            // _effectName is an abstract property read inside the base constructor, so each
            // override runs before its own class's constructor body and must not depend on fields
            // that body sets.
            string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(_effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D);

            // Queued before the loading step so LoadObject below runs only after
            // WaitLoadResourceVfx has finished with the same Effect2D path.
            Register(new WaitLoadResourceVfx(effectPath));
            Register(InstantVfx.Create(() =>
            {
                _damageEffect = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(_effectName,
                                Cute.ResourcesManager.AssetLoadPathType.Effect2D,
                                true), true, false) as GameObject;
                // IsLoadEnd is set from this callback, not right after LoadObject, so the flag
                // tracks when the shader setup completes.
                GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(_damageEffect, () =>
                {
                    IsLoadEnd = true;
                }, false);
            }));
        }

        /// <summary> ダメージが発生し、ダメージ表示アニメーションが始まるときに発行されるイベント </summary>
        public event Action<int> OnStartAnimation;
        /// <summary> ダメージ表示アニメーションが終わった直後に発行されるイベント </summary>
        public event Action OnEndAnimation;

        /// <summary> 起動位置 </summary>
        protected virtual Vector3 StartPosition
        {
            get
            {
                // A card with no wrap object places the number at the world origin rather than
                // throwing.
                if (_targetCardView.CardWrapObject == null)
                {
                    return Vector3.zero;
                }

                return _targetCardView.CardWrapObject.transform.position;
            }
        }

        /// <summary> 終了判定 </summary>
        public bool IsEffectEnd { get; protected set; }

        /// <summary>
        /// ダメージ表示アニメーションの開始と終了をする
        /// </summary>
        /// <param name="value">ダメージ量</param>
        protected IEnumerator StartShowValue(int value)
        {
        	// IsEnd is set before any waiting, so this VFX already reports as finished while the
        	// coroutine keeps animating on its own.
        	IsEnd = true;
            // During recovery both events fire back to back with the value and nothing is
            // instantiated, so listeners still see the damage.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                OnStartAnimation.Call(value);
                OnEndAnimation.Call();
                yield break;
            }


            //エフェクト落とし
            if (!IsLoadEnd)
            {
                // If the shader callback has not arrived yet, this yields for one frame before the
                // code continues.
                yield return null;
            }
            // The copy is parented under the effect manager's container; _damageEffect stays as
            // the loaded template for later instances.
            _numberObject = UnityEngine.Object.Instantiate<GameObject>(_damageEffect);
            _numberObject.transform.parent = GameMgr.GetIns().GetEffectMgrIns().EffectContainer.gameObject.transform;

            SetupNumberAnimation(value);

            // Duration is measured in Time.time, so the 2.5 s window follows game time rather than
            // a frame count.
            var startTime = Time.time;

            // ダメージ表示を移動させていく
            while (Time.time < startTime + DAMAGE_ANIMATION_LENGTH)
            {
                var targetPosition = _numberObject.transform.position;

                // Only class cards have their number's y pinned each frame, 0.3 above a player's
                // card or 0.3 below an enemy's. Because StartPosition is read again every frame,
                // the number follows the card if it moves.
                if (_targetCardView.CardInfo.IsClass)
                {
                    if (_targetCardView.CardInfo.IsPlayer)
                    {
                        targetPosition.y = StartPosition.y + 0.3f;
                    }
                    else
                    {
                        targetPosition.y = StartPosition.y - 0.3f;
                    }
                }
                _numberObject.transform.position = targetPosition;
                yield return null;
            }

            // ダメージ表示を削除して終了
            UnityEngine.Object.Destroy(_numberObject);

            // Raised after the number object has been destroyed, so handlers never see it alive.
            OnEndAnimation.Call();
        }

        /// <summary>
        /// ダメージ表示終了処理のうち、アニメーション終了前に行う処理
        /// </summary>
        protected virtual void HideValue()
        {
			IsEffectEnd = true;
        }

        /// <summary>
        /// ダメージ表示アニメーションの毎フレームの設定
        /// </summary>
        /// <param name="value"> ダメージ量 </param>
        protected virtual void SetupNumberAnimation(int value)
        {
            // Each number gets a higher shared count, used as sortingOrder below, so newer numbers
            // draw over older ones.
            _battleMgr.DamageCount++;

            _numberObject.transform.position = StartPosition;
            _numberObject.SetActive(true);

            // The shown value is the absolute value capped at 9999: -15000 displays as 9999.
            // OnStartAnimation still receives the raw value.
            var absoluteValue = Mathf.Min(Mathf.Abs(value), DAMAGE_MAX_VALUE);

            var numberPcList = new List<ParticleSystem>();
            // Every child of the prefab is expected to carry a ParticleSystem, one per possible
            // digit place, with child 0 holding the ones place.
            for (int i = 0; i < _numberObject.transform.childCount; i++)
            {
                numberPcList.Add(_numberObject.transform.GetChild(i).GetComponent<ParticleSystem>());
            }

            for (int i = 0; i < numberPcList.Count; i++)
            {
               var obj = numberPcList[i].transform as Transform;

               // Child indexes below digit get a number; the rest are hidden in the else branch.
               var digit = MotionUtils.GetDigit(absoluteValue);

               if (i < digit)
               {
                   // Takes the i-th decimal digit from the right: for 123, i=0 gives 3, i=1 gives
                   // floor(12.3) % 10 = 2, and i=2 gives 1.
                   var dec = (Mathf.Floor(absoluteValue / Mathf.Pow(10f, i)) % 10);
                   ParticleSystem.TextureSheetAnimationModule psTxs = numberPcList[i].textureSheetAnimation;
                   ParticleSystem.MinMaxCurve mm= new ParticleSystem.MinMaxCurve(dec / TEXTURE_SHEET_MAX);
                   float xOffset = 0.0f;
                   var renderer = numberPcList[i].gameObject.GetComponent<ParticleSystemRenderer>();

                   psTxs.startFrame = mm;
                   // Centers the row and places higher places further left. With digit = 3,
                   // children 0, 1 and 2 get x = 0.26, 0 and -0.26.
                   xOffset = (i * -DAMAGE_TEXT_MARGIN) + (digit * DAMAGE_TEXT_MARGIN * 0.5f )- 0.13f;
                   obj.localPosition = new Vector3(xOffset, obj.localPosition.y, obj.localPosition.z);
                   renderer.sortingOrder = _battleMgr.DamageCount;
                   obj.gameObject.SetActive(true);
               }
               else
               {
                   // Places beyond the digit count are turned off, so a two-digit value shows no
                   // leading zeros.
                   obj.gameObject.SetActive(false);
               }
            }

            // Raised once the digits are laid out, with the unclamped value.
            OnStartAnimation.Call(value);
        }

		public void RemoveCheck()
		{
        }
        /// <summary>
        /// Destroys the current number instance; _numberObject is only assigned inside
        /// StartShowValue.
        /// </summary>
        public void DestroyEffect()
        {
            UnityEngine.Object.Destroy( _numberObject );
        }
    }

    /// <summary>
    /// ダメージ数値表示VFX
    /// </summary>
    public class DamageVfx : DamageVfxBase
    {
        /// <summary>この値以上のダメージを受けた場合は強いダメージ演出になる</summary>
        public const int STRONG_DAMAGE_VALUE = 7;
        /// <summary>ノックバック量</summary>
        private const float KNOCKBACK_AMOUNT = 0.1f;
        
        /// <summary>
        /// The base constructor's load steps come first. Outside recovery, the flash step comes
        /// next, and the number coroutine step always comes last.
        /// </summary>
        public DamageVfx(IBattleCardView targetCardView, int damage) : base(targetCardView)
        {
            if (!_battleMgr.IsRecovery)
            {
                Register(InstantVfx.Create(() =>
                {
                    var targetGameObject = _targetCardView.GetCardMeshGameObject();

                    // Snaps the card mesh to red at once, then fades it back to white over 0.2 s
                    // after a 0.1 s delay (KNOCKBACK_AMOUNT reused as the delay).
                    iTween.ColorTo(targetGameObject, iTween.Hash(
                    "color", Color.red,
                    "time", 0f));

                    iTween.ColorTo(targetGameObject, iTween.Hash(
                    "color", Color.white,
                    "time", 0.2f,
                    "delay", KNOCKBACK_AMOUNT));
                }));
            }

            Register(InstantVfx.Create(() =>
            {
                // 手札のダメージエフェクトと手札へのドラッグを両方行うことはない
                _battleMgr.BattlePlayer.UpdateHandCardsPlayability(false);
                // The coroutine runs on BattleCoroutine, so the number outlives this InstantVfx
                // step; it is started after hand playability is turned off.
                BattleCoroutine.GetInstance().StartCoroutine(StartShowValue(damage));
            }));
        }

       

        protected override string _effectName
        {
            get { return "cmn_battle_damage_1"; }
        }

        protected Vector3 GetKnockbackDirection(IBattleCardView targetCardView)
        {
            // Player cards are pushed up and enemy cards down. ReflectedDamageVfx reuses this to
            // place its number.
            return targetCardView.CardInfo.IsPlayer ? Vector3.up : Vector3.down;
        }

        /// <summary>
        /// ダメージ表示アニメーションの毎フレームの設定
        /// </summary>
        /// <param name="value">ダメージ量</param>
        protected override void SetupNumberAnimation(int value)
        {
            base.SetupNumberAnimation(value);

            // カードが動かないようにする
            var cardTransform = _targetCardView.Transform;
            // Restores the card's local y to OriginalRootYPosition before the knockback, so
            // repeated hits start from the same height.
            cardTransform.localPosition = new Vector3(cardTransform.localPosition.x,
                                                      _targetCardView.OriginalRootYPosition,
                                                      cardTransform.localPosition.z);

            var knockbackDirection = GetKnockbackDirection(_targetCardView);

            // The card jumps 0.1 against the knockback direction and returns to its current
            // position over 0.15 s along a linear path.
            var path = new[]
            {
	            _targetCardView.Transform.position - knockbackDirection * KNOCKBACK_AMOUNT,
	            _targetCardView.Transform.position
            };

            // 力を入れる動作
            iTween.MoveTo(
	            _targetCardView.GameObject,
	            iTween.Hash(
	                "path", path,
	                "time", 0.15f,
	                "islocal", false,
	                "easetype", iTween.EaseType.linear
	                )
	            );

            // Damage of 7 or more triggers the camera shake, field shake and heavy hit effect;
            // smaller damage gets only the light effect.
            if (value >= STRONG_DAMAGE_VALUE)
            {
                var battleCamera = BattleMgrBase.GetIns().Camera;

                //与ダメージによって揺れを大きくする
                int OverDmg = Mathf.Min(10,value);

                // Shake strength is capped at damage 10. Damage 7 gives amplitude 0.14 for 0.55 s;
                // damage 12 or more gives 0.2 for 0.7 s, and the wait matches the shake before
                // ShakeComplete.
                BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx<SequentialVfxPlayer>
                (
                        SequentialVfxPlayer.Create
                        (
                            battleCamera.ShakeCamera(Vector3.one * ( OverDmg * 0.02f), 0.05f * OverDmg + 0.2f, 0.0f),
                            WaitVfx.Create( 0.05f * OverDmg + 0.2f ),
                            battleCamera.ShakeComplete()
                        )
                );

                BattleMgrBase.GetIns().BackGround.StartFieldShake();

                // The heavy and light hit effects both spawn at the card wrap's position, not at
                // the number's start position.
                GameMgr.GetIns().GetEffectMgrIns().Start(
                    EffectMgr.EffectType.CMN_CARD_DAMAGE_3,
                    _targetCardView.CardWrapObject.transform.position);
            }
            else
            {
                GameMgr.GetIns().GetEffectMgrIns().Start(
                    EffectMgr.EffectType.CMN_CARD_DAMAGE_1,
                    _targetCardView.CardWrapObject.transform.position);
            }
        }
    }

    /// <summary>
    /// 反射したダメージを表示するためのVFX
    /// </summary>
    public class ReflectedDamageVfx : DamageVfx
    {
        /// <summary>アニメーション起動位置のY座標オフセット</summary>
        private readonly float DAMAGE_POSITION_OFFSET_Y = -0.25f;

        /// <summary>
        /// Adds no steps of its own; only the overridden StartPosition differs from DamageVfx.
        /// </summary>
        public ReflectedDamageVfx(IBattleCardView targetCardView, int damage) :
            base(targetCardView, damage)
        {
        }

        /// <summary>
        /// ダメージ表示アニメーションの開始位置 (反射を表すようにずらす)
        /// </summary>
        protected override Vector3 StartPosition
        {
            get
            {
                // Offset is -0.25 along the knockback direction: a player card's number starts
                // 0.25 lower, and an enemy card's number starts 0.25 higher.
                return base.StartPosition +
                       DAMAGE_POSITION_OFFSET_Y * GetKnockbackDirection(_targetCardView);
            }
        }
    }
    /// <summary>
    /// 回復数値表示VFX
    /// </summary>
    public class HealingVfx : DamageVfxBase
    {
        public HealingVfx(IBattleCardView targetCardView, int heal) : base(targetCardView)
        {
            Register(InstantVfx.Create(() =>
            {
                // Healing adds no flash or knockback; it only starts the number coroutine after
                // the base load steps.
                BattleCoroutine.GetInstance().StartCoroutine(StartShowValue(heal));
            }));
        }

        protected override string _effectName
        {
            get { return "cmn_battle_heal_1"; }
        }
    }

    /// <summary>
    /// デバフON
    /// </summary>
    public class StartDebuffVfx : SequentialVfxPlayer
    {
        public StartDebuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo)
        {
            // Health and attack displays refresh together in this parallel player.
            var simultainiousPlayer = ParallelVfxPlayer.Create();

            simultainiousPlayer.Register<RefreshHealthVfx>
            (
                new RefreshHealthVfx(targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth)
            );

            simultainiousPlayer.Register<RefreshAttackVfx>
            (
                new RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk)
            );

            // The loop-down buff effect is started before the stat refresh runs.
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgrIns().StartBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
            }));
            Register(simultainiousPlayer);
        }
    }

    /// <summary>
    /// デバフOFF
    /// </summary>
    public class StopDebuffVfx : SequentialVfxPlayer
    {
        public StopDebuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInfo parameterChangeInfo,
                             bool isDead)
        {
            var simultainiousPlayer = ParallelVfxPlayer.Create();

            // For a dead card the stat refresh is skipped, and only the loop effect is stopped.
            if (!isDead)
            {
                simultainiousPlayer.Register<RefreshHealthVfx>
                (
                    new RefreshHealthVfx(targetCardView, parameterChangeInfo.currentHealth, parameterChangeInfo.maxHealth, parameterChangeInfo.baseHealth)
                );

                simultainiousPlayer.Register<RefreshAttackVfx>
                (
                    new RefreshAttackVfx(targetCardView, parameterChangeInfo.currentAtk, parameterChangeInfo.maxAtk, parameterChangeInfo.baseAtk)
                );
            }

            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgrIns().StopBuff(EffectMgr.EffectType.STT_LOOP_DOWN_1, targetCardView.CardWrapObject);
            }));

            Register(simultainiousPlayer);
        }
    }
    
	/// <summary>
	/// Plays in a single call: it writes the current deck list count to the status panel and ends
	/// at once.
	/// </summary>
	public class DeckChangeVfx : VfxBase
	{
		
		private readonly BattlePlayerBase battlePlayerBase;
	
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DeckChangeVfx(BattlePlayerBase battlePlayerBase){

			this.battlePlayerBase = battlePlayerBase;


		}		
		
		/// <summary>
		/// デッキ枚数の表示を更新する
		/// </summary>
		public override void Play()
		{
			battlePlayerBase.StatusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
						
			IsEnd = true;
		}
		
		
	}
}
