namespace Wizard.Battle.View {
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle;
    using UnityEngine;
    using Wizard.Battle.Player.ClassCharacter;
    using Wizard.Battle.View.Vfx;
    using Wizard.Battle.Resource;

    /// <summary>
    /// Battle player view base.
    /// </summary>
    public abstract class BattlePlayerViewBase : IBattlePlayerView {
        #region Protected Members

        /// <summary>
        /// The battle player.
        /// </summary>
        protected readonly BattlePlayerBase _battlePlayer;

        /// <summary>
        /// The battle 3D container.
        /// </summary>
        protected GameObject m_battle3DContainer = null;

        /// <summary>
        /// The select card list.
        /// </summary>
        protected IList<BattleCardBase> SelectCardList = new List<BattleCardBase>();

        /// <summary>
        /// Gets the name of the hand deck object.
        /// </summary>
        /// <value>The name of the hand deck object.</value>
        protected abstract string HandDeckObjectName { get; }

        /// <summary>
        /// Gets the name of the in play card object.
        /// </summary>
        /// <value>The name of the in play card object.</value>
        protected abstract string InPlayCardObjectName { get; }

        /// <summary>
        /// Gets the name of the cemetery object.
        /// </summary>
        /// <value>The name of the cemetery object.</value>
        protected abstract string CemeteryObjectName { get; }

        /// <summary>
        /// Gets the name of the banish object.
        /// </summary>
        /// <value>The name of the banish object.</value>
        protected abstract string BanishObjectName { get; }

        /// <summary>
        /// PPアイコンオブジェクト.
        /// </summary>
        /// <value>The pp icon.</value>
        public abstract GameObject PpIcon { get; }

        /// <summary>
        /// PPMaxアイコンオブジェクト.
        /// </summary>
        /// <value>The Max pp icon.</value>
        public abstract GameObject PpMaxIcon { get; }

        #endregion

        #region Game Object References

        /// <summary>
        /// Starts the show select.
        /// </summary>
        /// <returns>The show select.</returns>
        /// <param name="isOnField">If set to <c>true</c> is on field.</param>
        /// <param name="actCard">Act card.</param>
        /// <param name="skill">Skill.</param>
        /// <param name="cards">Cards.</param>
        /// <param name="isEvol">If set to <c>true</c> is evol.</param>
        public abstract VfxBase StartShowSelect(
                bool isOnField,
                BattleCardBase actCard,
                SkillBase skill,
                IEnumerable<BattleCardBase> cards,
                bool isEvol);

        /// <summary>
        /// Recoverys the in hand cards.
        /// </summary>
        /// <returns>The in hand cards.</returns>
        public abstract VfxBase RecoveryInHandCards();

        /// <summary>
        /// Creates the hand view.
        /// </summary>
        /// <returns>The hand view.</returns>
        /// <param name="gameObject">Game object.</param>
        protected abstract HandViewBase CreateHandView(GameObject gameObject);

        /// <summary>
        /// Creates the play queue view.
        /// </summary>
        /// <returns>The play queue view.</returns>
        protected abstract PlayQueueViewBase CreatePlayQueueView();

        /// <summary>
        /// Creates the in play view.
        /// </summary>
        /// <returns>The in play view.</returns>
        /// <param name="gameObject">Game object.</param>
        protected abstract InPlayViewBase CreateInPlayView(GameObject gameObject);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BattlePlayerViewBase"/> class.
        /// </summary>
        /// <param name="battlePlayer">Battle player.</param>
        protected BattlePlayerViewBase(BattlePlayerBase battlePlayer) {
            this.IsNowTurnEnd = false;

            // May be null; the null views pass null. Anything that reads it (Recovery,
            // RecoveryInPlayCards, RecoveryBattleUI) must be overridden by such views. It is
            // assigned before CreateAttackSelectControl runs below, so an override may read it.
            // That override runs before any derived constructor body, so derived fields are still
            // unset there.
            this._battlePlayer = battlePlayer;

            // 循環参照を防ぐため、ここで引数としてではなく、プロパティ経由で渡す
            this.AttackSelectControl = this.CreateAttackSelectControl();
        }

        #region Common Methods.

        /// <summary>
        /// Gets a value indicating whether this <see cref="BattlePlayerViewBase"/> is now turn end.
        /// </summary>
        /// <value><c>true</c> if is now turn end; otherwise, <c>false</c>.</value>
        public bool IsNowTurnEnd { get; protected set; }

        /// <summary>
        /// Gets the battle mgr.
        /// </summary>
        /// <value>The battle mgr.</value>
        protected BattleMgrBase BattleMgr {
            get {
                // Fetched on every access; nothing is cached here.
                return BattleMgrBase.GetIns();
            }
        }

