/*
 * Shows one row of the battle log. Setup binds a card, its player, the battle and log managers and
 * the owner flag, hides the row, wires the click handler, and picks the frame sprite and the
 * cached card texture. SetTurn or one of the Set methods then records the log type and fills the
 * text through BattleLogUtility; GetPosX turns that type into a left or right offset. On a click,
 * the BattleLogManager's current clicked row is deselected and this row takes its place; for a
 * card that is not a class card, the detail panel opens and the select cursor appears. Setup must
 * run before any Set method or click, since they read the card and managers it stores.
 */
using Extensions;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Skill;
using Wizard.Character;

namespace Wizard.Battle.UI
{
    public class BattleLogItem : MonoBehaviour
    {
        /// <summary>
        /// Horizontal offsets returned by GetPosX: the listed log types get -30, every other type
        /// gets +30.
        /// </summary>
        private const float FRAME_POS_X_LEFT = -30f;
        private const float FRAME_POS_X_RIGHT = 30f;

        /// <summary>
        /// Handed unchanged to BattleLogTextureCache whenever the card texture is looked up or
        /// cached; Setup defaults it to Null.
        /// </summary>
        public enum CardTextureOption
        {
            Null = 0,
            ForceNormal,
            ForceEvolution,
        }

        /// <summary>
        /// Indexes DESC_COL and DESC_PIVOT, which have three entries each; Max is the count marker
        /// that _SetupDescStyle rejects.
        /// </summary>
        private enum DescStyle
        {
            Normal = 0,
            TurnSelf,
            TurnOpponent,
            Max,
        }

        /// <summary>
        /// Index into each FRAMESPRITE array, so the entries of those arrays must stay in the order
        /// Unit, Field, Spell, Class.
        /// </summary>
        private enum FrameType
        {
            Unit = 0,
            Field,
            Spell,
            Class,
        }

        /// <summary>
        /// Text builder that _SetInner calls once, straight after recording the log type.
        /// </summary>
        private delegate string FuncDescText();

        /// <summary>
        /// Frame sprites for cards whose IsPlayer is true, indexed by FrameType.
        /// </summary>
        private static readonly string[] FRAMESPRITE_SELF = new string[]{
             "battle_log_chara_player"
            ,"battle_log_feeld_player"
            ,"battle_log_spell_player"
            ,"battle_log_user_player"//ユーザー
        };

        /// <summary>
        /// Frame sprites for cards whose IsPlayer is false, in the same FrameType order.
        /// </summary>
        private static readonly string[] FRAMESPRITE_OPPONENT = new string[]
        {
             "battle_log_chara_enemy"
            ,"battle_log_feeld_enemy"
            ,"battle_log_spell_enemy"
            ,"battle_log_user_enemy"//ユーザー
        };
        /// <summary>
        /// Sprites for the select cursor, used for cards of either side.
        /// </summary>
        private static readonly string[] FRAMESPRITE_SELECT = new string[]{
             "battle_log_chara_player_on"
            ,"battle_log_feeld_player_on"
            ,"battle_log_spell_player_on"
            ,"battle_log_user_player_on"//ユーザー
        };

        /// <summary>
        /// Text colours by DescStyle, in the order Normal, TurnSelf, TurnOpponent.
        /// </summary>
        private static readonly Color[] DESC_COL = new Color[] 
        {
             new Color(1f,0.99215686f,0.92156863f)
            ,new Color(0.6627451f,0.88235295f,0.95686275f)
            ,new Color(0.9019608f,0.49019608f,0.5176471f)
        };
        /// <summary>
        /// Pivots by DescStyle: normal rows are left-aligned and both turn styles are centred.
        /// </summary>
        private static readonly UIWidget.Pivot[] DESC_PIVOT = new UIWidget.Pivot[]
        {
             UIWidget.Pivot.Left
            ,UIWidget.Pivot.Center
            ,UIWidget.Pivot.Center
        };

        /// <summary>
        /// The texture cache is static and shared by every log item, so clearing it affects all
        /// rows that look textures up afterwards.
        /// </summary>
        public static void ClearHeaderTextureCache()
        {
            BattleLogTextureCache.Clear();
        }

