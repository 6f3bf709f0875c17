/*
 * Wraps one battle card's GameObject with the view logic it needs: effect resource loading and
 * release, name-keyed attached children, frame effects, voice playback, the hand parameter panel
 * and a swappable cost display. A shared dummy GameObject, created on first request, marks views
 * that have no real card object, and IsNullView tests for it. The constructor copies everything
 * from a BuildInfo, including delegates that are called later so every check reads the battle
 * state at that moment. LoadResource must run before UnloadResource does anything. Most display
 * changes are returned as VfxBase objects so callers can queue or combine them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;


namespace Wizard.Battle.View
{
    /// <summary>
    /// Holds one process-wide placeholder GameObject; views built on it report IsNullView as true.
    /// </summary>
    public class VirtualCardDummyGameObject
    {
        private static GameObject m_instance = null;

        public VirtualCardDummyGameObject()
        {
        }

        /// <summary>
        /// Creates the placeholder on the first call and returns the same object afterwards;
        /// Unity's overloaded equality makes a destroyed object compare equal to null, so a
        /// destroyed placeholder is replaced on the next call.
        /// </summary>
        public static GameObject GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("DummyCardObject");
            }
            return m_instance;
        }
    }

    public class BattleCardView : IBattleCardView
    {
        /// <summary>
        /// Bundles the constructor arguments; the Func fields are stored rather than evaluated, so
        /// BattleCardView calls them each time it needs touchability, movability, move, fixed-use
        /// or action-card state.
        /// </summary>
        public class BuildInfo
        {
            public IReadOnlyBattleCardInfo cardInfo;
            public BattlePlayerReadOnlyInfoPair _playerInfoPair;
            public GameObject gameObject;
            public BattleCamera battleCamera;
            public BackGroundBase backGround;
            public IBattleResourceMgr resourceMgr;
            public Func<bool> getIsTouchable;
            public Func<bool> getIsMovable;
            public Func<bool> getIsOnMove;
            public Func<bool> getIsFixedUseEnable;
            public Func<bool> getIsActionCard;
            public Func<HandCardFrameEffectType> getHandCardFrameEffectType;

            public BuildInfo(IReadOnlyBattleCardInfo cardInfo, BattlePlayerReadOnlyInfoPair playerInfoPair, GameObject gameObject
        , BattleCamera battleCamera, BackGroundBase backGround, IBattleResourceMgr resourceMgr
        , Func<bool> getIsTouchable, Func<bool> getIsMovable, Func<bool> getIsOnMove, Func<bool> getIsFixedUseEnable, Func<bool> getIsActionCard, Func<HandCardFrameEffectType> getHandCardFrameEffectType)
            {
                this.cardInfo = cardInfo;
                _playerInfoPair = playerInfoPair;
                this.gameObject = gameObject;
                this.battleCamera = battleCamera;
                this.backGround = backGround;
                this.resourceMgr = resourceMgr;
                this.getIsTouchable = getIsTouchable;
                this.getIsMovable = getIsMovable;
                this.getIsOnMove = getIsOnMove;
                this.getIsFixedUseEnable = getIsFixedUseEnable;
                this.getIsActionCard = getIsActionCard;
                this.getHandCardFrameEffectType = getHandCardFrameEffectType;
            }
        }

        /// <summary>
        /// Finishes when the effect manager calls the callback passed in the constructor, which
        /// sets the flag; shader setup starts when the object is constructed, not when the vfx is
        /// played.
        /// </summary>
        private class LoadFrameEffectVfx : VfxBase
        {
            private bool _isFrameEffectEnd;

            public LoadFrameEffectVfx(GameObject frameEffectObject)
            {
                GameMgr.GetIns().GetEffectMgrIns().SetUIParticleShader(frameEffectObject, () => _isFrameEffectEnd = true, false, false);
            }

            public override bool IsEnd
            {
                get { return _isFrameEffectEnd; }
                // Writes are ignored, so only the effect manager's callback can mark this vfx as
                // ended.
                protected set { }
            }
        }

        // スペルブースト用
        public const string SPELL_BOOST_COUNT_OBJECT_NAME = "SpellBoostCount";
        /// <summary>
        /// Applied as local values after the panel is reparented under the card wrap object, so
        /// they are relative to that object, not to the world.
        /// </summary>
        private static readonly Vector3 HANDPARAMETER_POS = new Vector3(-27.65f, 18.7f, -0.1f);
        private static readonly Quaternion HANDPARAMETER_ROT = Quaternion.identity;
        private static readonly Vector3 HANDPARAMETER_SCALE = new Vector3(0.35f, 0.35f, 0.35f);

        public bool playVoiceOnDeath;                 // 撃破演出時にボイスを再生するか、動けない時にボイスを再生するか
        public bool areArrowsForcedOff;               // 攻撃可能時でも矢印を表示しないように制御するフラグ
        public bool isHiddenFromHandView;             // 手札にあるカードを非表示にする場合
        public bool isHiddenFromInPlayView;           // フィールド上にあるカードを非表示にする場合
        public bool isCardQueuedToBePlayed;           // プレイ順に並んだ待ち行列にこのカードが入っているか
        public bool isBeingSelectedInAttack;          // 攻撃を行っている過程でこのカードが選択されているか
        /// <summary>
        /// Front element is the current attack pair; ResetCardView clears the whole queue.
        /// </summary>
        public readonly Queue<AttackSelectControl.AttackPair> attackPairsCardIsInvolvedIn;   // 攻撃を行っている過程で、このカードが関わる攻撃神と攻撃を希望する対象
        protected readonly IBattleResourceMgr _resourceMgr;
        /// <summary>
        /// Set by LoadResource; while false, UnloadResource returns a null vfx and releases
        /// nothing.
        /// </summary>
        protected bool IsLoadResorces;
        private Func<bool> GetIsTouchable;
        private Func<bool> GetIsMovable;

        private Func<bool> GetIsFixedUseEnable;
        private Func<bool> GetIsActionCard;

        /// <summary>
        /// Maps a child name to the object attached under the card wrap object; every lookup method
        /// treats a null dictionary as empty.
        /// </summary>
        private Dictionary<string, GameObject> _attachedObjectDictionary;
        /// <summary>
        /// Names reserved for a later attach; AttachChild and DetachChild both drop the name from
        /// this list.
        /// </summary>
        private readonly List<string> _attachReserveList = new List<string>();

        private CriAtomSource m_criAtomSource;

        // ハンドパラメータ
        protected HandParameter _handParameter;

        public Coroutine _inPlayRearrangeCoroutine;

        private HandCardFrameEffectControl _cardFrameEffect;

        /// <summary>
        /// Current cost display; _currentCostViewType records which kind it is so
        /// UpdateCostViewStrategy can skip rebuilding an identical one.
        /// </summary>
        private IHandCostView _costViewStrategy;
        private HandCostViewType _currentCostViewType;

        public Coroutine _waitUntilCardIsInQueueCorutine;


        /// <summary>
        /// Assignment order matters: GameObject must be set before SetupVoiceObject adds a
        /// component to it, and CardInfo before InitializeVoiceInfo reads its card id.
        /// </summary>
        public BattleCardView(BuildInfo buildInfo)
        {
            _resourceMgr = buildInfo.resourceMgr;
            CardInfo = buildInfo.cardInfo;
            PlayerInfoPair = buildInfo._playerInfoPair;
            GameObject = buildInfo.gameObject;

            GetIsTouchable = buildInfo.getIsTouchable;
            GetIsMovable = buildInfo.getIsMovable;
            GetIsOnMove = buildInfo.getIsOnMove;

            GetIsFixedUseEnable = buildInfo.getIsFixedUseEnable;
            GetIsActionCard = buildInfo.getIsActionCard;

            m_BattleCamera = buildInfo.battleCamera;
            m_BackGround = buildInfo.backGround;

            // Virtual and called from the constructor, so an override runs before any subclass
            // constructor body has set that subclass's fields.
            SetupVoiceObject();

            _cardFrameEffect = new HandCardFrameEffectControl(buildInfo.getHandCardFrameEffectType);

            // Always starts as the simple cost view; UpdateCostViewStrategy switches it once the
            // hand panel exists.
            _currentCostViewType = HandCostViewType.Simple;
            _costViewStrategy = CreateHandCostView(_currentCostViewType);


            playVoiceOnDeath = false;
            areArrowsForcedOff = false;
            isHiddenFromHandView = false;
            isCardQueuedToBePlayed = false;
            isBeingSelectedInAttack = false;
            attackPairsCardIsInvolvedIn = new Queue<AttackSelectControl.AttackPair>();

            InitializeVoiceInfo(buildInfo.cardInfo.CardId);

            InitializeAttachedObjectDictionary();
        }

        /// <summary>
        /// Queue.Peek throws InvalidOperationException on an empty queue, so check
        /// IsCardInvolvedInAttack first.
        /// </summary>
        public AttackSelectControl.AttackPair CurrentAttackPairCardIsInvolvedIn { get { return attackPairsCardIsInvolvedIn.Peek(); } }
        public bool IsCardInvolvedInAttack { get { return attackPairsCardIsInvolvedIn.Any(); } }

        public IReadOnlyBattleCardInfo CardInfo { get; private set; }
        public BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; private set; }

        public IReadOnlyVoiceInfo VoiceInfo { get; protected set; }

        public virtual GameObject GameObject { get; protected set; }
        /// <summary>
        /// CardTemplate is fetched with GetComponent on every access; CardWrapObject and
        /// CardTemplate give null when the GameObject is null or destroyed.
        /// </summary>
        public GameObject CardWrapObject { get { return CardTemplate == null ? null : CardTemplate.CardWrapObjTemp; } }
        public Transform Transform { get { return GameObject == null ? null : GameObject.transform; } }
        public CardTemplate CardTemplate { get { return GameObject == null ? null : GameObject.GetComponent<CardTemplate>(); } }
        /// <summary>
        /// No null guard: this throws when CardTemplate is null.
        /// </summary>
        public BoxCollider Collider { get { return CardTemplate.Collider; } }
        public BattleCardIconAnimations BattleCardIconAnimations { get; protected set; }
        public Func<bool> GetIsOnMove { get; protected set; }
        public bool IsNullView { get { return GameObject == VirtualCardDummyGameObject.GetInstance(); } }

        public virtual Vector3 ForecastIconPosition { get { return Vector3.zero; } }
        public virtual Vector3 ForecastIconScale { get { return Vector3.one; } }

        public virtual float OriginalRootYPosition
        {
            get
            {
                return Global.CARD_BASE_POS.y;
            }
        }

        /// <summary>
        /// Finds CardObj/NormalField on every access; the getter reads activeInHierarchy, so it
        /// reports false while any parent is inactive, even just after setting true.
        /// </summary>
        public virtual bool InPlayModelActive
        {
            get { return GameObject.transform.FindChild("CardObj").FindChild("NormalField").gameObject.activeInHierarchy; }
            set { GameObject.transform.FindChild("CardObj").FindChild("NormalField").gameObject.SetActive(value); }
        }

        public BattleCamera m_BattleCamera { get; protected set; }
        public BackGroundBase m_BackGround { get; protected set; }

        public GameObject _handParameterInfo { get; protected set; }
        public GameObject _attackFinished { get; protected set; }

        public HandParameter HandParam { get { return _handParameter; } }

        public virtual void InitializeAttachedObjectDictionary()
        {
            _attachedObjectDictionary = new Dictionary<string, GameObject>();
        }

        public virtual void InitializeVoiceInfo(int cardID)
        {
            VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfo(CardInfo.CardId);
        }

        public virtual void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
        {
            BattleCardIconAnimations = GameObject.AddComponent<BattleCardIconAnimations>();
            BattleCardIconAnimations.Initialize(card, skills);
        }

        /// <summary>
        /// Loads the summon effect (unless the battle-effect setting is true) and one effect per
        /// skill path, registering each load on one parallel player so they run together. Example:
        /// two skill paths with the setting off register three loads.
        /// </summary>
        public virtual VfxBase LoadResource()
        {
            var vfx = ParallelVfxPlayer.Create();
            var cardParameter = CardInfo.BaseParameter;

            // PlayerPrefsWrapper.SHOW_BATTLE_EFFECT が true なら SummonEffect は表示しない -->
            if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT) != true)
            {
                var cardSummonEffectPath = cardParameter.SummonEffectPath;
                // Turns the plain effect path into its 2D effect asset path; the loader receives
                // both forms plus the sound path.
                var cardSummonEffect2DPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(cardSummonEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
                var cardSummonEffectSePath = cardParameter.SummonSePath;
                var vfxBase = _resourceMgr.LoadEffectBattle(cardSummonEffect2DPath, cardSummonEffectPath, cardSummonEffectSePath);
                vfx.Register(vfxBase);
            }

            // SummonEffectが未定義のカードの場合もあるため、SkillEffectPathのカテゴリで回すように変更
            for (int index = 0; index < cardParameter.SkillEffectPath.Count(); index++)
            {
                var skillEffectPath = cardParameter.SkillEffectPath.ElementAt(index);
                var skillEffect2DPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skillEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true);
                // Skill sounds are paired with skill paths by index, so SkillSe needs at least as
                // many entries as SkillEffectPath, or ElementAt throws.
                var skillEffectSePath = cardParameter.SkillSe.ElementAt(index);
                var vfxBase = _resourceMgr.LoadEffectBattle(skillEffect2DPath, skillEffectPath, skillEffectSePath);
                vfx.Register(vfxBase);
            }
            // PlayerPrefsWrapper.SHOW_BATTLE_EFFECT が true なら SummonEffect は表示しない <--
            IsLoadResorces = true;

            return vfx;
        }

        public virtual void ResetTemplate()
        {
            // Both stat labels are reset to the same fixed scale of 0.07 on each axis.
            CardTemplate.LifeLabelTemp.gameObject.transform.localScale = new Vector3(0.07f, 0.07f, 0.07f);
            CardTemplate.AtkLabelTemp.gameObject.transform.localScale = new Vector3(0.07f, 0.07f, 0.07f);
        }

        public bool HasChild(string objectName)
        {
            if (_attachedObjectDictionary == null)
            {
                return false;
            }
            return _attachedObjectDictionary.ContainsKey(objectName);
        }

        /// <summary>
        /// Returns null when the name is unknown or the dictionary does not exist, never throwing
        /// for a missing name.
        /// </summary>
        public GameObject GetChild(string objectName)
        {
            if (_attachedObjectDictionary == null)
            {
                return null;
            }

            if (_attachedObjectDictionary.Count > 0 && _attachedObjectDictionary.ContainsKey(objectName))
            {
                return _attachedObjectDictionary[objectName];
            }

            return null;
        }

        /// <summary>
        /// When the name is taken, the earlier object is destroyed if isDestoryEarlierAttached is
        /// true; otherwise the call returns and the new object is left unparented and unrecorded.
        /// </summary>
        public void AttachChild(string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false)
        {
            if (HasChild(objectName))
            {
                if (isDestoryEarlierAttached)
                {
                    DestroyChild(objectName);
                }
                else
                {
                    return;
                }
            }

            if (HasReservedAttachChild(objectName))
            {
                _attachReserveList.Remove(objectName);
            }

            // Setting transform.parent keeps the world position, which changes the local values,
            // so they are saved here and restored after reparenting to keep the object's own
            // offsets relative to the wrap object.
            var localPos = gameObject.transform.localPosition;
            var localScale = gameObject.transform.localScale;

            // Uses GetComponent directly, so a GameObject without a CardTemplate throws here.
            var cardTemplate = GameObject.GetComponent<CardTemplate>();

            gameObject.transform.parent = cardTemplate.CardWrapObjTemp.transform;
            gameObject.transform.localPosition = localPos;
            gameObject.transform.localScale = localScale;

            if (_attachedObjectDictionary != null)
            {
                // The HasChild check above keeps names unique, so Dictionary.Add does not hit a
                // duplicate key; with a null dictionary the object is parented but not recorded.
                _attachedObjectDictionary.Add(objectName, gameObject);
            }
        }

        /// <summary>
        /// Adds the name only once, however many times it is reserved.
        /// </summary>
        public void ReserveAttachChild(string objectName)
        {
            if (!HasReservedAttachChild(objectName))
            {
                _attachReserveList.Add(objectName);
            }
        }

        public bool HasReservedAttachChild(string objectName)
        {
            return _attachReserveList.Any(c => c == objectName);
        }

        /// <summary>
        /// Removes any reservation first, even when nothing is attached under the name; the
        /// returned object is moved to the scene root, not destroyed, and the caller takes
        /// ownership of it.
        /// </summary>
        public GameObject DetachChild(string objectName)
        {
            if (HasReservedAttachChild(objectName))
            {
                _attachReserveList.Remove(objectName);
            }

            if (_attachedObjectDictionary == null)
            {
                return null;
            }

            if (!HasChild(objectName))
            {
                return null;
            }

            var detachObject = _attachedObjectDictionary[objectName];
            detachObject.transform.parent = null;

            _attachedObjectDictionary.Remove(objectName);

            return detachObject;
        }

        /// <summary>
        /// Unity's Object.Destroy is deferred to the end of the frame, so the object still exists
        /// for the rest of this frame, though it is already out of the dictionary.
        /// </summary>
        public void DestroyChild(string objectName)
        {
            var gameObject = DetachChild(objectName);
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Mirrors LoadResource: each summon and skill effect path gets one reference-count
        /// decrement, all registered on one parallel player; sound paths are not passed here.
        /// </summary>
        public virtual VfxBase UnloadResource()
        {
            if (!IsLoadResorces)
            {
                return NullVfx.GetInstance();
            }

            var vfx = ParallelVfxPlayer.Create();

            var cardParameter = CardInfo.BaseParameter;
        
            // PlayerPrefsWrapper.SHOW_BATTLE_EFFECT が true なら SummonEffect は表示しないため Unload しない
            if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT) != true)
            {
                // SummonEffect
                var cardSummoneffectPath = cardParameter.SummonEffectPath;
                var vfxBase = _resourceMgr.DecrementEffectBattleRefCount(cardSummoneffectPath);
                vfx.Register(vfxBase);
            }

            // SkillEffect
            for (int index = 0; index < cardParameter.SkillEffectPath.Count(); index++)
            {
                var cardSkillEffectPath = cardParameter.SkillEffectPath.ElementAt(index);
                var vfxBase = _resourceMgr.DecrementEffectBattleRefCount(cardSkillEffectPath);
                vfx.Register(vfxBase);
            }
            return vfx;
        }

        /// <summary>
        /// The delegates are evaluated on each call; with &amp;&amp; short-circuiting,
        /// GetIsTouchable is only called when GetIsMovable returns true.
        /// </summary>
        public virtual void UpdateMovability()
        {
            if (GetIsMovable() && GetIsTouchable() && !areArrowsForcedOff)
            {
                ShowCanPlayEffect();
            }
            else
            {
                HideCanPlayEffect();
            }
        }

        private void ShowCanPlayEffect()
        {
            // The frame control was built with the frame-type delegate from BuildInfo; this call
            // passes the NULL type.
            _cardFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.NULL);
        }

        public virtual void HideCanPlayEffect()
        {
            _cardFrameEffect.Hide(CardTemplate.FrameEffectHandCard);
        }

        /// <summary>
        /// Returns without effect while SetupIconAnimations has not run.
        /// </summary>
        public void UpdateInPlayCanAttackEffect(bool isCardUnableToAttackClass)
        {
            if (null == BattleCardIconAnimations)
            {
                return;
            }

            BattleCardIconAnimations.ShowCanAttackEffect(isCardUnableToAttackClass);
        }

        public virtual void ShowInPlayFrameEffect(bool enable)
        {
            if (GameObject == null)
            {
                return;
            }

            GameObject frameEffectObject = GetInPlayFrameEffect();
            frameEffectObject.SetActive(enable);
            // Recolouring only happens on enable; disabling just deactivates the object.
            if (enable)
            {
                MotionUtils.ChangeParticleSystemColor(frameEffectObject, Global.FRAME_COLOR_SELECTABLE, (particleSystem) =>
                {
                    particleSystem.time = 0; //無駄なコストを避けるため、色更新の際に例外的に.Timeを更新
                });
            }
        }

        /// <summary>
        /// Disabling does not simply hide the frame: it falls back to UpdateMovability, so the
        /// can-play frame comes back if the card is still movable and touchable.
        /// </summary>
        public virtual void ShowInHandFrameEffect(bool enable)
        {
            if (GameObject == null)
            {
                return;
            }

            if(enable)
            {
                _cardFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.SELECTABLE);
            }
            else
            {
                UpdateMovability();
            }
        }

        public virtual void ForceHideAttackIcon()
        {
        }

        /// <summary>
        /// Unit cards give the evolved or the normal field mesh according to evolution state, class
        /// cards the "Class" child of the wrap object, and any other card gives null.
        /// </summary>
        public GameObject GetCardMeshGameObject()
        {
            if (CardInfo.IsUnit)
            {
                if (CardInfo.IsEvolution)
                {
                    return CardTemplate.FieldEvolMeshTemp.gameObject;
                }
                return CardTemplate.FieldNormalMeshTemp.gameObject;
            }
            if (CardInfo.IsClass)
            {
                return CardTemplate.CardWrapObjTemp.transform.FindChild("Class").gameObject;
            }
            return null;
        }

        public virtual GameObject GetInPlayFrameEffect()
        {
            return CardTemplate.FrameEffectNormal;
        }

        /// <summary>
        /// The base version only empties the attack queue and has no visual step.
        /// </summary>
        public virtual VfxBase ResetCardView(CardMaster.CardParameter baseParameter)
        {
            attackPairsCardIsInvolvedIn.Clear();
            return NullVfx.GetInstance();
        }

        public virtual void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false)
        {
        }

        public virtual void UpdateOffence(int offence)
        {
            CardTemplate.AtkLabelTemp.text = offence.ToString();
        }

        public virtual void UpdateLife(int life)
        {
            CardTemplate.LifeLabelTemp.text = life.ToString();
        }

        public virtual void UpdateCost(int cost)
        {
            // Passes the card's fixed-use cost with the current cost so the strategy can show
            // both.
            _costViewStrategy.UpdateCost(cost, CardInfo.FixedUseCost);
        }

        public virtual void UpdateCostWithoutFixedUse(int cost)
        {
            _costViewStrategy.UpdateCostWithoutFixedUse(cost);
        }

        public void InitCostViewAnim()
        {
            _costViewStrategy.InitAnim();
        }

        public void SetCostLabelEnable(bool isEnable)
        {
            CardTemplate.NormalCostLabelTemp.enabled = isEnable;
        }

        public virtual void SetTillingAndOffset(Vector2 tilling, Vector2 offset)
        {
        }

        protected virtual void SetupVoiceObject()
        {
            m_criAtomSource = GameObject.AddComponent<CriAtomSource>();
        }

        public virtual void SetVoiceFileCueName(string cueName)
        {
            m_criAtomSource.cueName = cueName;
            m_criAtomSource.playOnStart = false;
        }

        /// <summary>
        /// Does nothing until SetVoiceFileCueName has set a non-empty cue name; any exception from
        /// Play is swallowed, so a failed voice never stops the caller.
        /// </summary>
        public virtual void PlayVoice(string voiceName)
        {
            if (string.IsNullOrEmpty(m_criAtomSource.cueName))
            {
                return;
            }

            try
            {
                m_criAtomSource.Play(voiceName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops only while the status is Playing; in any other state the call does nothing.
        /// </summary>
        public virtual void StopVoice()
        {
            if (m_criAtomSource.status == CriAtomSource.Status.Playing)
            {
                m_criAtomSource.Stop();
            }
        }

        public virtual VfxBase RecoveryInPlay()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The spell charge loop is started only when the card has spell charge and its count is
        /// above zero; the hand frame effect load is registered in every case.
        /// </summary>
        public virtual VfxBase RecoveryInHand()
        {
            var vfx = ParallelVfxPlayer.Create();
            if (CardInfo.SpellChargeCount > 0 && CardInfo.HasSpellCharge)
            {
                vfx.Register(new SpellChargeLoopStartVfx(this, () => false));
            }
            vfx.Register(new LoadFrameEffectVfx(CardTemplate.FrameEffectHandCard));
            return vfx;
        }

        /// <summary>
        /// Opponent cards return a null vfx unless the game is in admin mode. Attack and max life
        /// are read now, when the vfx is created, while the cost and template updates read CardInfo
        /// later, when the vfx runs.
        /// </summary>
        public VfxBase ShowHandCardInfo(bool isRecovery = false)
        {
            if (!CardInfo.IsPlayer && !GameMgr.GetIns().IsAdmin)
            {
                return NullVfx.GetInstance();
            }

            var attack = CardInfo.Atk;
            var life = CardInfo.MaxLife;
            return InstantVfx.Create(() =>
            {
                // The first run creates the panel and then picks the cost strategy, which needs
                // HandParam to exist before it can choose FixedUse.
                if (_handParameterInfo == null)
                {
                    CreateHandParameter();
                    UpdateCostViewStrategy();
                }
                // && binds before ||, so this is (opponent card in admin mode) or isRecovery; for
                // example, the player's own card with isRecovery false skips these three updates.
                if (!CardInfo.IsPlayer && GameMgr.GetIns().IsAdmin || isRecovery)
                {
                    UpdateCost(CardInfo.Cost);
                    UpdateOffence(CardInfo.Atk);
                    UpdateLife(CardInfo.Life);
                }
                // Overwrites the base values written by CreateHandParameter with the attack and
                // max life captured when the vfx was created.
                _handParameter._attackLabel.text = attack.ToString();
                _handParameter._lifeLabel.text = life.ToString();
                _handParameterInfo.SetActive(true);
            });
        }

        public void HideHandCardInfo()
        {
            if (_handParameterInfo != null)
            {
                _handParameterInfo.SetActive(false);
            }
        }

        public virtual VfxBase ShowAttackFinished()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// These three icon calls return a null vfx when no icon animation component exists.
        /// </summary>
        public virtual VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection)
        {
            return BattleCardIconAnimations != null ? BattleCardIconAnimations.Initialize(card, collection) : NullVfx.GetInstance();
        }

        public virtual VfxBase ShowBattleCardIcon()
        {
            return BattleCardIconAnimations != null ? BattleCardIconAnimations.ShowIcon() : NullVfx.GetInstance();
        }

        public virtual VfxBase HideBattleCardIcon()
        {
            return BattleCardIconAnimations != null ? BattleCardIconAnimations.HideIcon() : NullVfx.GetInstance();
        }

        /// <summary>
        /// BattleCardIconAnimations is read when the vfx runs, not when it is created, so
        /// SetupIconAnimations must have run by then; the same holds for DeleteBattleCardIcon.
        /// </summary>
        public virtual VfxBase AddBattleCardIcon(string iconType, string iconFileName)
        {
            return InstantVfx.Create(() => { BattleCardIconAnimations.AddSkillIcon(iconType, iconFileName); });
        }

        public virtual VfxBase DeleteBattleCardIcon(string iconType)
        {
            return InstantVfx.Create(() => { BattleCardIconAnimations.DeleteSkillIcon(iconType); });
        }

        public virtual void HideAttackFinished()
        {
        }

        /// <summary>
        /// Looks the shader up again by its own name and reassigns it; any exception is ignored.
        /// </summary>
        protected static void SetupMaterialSelfShader(Material material)
        {
            try
            {
                material.shader = Shader.Find(material.shader.name);
            }
            catch
            {
            }
        }

        public virtual VfxBase LoadEvolveFrameEffect()
        {
            return new LoadFrameEffectVfx(CardTemplate.FrameEffectEvolve);
        }

        /// <summary>
        /// Returns early without a GameObject or when the panel already exists, so the prefab is
        /// instantiated at most once per view.
        /// </summary>
        private void CreateHandParameter()
        {
            if (null == GameObject)
            {
                return;
            }
            
            if (null != _handParameterInfo)
            {
                return;
            }

            List<GameObject> handList = new List<GameObject>();

            GameMgr.PrefabMgrIns().Load("UI/Battle/HandParameter");
            _handParameterInfo = UnityEngine.Object.Instantiate(GameMgr.PrefabMgrIns().Get("UI/Battle/HandParameter"));
            _handParameter = _handParameterInfo.GetComponent<HandParameter>();

            handList.Add(_handParameterInfo);
            // AttachChild restores the prefab's own local position and scale, and the constant
            // transform values below then replace them.
            AttachChild("HandParameter", _handParameterInfo);

            _handParameterInfo.transform.localPosition = HANDPARAMETER_POS;
            _handParameterInfo.transform.localRotation = HANDPARAMETER_ROT;
            _handParameterInfo.transform.localScale = HANDPARAMETER_SCALE;

            // All three labels get the style chosen by the card's foil flag before their text is
            // set.
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._attackLabel, CardInfo.BaseParameter.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._lifeLabel, CardInfo.BaseParameter.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(_handParameter._costLabel, CardInfo.BaseParameter.IsFoil);

            _handParameter._attackLabel.text = CardInfo.BaseParameter.Atk.ToString();
            _handParameter._lifeLabel.text = CardInfo.BaseParameter.Life.ToString();
            // Labels start with the card's base stats; ShowHandCardInfo overwrites attack and life
            // afterwards.
            _handParameter._costLabel.text = CardInfo.BaseParameter.Cost.ToString();

            InitHandParameter();
        }

        /// <summary>
        /// Attack and life icons show only for the player's own unit cards, the cost icon is always
        /// hidden, and the icon layout follows the fixed-use cost setting.
        /// </summary>
        public void InitHandParameter()
        {
            if (null == _handParameter)
            {
                return;
            }

            _handParameter._attackIcon.SetActive(CardInfo.IsUnit && CardInfo.IsPlayer);
            _handParameter._lifeIcon.SetActive(CardInfo.IsUnit && CardInfo.IsPlayer);
            _handParameter._costIcon.SetActive(false);

            InitHandParameterIconPos(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? HandParameter.IconLayout.FixedUse : HandParameter.IconLayout.Simple);
        }

        /// <summary>
        /// FixedUse gives the fixed-use view and every other type gives the simple view; both get
        /// the same fixed-use and action-card delegates.
        /// </summary>
        protected virtual IHandCostView CreateHandCostView(HandCostViewType type)
        {
            switch (type)
            {
                case HandCostViewType.FixedUse:
                    return new HandCostViewFixedUse(this, GetIsFixedUseEnable, GetIsActionCard);
                default:
                    return new HandCostViewSimple(this, GetIsFixedUseEnable, GetIsActionCard);
            }


        }

        /// <summary>
        /// FixedUse only when the hand panel exists, the card has a skill fixed-use cost and the
        /// setting is on; before CreateHandParameter runs the result is always Simple.
        /// </summary>
        private HandCostViewType GetHandCostViewType()
        {
            // NullReferenceException 対策のため HandParam == null はありにする
            if (null != HandParam && CardInfo.HasSkillFixedUseCost && PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO))
            {
                return HandCostViewType.FixedUse;
            }
            return HandCostViewType.Simple;
        }

        /// <summary>
        /// Switching calls OnExit on the old strategy, then creates the new one and calls OnEnter
        /// on it, then records its type. Example: panel present, fixed-use skill, setting on and
        /// current Simple gives a switch to FixedUse; isForceUpdate rebuilds even when the type is
        /// unchanged.
        /// </summary>
        public void UpdateCostViewStrategy(bool isForceUpdate = false)
        {
            var nextHandCostViewType = GetHandCostViewType();
            // 前回と同じCostViewTypeかつ、forceUpdateがtrueでない場合は処理を行わない
            if (!isForceUpdate && nextHandCostViewType == _currentCostViewType)
            {
                return;
            }

            if(_costViewStrategy != null)
            {
                _costViewStrategy.OnExit();
            }

            _costViewStrategy = CreateHandCostView(nextHandCostViewType);
            _costViewStrategy.OnEnter();

            _currentCostViewType = nextHandCostViewType;
        }

        /// <summary>
        /// Does nothing until the hand parameter panel has been created.
        /// </summary>
        public void InitHandParameterIconPos(HandParameter.IconLayout layout)
        {
            if (null == _handParameter)
            {
                return;
            }
            _handParameter.InitIconPos(layout);
        }
    }
}