        #endregion Common Methods.

        /// <summary>
        /// Gets the status parent panel.
        /// </summary>
        /// <value>The status parent panel.</value>
        public GameObject StatusParentPanel { get; private set; }

        /// <summary>
        /// PLの左側パネル.
        /// </summary>
        /// <value>The anchor l.</value>
        public GameObject AnchorL { get; private set; }

        /// <summary>
        /// PLのステータスパネル.
        /// </summary>
        /// <value>The common panel.</value>
        public GameObject CommonPanel { get; protected set; }

        #region StatusPanel

        /// <summary>
        /// Gets the墓地.
        /// </summary>
        /// <value>The grave.</value>
        public GameObject GraveIcon {
            get {
                // Searched by child name on every read. AnchorL is set only in Setup, so reading
                // this before Setup, or with a missing child, throws a NullReferenceException.
                return AnchorL.transform.FindChild("StatusPanel").FindChild("GraveIcon").gameObject;
            }
        }

        /// <summary>
        /// Gets the deck.
        /// </summary>
        /// <value>The deck.</value>
        public GameObject DeckIcon {
            get {
                return AnchorL.transform.FindChild("StatusPanel").FindChild("DeckIcon").gameObject;
            }
        }

        /// <summary>
        /// Gets the PpIconLabel.
        /// </summary>
        /// <value>The pp icon label.</value>
        public GameObject PpIconLabel {
            get {
                // Unlike the other icons, this is a slash path under the 3D container, not under
                // AnchorL. It needs m_battle3DContainer from Setup.
                return this.m_battle3DContainer.transform.Find("PPPanel/PPIcon/PPLabel").gameObject;
            }
        }

        /// <summary>
        /// Gets the ep パネル.
        /// </summary>
        /// <value>The ep panel.</value>
        public GameObject EpPanel { get; private set; }

        /// <summary>
        /// Gets the ep icon.
        /// </summary>
        /// <value>The ep icon.</value>
        public GameObject EpIcon {
            get {
                // EpPanel is moved under the 3D container in Setup. So the search starts from the
                // panel itself and still works after the move.
                return EpPanel.transform.FindChild("EpIcon").gameObject;
            }
        }

        #endregion StatusPanel

        /// <summary>
        /// Gets the hand deck.
        /// </summary>
        /// <value>The hand deck.</value>
        public UIGrid HandDeck { get; private set; }

        /// <summary>
        /// Gets the set deck.
        /// </summary>
        /// <value>The set deck.</value>
        public UIGrid SetDeck { get; private set; }

        /// <summary>
        /// Gets the hand view.
        /// </summary>
        /// <value>The hand view.</value>
        public HandViewBase HandView { get; protected set; }

        ///<summary>
        /// Gets the hand control.
        /// @return The hand control.
        /// </summary>
        /// <value>The hand control.</value>
        public HandControl HandControl {
            get {
                // Reads through HandView, so it fails while HandView is unset. Setup or a
                // null-view constructor must have filled it.
                return this.HandView.GetHandControl();
            }
        }

        /// <summary>
        /// Gets the play queue view.
        /// </summary>
        /// <value>The play queue view.</value>
        public PlayQueueViewBase PlayQueueView { get; protected set; }

        /// <summary>
        /// Gets the in play view.
        /// </summary>
        /// <value>The in play view.</value>
        public InPlayViewBase InPlayView { get; protected set; }

        /// <summary>
        /// Gets the attack select control.
        /// </summary>
        /// <value>The attack select control.</value>
        public AttackSelectControl AttackSelectControl { get; private set; }

        /// <summary>
        /// Cemetery placehold object.
        /// </summary>
        /// <value>The cemetery parent.</value>
        public GameObject CemeteryParent { get; private set; }

        /// <summary>
        /// Banish placehold object.
        /// </summary>
        /// <value>The banish parent.</value>
        public GameObject BanishParent { get; private set; }