        public static int GetHeaderTextureCacheNum()
        {
            return BattleLogTextureCache.GetCachedTextureNum();
        }


        /***************************************
			メンバ 
		***************************************/
        #region // member

        [SerializeField] private UISprite _frame;
        /// <summary>
        /// Its onClick list is cleared and rewired to OnClickLog on every Setup.
        /// </summary>
        [SerializeField] private UIButton _frameButton;
        /// <summary>
        /// Shown by OnClickLog and hidden by OnUnClickLog; its sprite follows the card's frame
        /// type.
        /// </summary>
        [SerializeField] private UISprite _selectCursor;
        [SerializeField] private TweenAlpha _selectTween;
        /// <summary>
        /// Shown only on turn rows; _SetInner hides it for every other kind of row.
        /// </summary>
        [SerializeField] private UISprite _separator;
        [SerializeField] private UITexture _cardTexture;
        [SerializeField] private UILabel _desc;
        [SerializeField] private Transform _locator;

        private BattlePlayer _battlePlayer = null;
        private BattleMgrBase _battleMgr = null;
        private BattleLogManager _battleLogMgr = null;

        /// <summary>
        /// May be null; then the frame, the texture and the detail panel on click are all skipped.
        /// </summary>
        private BattleCardBase _card = null;

        /// <summary>
        /// Reset to Null by Setup and set by SetTurn or a Set method; GetPosX reads it.
        /// </summary>
        private LogType _logType = LogType.Null;

        private bool _isOwner = false;
        #endregion


        private void Start()
        {
        }


        public bool IsOwner()
        {
            return _isOwner;
        }
        public BattleCardBase GetCard()
        {
            return _card;
        }
        public Transform GetLocator()
        {
            return _locator;
        }


        public LogType GetLogType()
        {
            return _logType;
        }

        // 表示位置の取得
        public float GetPosX()
        {
            // For example, after SetHeal this returns -30 and after SetDamage it returns 30. Null,
            // the value left by Setup before any Set call, also falls to the default and returns
            // 30.
            switch (_logType)
            {
                case LogType.Attack:
                case LogType.Play:
                case LogType.WhenPlay:
                case LogType.WhenDestroy:
                case LogType.OtherEffect:
                case LogType.AwakeByTurnStart:
                case LogType.BerserkByWar:
                case LogType.Turn:
                case LogType.MulliganChanged:
                case LogType.Heal:
                case LogType.Evolution:
                    return FRAME_POS_X_LEFT;

                default:
                    return FRAME_POS_X_RIGHT;
            }
        }

        /***************************************
			セットアップ 
		***************************************/
        #region // setup

        public void Setup(BattleCardBase card, BattlePlayer battlePlayer, BattleMgrBase battleMgr, BattleLogManager battleLogMng, bool isOwner, CardTextureOption textureOption = CardTextureOption.Null)
        {
            // Every reference is overwritten and the log type reset, so nothing from an earlier
            // Setup on this object survives; the Set method called next picks the real type.
            _card = card;
            _battlePlayer = battlePlayer;
            _battleMgr = battleMgr;
            _battleLogMgr = battleLogMng;
            _isOwner = isOwner;

            _logType = LogType.Null;

            gameObject.SetActive(false);

            // Clearing first keeps repeated Setup calls from stacking OnClickLog handlers, which
            // would run the deselect and select sequence more than once per click.
            _frameButton.onClick.Clear();
            _frameButton.onClick.Add(new EventDelegate(this.OnClickLog));


            // Both calls return at once on a null card, leaving the previous frame sprite and
            // texture in place.
            _SetupFrame(card);
            _SetupCardTexture(card, textureOption);

            _desc.text = string.Empty;

            UIManager.GetInstance().AttachAtlas(this.gameObject, true);
        }



