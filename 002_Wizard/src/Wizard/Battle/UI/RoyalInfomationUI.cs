/*
 * Adds a press-and-hold class information button to the battle UI that marks cards of the LORD and
 * LEGION tribes. LoadResources builds the button after the base resources inside a sequential VFX,
 * and wires press to ShowIcon and ShowAlert and release to HideIcon and HideAlert. ShowIcon
 * attaches or reuses a RoyalIcon child on each qualifying in-play card, and on hand cards too for
 * the local player, choosing its sprite by tribe; HideIcon deactivates those icons again.
 * SetUpEvent must run before any press, since it stores the player every handler reads and
 * repositions icons on cards entering play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class RoyalInfomationUI : ClassInfomationUIBase
	{
		/// <summary>
		/// Local offsets for an icon on a hand card versus an in-play card; InitIconTrans picks one
		/// from the card's IsInHand.
		/// </summary>
		static readonly Vector3 ICON_POS_INHAND = new Vector3(0f, 32f, -0.7f);
		static readonly Vector3 ICON_POS_INPLAY = new Vector3(0f, 21f, -1f);
		/// <summary>
		/// Assigned only in SetUpEvent, not in the constructor.
		/// </summary>
		private BattlePlayerBase _player;
        private View.BattlePlayerViewBase _SelfBattlePlayerView;

        public RoyalInfomationUI(BattlePlayerBase battlePlayerBase, View.BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase)
		{
            _SelfBattlePlayerView = battlePlayerView;
		}

		public override void ShowInfomation()
		{
			base.ShowInfomation();
			_infomationUI.SetActive(true);
		}

		public override void HideInfomation()
		{
			base.HideInfomation();
			_infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			var handRoyalCards = SelectRoyalCard(_player.HandCardList);
			var inPlayRoyalCards = SelectRoyalCard(_player.InPlayCards);
            if (_SelfBattlePlayerView.IsTouchable())
			{
				int num = handRoyalCards.Count<BattleCardBase>();
				// The alert shows when no qualifying card is in play and either the owner is the
				// opponent or the player's hand has none. For example, the player with one LORD in
				// hand and none in play gets no alert, while the opponent in the same state does.
				if ((!_player.IsPlayer || num <= 0) && inPlayRoyalCards.Count<BattleCardBase>() <= 0)
				{
                    AlertReset("Battle_0453");
                }
			}
		}

		protected override void HideAlert()
		{
			if (_alertObject != null)
			{
				_alertObject.SetActive(false);
			}
		}

        public override View.Vfx.VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            var sequence = View.Vfx.SequentialVfxPlayer.Create();
            sequence.Register(base.LoadResources(parent, isPlayer));

            sequence.Register(View.Vfx.InstantVfx.Create(() =>
            {

                GameMgr.PrefabMgrIns().Load("UI/Battle/ClassInfomation_2");
                // The button is parented under parent and placed by side, then hidden at the end
                // until ShowInfomation activates it.
                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.PrefabMgrIns().Get("UI/Battle/ClassInfomation_2"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0435");
                _infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowIcon));
                _infomationUI.GetComponent<WizardUIButton>().onPress.Add(new EventDelegate(ShowAlert));
                _infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideIcon));
                _infomationUI.GetComponent<WizardUIButton>().onRelease.Add(new EventDelegate(HideAlert));
                // Loading the RoyalIcon prefab here lets ShowIcon instantiate it later through
                // Get.
                GameMgr.PrefabMgrIns().Load("UI/Battle/RoyalIcon");
                var boxCollider = _infomationUI.GetComponent<BoxCollider>();
                var sprite = _infomationUI.GetComponent<UISprite>();
                // The collider is resized to the sprite's size with a depth of 500 and centred on
                // the object, so the whole sprite takes presses.
                boxCollider.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 500);
                boxCollider.center = new Vector3(0, -0, 0);
                List<GameObject> objList = new List<GameObject>();
                objList.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(objList);
                _infomationUI.SetActive(false);
            }));

            return sequence;
        }

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);
			this._player = player;
            this._player.OnAddPlayCardEvent += delegate(BattleCardBase card)
			{
				// Cards entering play move any existing icon to the in-play offset; a card with no
				// icon is skipped by InitIconTrans.
				InitIconTrans(card.BattleCardView.GetChild("RoyalIcon"), false);
			};
		}

		public override void Recovery()
		{
			base.Recovery();
			_infomationUI.SetActive(false);
			// Turning the object off and then on makes Unity run its components' disable and
			// enable callbacks again.
			_infomationUI.SetActive(true);
		}

		void InitIconTrans(GameObject icon, bool isInHand)
		{
			if (null == icon)
			{
				return;
			}
			icon.transform.localPosition = (isInHand ? ICON_POS_INHAND : ICON_POS_INPLAY);
			icon.transform.localRotation = Quaternion.identity;
		}

        void ShowIcon()
		{
            if (_SelfBattlePlayerView.IsTouchable())
            {
                var handRoyalCards = SelectRoyalCard(this._player.HandCardList);
                var inPlayRoyalCards = SelectRoyalCard(this._player.InPlayCards);
                // The opponent's hand cards are left out, so only in-play cards get icons on that
                // side.
                var iconCards = Enumerable.ToList<BattleCardBase>(inPlayRoyalCards);
                if (this._player.IsPlayer)
                {
                    iconCards.AddRange(Enumerable.ToList<BattleCardBase>(handRoyalCards));
                }

                GameObject icon = null;
                List<GameObject> objList = new List<GameObject>();
                for (int i = 0; i < iconCards.Count; i++)
                {
                    /// 必ず子供として付いているなら付け直しても、再生成はしない
                    icon = iconCards[i].BattleCardView.GetChild("RoyalIcon");
                    if (null == icon)
                    {
                        // Only newly made icons go into objList, so AttachAtlas runs on those and
                        // not on reused ones.
                        icon = UnityEngine.Object.Instantiate<GameObject>(GameMgr.PrefabMgrIns().Get("UI/Battle/RoyalIcon"));
                        objList.Add(icon);
                        iconCards[i].BattleCardView.AttachChild("RoyalIcon", icon);
                    }
                    this.RoyalIconSpriteChange(iconCards[i].Tribe, icon);
                    this.InitIconTrans(icon, iconCards[i].IsInHand);
                }
                UIManager.GetInstance().AttachAtlas(objList);
            }

        }

        void HideIcon()
		{
			var handRoyalCards = SelectRoyalCard(_player.HandCardList);
			var inPlayRoyalCards = SelectRoyalCard(_player.InPlayCards);
			var list = Enumerable.ToList<BattleCardBase>(inPlayRoyalCards);
			// Unlike ShowIcon, this includes hand cards for both sides; cards without a view or an
			// icon are skipped.
			list.AddRange(Enumerable.ToList<BattleCardBase>(handRoyalCards));

			for (int i = 0; i < list.Count; i++)
			{
                if (list[i].BattleCardView != null)
                {
                    var icon = list[i].BattleCardView.GetChild("RoyalIcon");
                    if (null != icon)
                    {
                        icon.SetActive(false);
                    }
                }
			}
		}
		/// <summary>
		/// LORD gets one sprite name and every other tribe gets the other, which for
		/// SelectRoyalCard's results means LEGION. The icon is then activated, undoing HideIcon.
		/// </summary>
		void RoyalIconSpriteChange(CardBasePrm.TribeType tribe, GameObject gameObject)
		{
			if (tribe == CardBasePrm.TribeType.LORD)
			{
				gameObject.GetComponentInChildren<UISprite>(true).spriteName = "battle_icon_commander";
			}
			else
			{
				gameObject.GetComponentInChildren<UISprite>(true).spriteName = "battle_icon_officer";
			}
			gameObject.SetActive(true);
		}
		/// <summary>
		/// The query is lazy and is re-evaluated each time it is enumerated, so Count and ToList
		/// each see the current card list.
		/// </summary>
		IEnumerable<BattleCardBase> SelectRoyalCard(IEnumerable<BattleCardBase> cardList)
		{
			return from s in cardList
			where s.Tribe == CardBasePrm.TribeType.LORD || s.Tribe == CardBasePrm.TribeType.LEGION
			select s;
		}
	}
}