        /// <summary>
        /// Setup the specified statusPanel, uiContainer, btlContainer and battle3DContainer.
        /// </summary>
        /// <param name="statusPanel">Status panel.</param>
        /// <param name="uiContainer">User interface container.</param>
        /// <param name="btlContainer">Btl container.</param>
        /// <param name="battle3DContainer">Battle3 d container.</param>
        public virtual void Setup(
            GameObject statusPanel,
            GameObject uiContainer,
            GameObject btlContainer,
            GameObject battle3DContainer) {

            // Stored first, because PpIconLabel reads it and EpPanel is moved under it below.
            this.m_battle3DContainer = battle3DContainer;

            // status panel.
            this.StatusParentPanel = statusPanel;
            // GetComponent gives null when the panel has no IStatusPanelControl, and this call
            // then throws. SetUp runs before the panel is moved under uiContainer.
            this.StatusParentPanel.GetComponent<IStatusPanelControl>().SetUp(this.BattleMgr);
            // Setting parent this way keeps the panel's world position rather than its local one.
            this.StatusParentPanel.transform.parent = uiContainer.transform;

            // AnchorL and CommonPanel must be found here. GraveIcon and DeckIcon, used at the end
            // of Setup, search from AnchorL.
            this.AnchorL = this.StatusParentPanel.transform.FindChild("AnchorL").gameObject;
            this.CommonPanel = this.AnchorL.transform.FindChild("StatusPanel").gameObject;

            // 指定したアトラスのスプライトを描画
            this.CommonPanel.GetComponent<UISprite>().atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
            // The panel starts hidden; HideCommonPanel later does the same.
            this.CommonPanel.SetActive(false);

            // Found under AnchorB of the status panel, then taken out of it. After this, lookups
            // under the status panel no longer reach the EP panel.
            this.EpPanel = this.StatusParentPanel.transform.FindChild("AnchorB").FindChild("EpPanel").gameObject;
            this.EpPanel.transform.parent = battle3DContainer.transform;

            // The child names come from the subclass. A missing child throws here, and a child
            // with no UIGrid leaves the property null.
            this.HandDeck = btlContainer.transform.FindChild(this.HandDeckObjectName).GetComponent<UIGrid>();
            this.SetDeck = btlContainer.transform.FindChild(this.InPlayCardObjectName).GetComponent<UIGrid>();

            // The views are created only after HandDeck and SetDeck are found, since they receive
            // those objects. The play queue gets no object.
            this.HandView = this.CreateHandView(this.HandDeck.gameObject);
            this.PlayQueueView = this.CreatePlayQueueView();
            this.InPlayView = this.CreateInPlayView(this.SetDeck.gameObject);

            // Cemetery and banish anchors are searched in uiContainer, not in btlContainer like
            // the decks.
            this.CemeteryParent = uiContainer.transform.FindChild(this.CemeteryObjectName).gameObject;
            this.BanishParent = uiContainer.transform.FindChild(this.BanishObjectName).gameObject;

            // 指定したアトラスのスプライトを描画
            this.GraveIcon.GetComponent<UISprite>().atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
            // FirstOrDefault gives null when no atlas is named "Battle". That leaves these
            // sprites, and the status panel above, with no atlas.
            this.DeckIcon.GetComponent<UISprite>().atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
        }

        /// <summary>
        /// Zooms the hand.
        /// </summary>
        /// <returns>VFX.</returns>
        public VfxBase ZoomHand() {
            return this.HandView.PullHandOut();
        }

        /// <summary>
        /// Hides the hand.
        /// </summary>
        /// <returns>VFX.</returns>
        public VfxBase HideHand() {
            return this.HandView.PullHandIn();
        }

        /// <summary>
        /// Turns the end.
        /// </summary>
        /// <returns>VFX.</returns>
        /// <param name="flg">If set to <c>true</c> flg.</param>
        public VfxBase SetIsNowTurnEnd(bool flg) {
            // The flag changes only when the returned effect plays, not when this is called. It
            // therefore takes its turn in whatever sequence the effect joins.
            return InstantVfx.Create(() => { this.IsNowTurnEnd = flg; });
        }

        /// <summary>
        /// Gets the select card list.
        /// </summary>
        /// <returns>The select card list.</returns>
        public IList<BattleCardBase> GetSelectCardList() {
            // Returns the live list, not a copy. Changes by the caller, and ClearSelectCardList,
            // act on the same list.
            return this.SelectCardList;
        }

        /// <summary>
        /// Clears the select card list.
        /// </summary>
        public void ClearSelectCardList() {
            this.SelectCardList.Clear();
        }

        #region 操作関係

        /// <summary>
        /// Determines whether this instance is touchable player card.
        /// </summary>
        /// <returns>The touchable player card.</returns>
        public virtual bool IsTouchable() {
            // By default no card of this side can be touched; subclasses must override to allow
            // it.
            return false;
        }

        #endregion

        /// <summary>
        /// 大バトルUIを常に表示するフラグ。
        /// プレイヤー／相手双方の大バトルUI・大バトルステータスUI・PPパネルも影響を受ける。
        /// 小バトルUI・小バトルステータスUI・自キャラ情報は影響を受けない
        /// </summary>
        /// <value><c>true</c> if always show status panel; otherwise, <c>false</c>.</value>
        public static bool AlwaysShowStatusPanel {
            get {
                // Fixed to true, so code that checks it always takes the always-shown path.
                return true;
            }
        }