        /// <summary>
        /// カードテクスチャのセットアップ
        /// </summary>
        private void _SetupCardTexture(BattleCardBase card, CardTextureOption textureOption)
        {
            // A null card leaves the texture object in whatever state it was in; SetTurn is what
            // hides it explicitly.
            if (null == card) { return; }

            _cardTexture.gameObject.SetActive(true);
            // The cache is tried first. A null result means a miss, and then the UITexture itself
            // is handed to CacheTexture along with the same card and option.
            _cardTexture.mainTexture = BattleLogTextureCache.GetCachedTexture(card, textureOption);

            if (null == _cardTexture.mainTexture)
            {
                BattleLogTextureCache.CacheTexture(card, textureOption, _cardTexture);
            }
        }

        /// <summary>
        /// フレームのセットアップ
        /// </summary>
        private void _SetupFrame(BattleCardBase card)
        {
            if (null == card) { return; }
            // The side is chosen by card.IsPlayer, not by the _isOwner flag passed to Setup.
            _frame.spriteName = _GetFrameSpriteName(card, card.IsPlayer ? FRAMESPRITE_SELF : FRAMESPRITE_OPPONENT);
        }
        private void _SetupFrameSelect(BattleCardBase card)
        {
            if (null == card) { return; }
            _selectCursor.spriteName = _GetFrameSpriteName(card, FRAMESPRITE_SELECT);
        }

        /// <summary>
        /// Maps CharType to a FrameType index: NORMAL and EVOLUTION give Unit, FIELD and
        /// CHANT_FIELD give Field, SPELL gives Spell, CLASS gives Class, and any other type falls
        /// back to Unit. For example, a CHANT_FIELD card with FRAMESPRITE_OPPONENT gives index 1,
        /// "battle_log_feeld_enemy".
        /// </summary>
        private string _GetFrameSpriteName(BattleCardBase card, string[] spriteNameList)
        {
            switch (card.BaseParameter.CharType)
            {
                case CardBasePrm.CharaType.NORMAL:
                case CardBasePrm.CharaType.EVOLUTION:
                    return spriteNameList[(int)FrameType.Unit];
                case CardBasePrm.CharaType.FIELD:
                case CardBasePrm.CharaType.CHANT_FIELD:
                    return spriteNameList[(int)FrameType.Field];
                case CardBasePrm.CharaType.SPELL:
                    return spriteNameList[(int)FrameType.Spell];
                 case CardBasePrm.CharaType.CLASS:
                    return spriteNameList[(int)FrameType.Class];
            }
            return spriteNameList[(int)FrameType.Unit];
        }

        /// <summary>
        /// テキストのスタイル処理
        /// </summary>
        private void _SetupDescStyle(DescStyle style)
        {
            // Out-of-range values, Max included, leave colour and pivot unchanged instead of
            // indexing past the three-entry arrays.
            if (style < DescStyle.Normal || style >= DescStyle.Max) { return; }

            _desc.color = DESC_COL[(int)style];
            _desc.pivot = DESC_PIVOT[(int)style];

        }


        /// <summary>
        /// Builds a turn separator row, which is not tied to a card: the separator is shown, the
        /// card texture hidden, and the text centred and coloured by whose turn it is.
        /// </summary>
        public void SetTurn(bool isSelfTurn)
        {
            _logType = LogType.Turn;

            // An empty sprite name blanks the frame even though a card may still be stored from
            // Setup.
            _frame.spriteName = string.Empty;
            _separator.gameObject.SetActive(true);
            _cardTexture.gameObject.SetActive(false);
            _desc.text = BattleLogUtility.BuildTextTurn(isSelfTurn);

            _SetupDescStyle(isSelfTurn ? DescStyle.TurnSelf : DescStyle.TurnOpponent);
        }

        /// <summary>
        /// Shared body of every Set method except SetTurn. Resetting the style to Normal and hiding
        /// the separator undoes whatever SetTurn applied to this object earlier.
        /// </summary>
        private void _SetInner(LogType logType, FuncDescText funcText)
        {
            _logType = logType;
            // The builder runs right here, so the lambdas read _card and their captured arguments
            // at the moment of this call.
            _desc.text = funcText();
            _SetupDescStyle(DescStyle.Normal);
            _separator.gameObject.SetActive(false);
        }

        public void SetMulliganChanged(int changedNum)
        {
            _SetInner(LogType.MulliganChanged, () =>
            {
                return BattleLogUtility.BuildTextMulliganChanged(changedNum);
            });
        }


        public void SetPlay()
        {
            _SetInner(LogType.Play, () =>
            {
                return BattleLogUtility.BuildTextPlay(_card);
            });
        }

        /// <summary>
        /// Same text as SetPlay; only the log type differs, so GetPosX puts Play on the left and
        /// Summon on the right.
        /// </summary>
        public void SetSummon()
        {
            _SetInner(LogType.Summon, () =>
            {
                return BattleLogUtility.BuildTextPlay(_card);
            });

        }
        public void SetAttack(BattleCardBase targetBefore, BattleCardBase targetAfter)
        {
            _SetInner(LogType.Attack, () =>
            {
                return BattleLogUtility.BuildTextAttack(targetBefore, targetAfter);
            });
        }


        public void SetAttackCounter(BattleCardBase targetBefore, BattleCardBase targetAfter)
        {
            _SetInner(LogType.AttackCounter, () =>
            {
                return BattleLogUtility.BuildTextAttackCounter(targetBefore, targetAfter);
            });
        }

        public void SetDrawCard(List<BattleCardBase> drawCards)
        {
            _SetInner(LogType.DrawCard, () =>
            {
                return BattleLogUtility.BuildTextDrawCard(drawCards);
            });
        }

        public void SetDrawToken()
        {
            _SetInner(LogType.DrawToken, () =>
            {
                return BattleLogUtility.BuildTextDrawToken(_card);
            });
        }
        public void SetReturnCard()
        {
            _SetInner(LogType.ReturnCard, () =>
            {
                return BattleLogUtility.BuildTextReturnCard();
            });
        }

        /// <summary>
        /// Shares LogType.Discard with SetDiscardCard: this one builds its text from the list, the
        /// other from _card.
        /// </summary>
        public void SetDiscardCardNum(List<BattleCardBase> discardCards)
        {
            _SetInner(LogType.Discard, () =>
            {
                return BattleLogUtility.BuildTextDiscardCardNum(discardCards);
            });
        }
        public void SetDiscardCard()
        {
            _SetInner(LogType.Discard, () =>
            {
                return BattleLogUtility.BuildTextDiscardCard(_card);
            });
        }

        public void SetBanishHandCardNum(List<BattleCardBase> discardCards)
        {
            _SetInner(LogType.BanishHand, () =>
            {
                return BattleLogUtility.BuildTextBanishHandCardNum(discardCards);
            });
        }
        public void SetBanishDeckCardNum(List<BattleCardBase> discardCards)
        {
            _SetInner(LogType.BanishDeck, () =>
            {
                return BattleLogUtility.BuildTextBanishDeckCardNum(discardCards);
            });
        }

        public void SetBanishHandCard()
        {
            _SetInner(LogType.BanishHand, () =>
            {
                return BattleLogUtility.BuildTextBanishHandCard(_card);
            });
        }

        public void SetChangeCemetery(int num)
        {
            _SetInner(LogType.ChangeCemetery, () =>
            {
                return BattleLogUtility.BuildTextChangeCemetery(num);
            });
        }

        public void SetChangeChantCount(int num)
        {
            _SetInner(LogType.ChantCount, () =>
            {
                return BattleLogUtility.BuildTextChangeChantCount(num);
            });
        }

        public void SetChangePP(int num)
        {
            _SetInner(LogType.PP, () =>
            {
                return BattleLogUtility.BuildTextChangePP(num);
            });
        }

        public void SetEP(int ep)
        {
            _SetInner(LogType.EP, () =>
            {
                return BattleLogUtility.BuildTextEP(ep);
            });
        }

        public void SetEvolution()
        {
            _SetInner(LogType.Evolution, () =>
            {
                return BattleLogUtility.BuildTextEvolve();
            });
        }

        /// <summary>
        /// Same text as SetEvolution, but GetPosX puts Evolution on the left and EvolutionSkill on
        /// the right.
        /// </summary>
        public void SetEvolutionBySkill()
        {
            _SetInner(LogType.EvolutionSkill, () =>
            {
                return BattleLogUtility.BuildTextEvolve();
            });
        }