        #region Recovery

        /// <summary> 再配置 演出 </summary>
        /// <param name="doseFirst">ゲーム開始時に再配置したかどうか？</param>
        public virtual VfxBase Recovery(bool doseFirst) {
            // The leader is recovered at index 0 in parallel with the in-play cards. The hand and
            // the battle UI then run in parallel with that group, so none of the three waits for
            // another.
            var resetType0Vfx = ParallelVfxPlayer.Create();
            resetType0Vfx.Register(this._battlePlayer.Class.RecoveryInPlay(0));
            resetType0Vfx.Register(this.RecoveryInPlayCards());

            VfxBase recoveryInHandCards = this.RecoveryInHandCards();

            VfxBase recoveryBattleUI = this.RecoveryBattleUI();

            return ParallelVfxPlayer.Create(resetType0Vfx, recoveryInHandCards, recoveryBattleUI);
        }

        /// <summary> RecoveryInPlayCardで使用する演出 </summary>
        public VfxBase RecoveryInPlayCards() {
            // Every card's resource loads as one parallel group, and the placements run as a
            // second group after it. So no card is placed before all resources are in. With three
            // cards, three loads run together, then placements at indexes 0, 1 and 2. No cards
            // gives two empty groups.
            var resetCardsResourceVfx = ParallelVfxPlayer.Create();
            var resetCardsVfx = ParallelVfxPlayer.Create();

            int index = 0;
            foreach (var card in this._battlePlayer.InPlayCards) {
                resetCardsResourceVfx.Register(card.LoadResource());
                resetCardsVfx.Register(card.RecoveryInPlay(index));
                index++;
            }

            return SequentialVfxPlayer.Create(resetCardsResourceVfx, resetCardsVfx);
        }

        /// <summary> BattleUIを再配置する演出 </summary>
        public virtual VfxBase RecoveryBattleUI() {
            // All three run together. The panel is hidden inside an InstantVfx, so it happens when
            // the effect plays, not when it is built.
            return ParallelVfxPlayer.Create(
                OpeningVfx.ShowBattleUIImmediatelyVfx(this._battlePlayer),
                this._battlePlayer.UsePp(0),
                InstantVfx.Create(() => { this.HideCommonPanel(); }));
        }

        /// <summary> ゲーム開始のマリガンを再配置する演出 </summary>
        public virtual VfxBase RecoveryMulligan() {
            // By default there is no mulligan to restore.
            return NullVfx.GetInstance();
        }

        /// <summary> ターン開始演出を再配置する演出 </summary>
        public virtual VfxBase RecoveryTurnStart() {
            return NullVfx.GetInstance();
        }

        #endregion

        #region effect

        /// <summary>
        /// Clears the play queue.
        /// </summary>
        public virtual void ClearPlayQueue() {
        }

        /// <summary>
        /// Shows the player UI common panel.
        /// </summary>
        public virtual void ShowCommonPanel() {
        }

        /// <summary>
        /// パワーUIを非表示.
        /// </summary>
        public virtual void HideCommonPanel() {
            // Needs CommonPanel from Setup; the null views override this with an empty body.
            this.CommonPanel.SetActive(false);
        }

        /// <summary>
        /// バトルにおける複数のVFXの準備
        /// </summary>
        /// <returns>The prepare attack cards V.</returns>
        /// <param name="attackInitiator">Attack initiator.</param>
        /// <param name="attackTarget">Attack target.</param>
        public virtual VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget) {
            // 先読み時は行わない
            if (BattleMgrBase.IsForecast == true) {
                // A forecast pass plays no view effects.
                return NullVfx.GetInstance();
            }

            // The attack pair is removed first, then all iTweens on both cards' wrap objects are
            // stopped. Running tweens no longer move them after that.
            VfxBase removeAttackTargetPairVfx = AttackSelectControl.RemoveAttackPairVfx(attackInitiator, attackTarget);

            InstantVfx existVfx = InstantVfx.Create(() => {
                iTween.Stop(attackInitiator.CardWrapObject);
                iTween.Stop(attackTarget.CardWrapObject);
            });
            return SequentialVfxPlayer.Create(removeAttackTargetPairVfx, existVfx);
        }

        /// <summary>
        /// Creates the attack select control.
        /// </summary>
        /// <returns>The attack select control.</returns>
        protected virtual AttackSelectControl CreateAttackSelectControl() {
            // Called from the base constructor, so an override runs before its own class's
            // constructor body.
            return new AttackSelectControl();
        }

        #endregion effect
    }
}