        public void SetCantAttack(CantAttackType type)
        {
            _SetInner(LogType.CantAttack, () =>
            {
                return BattleLogUtility.BuildTextCantAttack(type);
            });
        }

        public void SetAttackCountRecovery()
        {
            _SetInner(LogType.AttackCountRecovery, () =>
            {
                return BattleLogUtility.BuildTextAttackCountRecovery();
            });
        }

        public void SetChangeDeck()
        {
            _SetInner(LogType.ChangeDeck, () =>
            {
                return BattleLogUtility.BuildTextChangeDeck();
            });
        }

        public void SetBuffAdd(int addAttack, int addLife)
        {
            _SetInner(LogType.BuffAdd, () =>
            {
                return BattleLogUtility.BuildTextBuffAdd(addAttack, addLife);
            });
        }

        public void SetBuffMultiply(int multiplyAttack, int multiplyLife)
        {
            _SetInner(LogType.BuffMultiply, () =>
            {
                return BattleLogUtility.BuildTextBuffMultiply(multiplyAttack, multiplyLife);
            });
        }

        public void SetBuffSetAttack(int setAttack)
        {
            _SetInner(LogType.BuffSetAttack, () =>
            {
                return BattleLogUtility.BuildTextBuffSetAttack(setAttack);
            });
        }

        public void SetBuffSetLife(int setLife)
        {
            _SetInner(LogType.BuffSetLife, () =>
            {
                return BattleLogUtility.BuildTextBuffSetLife(setLife);
            });
        }

        public void SetBuffInHandAdd(int addAttack, int addLife)
        {
            _SetInner(LogType.BuffInHandAdd, () =>
            {
                return BattleLogUtility.BuildTextBuffInHandAdd(addAttack, addLife);
            });
        }

        public void SetHeal(BattleCardBase healAfter)
        {
            _SetInner(LogType.Heal, () =>
            {
                return BattleLogUtility.BuildTextHeal(_card, healAfter);
            });
        }

        /// <summary>
        /// Same text as SetHeal; Heal goes on the left and HealSkill on the right.
        /// </summary>
        public void SetHealSkill(BattleCardBase healAfter)
        {
            _SetInner(LogType.HealSkill, () =>
            {
                return BattleLogUtility.BuildTextHeal(_card, healAfter);
            });
        }
        public void SetDamage(BattleCardBase damageAfter)
        {
            _SetInner(LogType.Damage, () =>
            {
                return BattleLogUtility.BuildTextDamage(_card, damageAfter);
            });
        }
        public void SetDestroy()
        {
            _SetInner(LogType.Destroy, () =>
            {
                return BattleLogUtility.BuildTextDestroy(_card);
            });
        }
        public void SetBanish()
        {
            _SetInner(LogType.Banish, () =>
            {
                return BattleLogUtility.BuildTextBanish();
            });
        }
        public void SetMetamorphose(BattleCardBase oldCard)
        {
            _SetInner(LogType.Metamorphose, () =>
            {
                return BattleLogUtility.BuildTextMetamorphose(_card, oldCard);
            });
        }
        public void SetUniteMaterial()
        {
            _SetInner(LogType.UniteMaterial, () =>
            {
                return BattleLogUtility.BuildTextUniteMaterial();
            });
        }

        public void SetAwakeBySkill()
        {
            _SetInner(LogType.AwakeBySkill, () =>
            {
                return BattleLogUtility.BuildTextAwake();
            });
        }

        /// <summary>
        /// Same text as SetAwakeBySkill; only this turn-start type is placed on the left.
        /// </summary>
        public void SetAwakeByTurnStart()
        {
            _SetInner(LogType.AwakeByTurnStart, () =>
            {
                return BattleLogUtility.BuildTextAwake();
            });
        }

        public void SetBerserkBySkill()
        {
            _SetInner(LogType.BerserkBySkill, () =>
            {
                return BattleLogUtility.BuildTextBerserk();
            });
        }

        /// <summary>
        /// Same text as SetBerserkBySkill; only this type is placed on the left.
        /// </summary>
        public void SetBerserkByWar()
        {
            _SetInner(LogType.BerserkByWar, () =>
            {
                return BattleLogUtility.BuildTextBerserk();
            });
        }

        public void SetNecromance()
        {
            _SetInner(LogType.Necromance, () =>
            {
                return BattleLogUtility.BuildTextNecromance();
            });
        }

        public void SetLose()
        {
            _SetInner(LogType.Lose, () =>
            {
                return BattleLogUtility.BuildTextLose();
            });
        }

        public void SetChangeClan(CardBasePrm.ClanType newClan)
        {
            _SetInner(LogType.ChangeClan, () =>
            {
                return BattleLogUtility.BuildTextChangeClan(newClan);
            });
        }

        public void SetChangeTribe(CardBasePrm.TribeType newTribe)
        {
            _SetInner(LogType.ChangeTribe, () =>
            {
                return BattleLogUtility.BuildTextChangeTribe(newTribe);
            });
        }
        public void SetChangePlayCount(int cnt)
        {
            _SetInner(LogType.ChangePlayCount, () =>
            {
                return BattleLogUtility.BuildTextChangePlayCount(cnt);
            });
        }

        /// <summary>
        /// val1 defaults to 0 and is passed straight through to the builder with the type and
        /// source card.
        /// </summary>
        public void SetGain(SkillGainType type, BattleCardBase gainFrom, int val1 = 0)
        {
            _SetInner(LogType.Gain, () =>
            {
                return BattleLogUtility.BuildTextGain(type, gainFrom, val1);
            });
        }

        public void SetAttachSkill(SkillBase attachedSkill)
        {
            _SetInner(LogType.AttachSkill, () =>
            {
                return BattleLogUtility.BuildTextAttachSkill(attachedSkill);
            });
        }


        /// <summary>
        /// The three timing types, WhenPlay, WhenDestroy and OtherEffect, are all placed on the
        /// left by GetPosX.
        /// </summary>
        public void SetTimingWhenPlay()
        {
            _SetInner(LogType.WhenPlay, () =>
            {
                return BattleLogUtility.BuildTextTimingWhenPlay(_card);
            });
        }

        public void SetTimingWhenDestroy()
        {
            _SetInner(LogType.WhenDestroy, () =>
            {
                return BattleLogUtility.BuildTextTimingWhenDestroy(_card);
            });
        }

        public void SetTimingOther()
        {
            _SetInner(LogType.OtherEffect, () =>
            {
                return BattleLogUtility.BuildTextTimingOther(_card);
            });
        }

        #endregion

        private void OnClickLog()
        {
            // The manager's _clickLogItem holds the one selected row. The previous row is
            // unclicked before this one replaces it, so its cursor and the detail panel close,
            // even when that row is this same item clicked again.
            if ( null != _battleLogMgr._clickLogItem)
            {
                _battleLogMgr._clickLogItem.OnUnClickLog();
            }
            // This row becomes the current one before the null-card and class-card checks, so
            // those rows also deselect the previous row but open nothing.
            _battleLogMgr._clickLogItem = this;

            if( null == _card){
                return;
            }
            if (_card.IsClass)
            {
                return;
            }

            var view = _battlePlayer.PlayerBattleView;

            // The panel is hidden before being shown again, so it reopens with this card even when
            // it was already open.
            view.HideDetailPanel();
            view.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, _card, DetailPanelControl.ShowRequest.BATTLELOG);

            _selectCursor.gameObject.SetActive(true);
            _selectTween.PlayForward();
            // The cursor sprite is matched to the card's frame type from FRAMESPRITE_SELECT,
            // regardless of side.
            _SetupFrameSelect(_card);
        }

        /// <summary>
        /// Called from another row's OnClickLog. It hides the detail panel even if this row never
        /// opened one, as with a class card.
        /// </summary>
        public void OnUnClickLog()
        {
            _battlePlayer.PlayerBattleView.HideDetailPanel();
            _selectCursor.gameObject.SetActive(false);
        }
    }

}
