/*
 * Builds the localized lines of the battle log. Each Build method picks a SystemText key and fills
 * it with card names, counts, or values derived from before and after snapshots of a card. Most
 * methods read no shared state. BuildTextGain, BuildTextCantAttack and BuildAttachSkillText look
 * up tables that only SetupStatic fills, so SetupStatic must run first. It is guarded by a flag,
 * so repeated calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogUtility
	{
		// GainType毎にログ用のGain文言を返す処理
		private delegate string FuncGetGainText(BattleCardBase gainFrom, int val1);
		/// <summary>
		/// BuildTextGain indexes this table directly, so a SkillGainType with no entry throws
		/// KeyNotFoundException.
		/// </summary>
		private static Dictionary<SkillGainType, FuncGetGainText> _gainTextFunc;

		// 攻撃制限の種類毎にログ用文言を返す処理
		private delegate string FuncGetCantAttackText();
		/// <summary>
		/// BuildTextCantAttack indexes this table directly, so every CantAttackType it receives
		/// needs an entry.
		/// </summary>
		private static Dictionary<CantAttackType, FuncGetCantAttackText> _cantAttackTextFunc;

		// 付与しているスキルの種類毎にログ用文言を返すクラス
		private static Dictionary<System.Type, BattleLogTextBuilderAttachSkill> _attachSkillTextFunc;

		// ====== SetupStatic(静的要素の初期化) ==========================
		private static bool _isInitializedStatic = false;
		/// <summary>
		/// Must run before any gain, attack-restriction or attached-skill text is built, or those
		/// lookups hit null dictionaries.
		/// </summary>
		public static void SetupStatic()
		{
			if (_isInitializedStatic == true)
				return;

			//ギフトごとのログ文言を格納
			_gainTextFunc = new Dictionary<SkillGainType, FuncGetGainText>(23);
			// The Null type maps to an empty phrase, so BuildTextGain still wraps it in its outer
			// text.
			_gainTextFunc.Add(SkillGainType.Null, (BattleCardBase from, int val1) =>
			{
				return string.Empty;
			});
			_gainTextFunc.Add(SkillGainType.Drain, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0006");
			});
			_gainTextFunc.Add(SkillGainType.Guard, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0007");
			});
			_gainTextFunc.Add(SkillGainType.IgnoreGuard, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0008");
			});
			_gainTextFunc.Add(SkillGainType.Killer, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0009");
			});
			_gainTextFunc.Add(SkillGainType.NotBeAttacked, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0010");
			});
			_gainTextFunc.Add(SkillGainType.Quick, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0011");
			});
			_gainTextFunc.Add(SkillGainType.Rush, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0012");
			});
			_gainTextFunc.Add(SkillGainType.Sneak, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0013");
			});
			_gainTextFunc.Add(SkillGainType.AddDamage, (BattleCardBase from, int val1) =>
			{
				// With the format +#;-#;+0, 3 becomes "+3", -2 becomes "-2" and 0 becomes "+0".
				return Data.SystemText.Get("BattleLog_0014", (val1).ToString("+#;-#;+0"));
			});
			_gainTextFunc.Add(SkillGainType.ShieldAll, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0015");
			});
			_gainTextFunc.Add(SkillGainType.ShieldSkill, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0016");
			});
			_gainTextFunc.Add(SkillGainType.Untouchable, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0017");
			});
			_gainTextFunc.Add(SkillGainType.AttackCount, (BattleCardBase from, int val1) =>
			{
				// Plain number with no sign, unlike AddDamage.
				return Data.SystemText.Get("BattleLog_0018", "" + val1);
			});
			_gainTextFunc.Add(SkillGainType.RemoveByDestroy, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0019");
			});
			_gainTextFunc.Add(SkillGainType.Indestructible, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0020");
			});
			_gainTextFunc.Add(SkillGainType.CantActivateFanfare, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0070");
			});
			_gainTextFunc.Add(SkillGainType.DontConsumeNecromance, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0071");
			});
			_gainTextFunc.Add(SkillGainType.ForceAttack, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0072");
			});
			_gainTextFunc.Add(SkillGainType.ForceSkillTarget, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0073");
			});
			_gainTextFunc.Add(SkillGainType.Independent, (BattleCardBase from, int val1) =>
			{
				return Data.SystemText.Get("BattleLog_0074");
			});
			_gainTextFunc.Add(SkillGainType.DamageMaxClipping, (BattleCardBase from, int val1) => {
				// Two values are passed: val1 + 1 and val1 itself, so val1 = 3 fills "4" and "3".
				return Data.SystemText.Get("BattleLog_0045", (val1 + 1).ToString(), (val1).ToString());
				});

			_gainTextFunc.Add(SkillGainType.TurnStartFixedPP, (BattleCardBase from, int val1)=> {
				return Data.SystemText.Get("BattleLog_0098");
			});

			//攻撃制限時のログ文言
			_cantAttackTextFunc = new Dictionary<CantAttackType, FuncGetCantAttackText>(4);
			_cantAttackTextFunc.Add(CantAttackType.Null, () =>
			{
				return string.Empty;
			});
			_cantAttackTextFunc.Add(CantAttackType.All, () =>
			{
				return Data.SystemText.Get("BattleLog_0021");
			});
			_cantAttackTextFunc.Add(CantAttackType.Class, () =>
			{
				return Data.SystemText.Get("BattleLog_0022");
			});
			_cantAttackTextFunc.Add(CantAttackType.NotHasGuard, () =>
			{
				return Data.SystemText.Get("BattleLog_0023");
			});

			//付与スキルのログ文言
			_attachSkillTextFunc = new Dictionary<System.Type, BattleLogTextBuilderAttachSkill>();
			_attachSkillTextFunc.Add(typeof(Skill_summon_token), new BattleLogTextBuilderAttachSummonToken());
			_attachSkillTextFunc.Add(typeof(Skill_summon_card),	new BattleLogTextBuilderAttachSummonCard());
			_attachSkillTextFunc.Add(typeof(Skill_destroy),	new BattleLogTextBuilderAttachDestroy());
			_attachSkillTextFunc.Add(typeof(Skill_return_card),new BattleLogTextBuilderAttachReturnCard());
			_attachSkillTextFunc.Add(typeof(Skill_draw),new BattleLogTextBuilderAttachDraw());
			_attachSkillTextFunc.Add(typeof(Skill_cost_change),new BattleLogTextBuilderAttachCostChange());
			_attachSkillTextFunc.Add(typeof(Skill_banish), new BattleLogTextBuilderAttachBanish());
			_attachSkillTextFunc.Add(typeof(Skill_damage), new BattleLogTextBuilderAttachDamage());
			_attachSkillTextFunc.Add(typeof(Skill_powerup), new BattleLogTextBuilderAttachPowerUp());
			_attachSkillTextFunc.Add(typeof(Skill_discard), new BattleLogTextBuilderAttachDiscard());
			_attachSkillTextFunc.Add(typeof(Skill_attach_skill), new BattleLogTextBuilderAttachAttachSkill());

			// Set only after every table is filled, so if an Add throws, the next call rebuilds
			// all three tables from scratch.
			_isInitializedStatic = true;
		}

		/// <summary>
		/// Class cards show a player-side or enemy-side label instead of a card name.
		/// </summary>
		public static string GetCardName(BattleCardBase card)
		{
			if (card.IsClass)
			{
				return Data.SystemText.Get((card.IsPlayer) ? "BattleLog_0003" : "BattleLog_0004");
			}
			else
			{
				return card.BaseParameter.CardName;
			}
		}

		/// <summary>
		/// A class card is never reported as dead, even when IsDead is true.
		/// </summary>
		public static bool IsAddLogDeath(BattleCardBase card)
		{
			if (card.IsDead == false)
				return false;

			if (card.IsClass)
				return false;

			return true;
		}

		public static string BuildTextTurn(bool isSelfTurn)
		{
			return Data.SystemText.Get((isSelfTurn) ? "BattleLog_0001" : "BattleLog_0002");
		}

		public static string BuildTextMulliganChanged(int changedNum)
		{
			// Zero exchanged cards gets its own key rather than a count of 0.
			if (changedNum == 0)
			{
				return Data.SystemText.Get("BattleLog_0079");
			}

			return Data.SystemText.Get("BattleLog_0080", changedNum.ToString());
		}

		public static string BuildTextPlay(BattleCardBase card)
		{
			// Spells and other cards use different keys, with the same name argument.
			if( card.IsSpell )
				return Data.SystemText.Get("BattleLog_0024", GetCardName(card) );
			else
				return Data.SystemText.Get("BattleLog_0025", GetCardName(card));
		}

		/// <summary>
		/// The damage is the life of the before snapshot minus the after snapshot: 5 then 2 gives
		/// "3". The name comes from the after snapshot, and a destroy suffix is appended if that
		/// card died.
		/// </summary>
		public static string BuildTextAttack(BattleCardBase attackBefore, BattleCardBase attackAfter)
		{
			return Data.SystemText.Get("BattleLog_0026", GetCardName(attackAfter),
				(attackBefore.Life - attackAfter.Life).ToString(),
				_BuildAttackDestroyText(attackAfter)
			);
		}

		/// <summary>
		/// Same arithmetic and suffix as BuildTextAttack, under a different key.
		/// </summary>
		public static string BuildTextAttackCounter(BattleCardBase attackBefore, BattleCardBase attackAfter)
		{
			return Data.SystemText.Get("BattleLog_0027", GetCardName(attackAfter),
				(attackBefore.Life - attackAfter.Life).ToString(),
				_BuildAttackDestroyText(attackAfter)
			);
		}

		private static string _BuildAttackDestroyText(BattleCardBase attackedCard)
		{
			if (IsAddLogDeath(attackedCard))
			{
				// The separator is added here, so when the card survives the attack text ends with
				// no trailing slash.
				return " / " + Data.SystemText.Get("BattleLog_0029");
			}

			return string.Empty;
		}

		public static string BuildTextDrawCard(List<BattleCardBase> drawCards)
		{
			// Only the number of drawn cards is logged, not their names.
			return Data.SystemText.Get("BattleLog_0030", drawCards.Count.ToString());
		}

		public static string BuildTextDrawToken(BattleCardBase drawCard)
		{
			return Data.SystemText.Get("BattleLog_0031", GetCardName(drawCard));
		}

		public static string BuildTextReturnCard()
		{
			return Data.SystemText.Get("BattleLog_0032");
		}

		public static string BuildTextDiscardCardNum(List<BattleCardBase> discardCards)
		{
			return Data.SystemText.Get("BattleLog_0033", discardCards.Count.ToString());
		}

		public static string BuildTextDiscardCard(BattleCardBase discardCard)
		{
			return Data.SystemText.Get("BattleLog_0034", GetCardName(discardCard));
		}

		public static string BuildTextBanishHandCardNum(List<BattleCardBase> banishHandCards)
		{
			return Data.SystemText.Get("BattleLog_0076", banishHandCards.Count.ToString());
		}

		public static string BuildTextBanishDeckCardNum(List<BattleCardBase> banishDeckCards)
		{
			return Data.SystemText.Get("BattleLog_0084", banishDeckCards.Count.ToString());
		}

		public static string BuildTextBanishHandCard(BattleCardBase banishHandCard)
		{
			return Data.SystemText.Get("BattleLog_0075", GetCardName(banishHandCard));
		}

		public static string BuildTextChangeCemetery(int num)
		{
			// Signed format, so a change of 0 prints as "+0".
			return Data.SystemText.Get("BattleLog_0035", num.ToString("+#;-#;+0"));
		}

		public static string BuildTextChangeChantCount(int num)
		{
			return Data.SystemText.Get("BattleLog_0036", num.ToString("+#;-#;+0"));
		}

		public static string BuildTextChangePP(int num)
		{
			return Data.SystemText.Get("BattleLog_0037", num.ToString("+#;-#;+0"));
		}

		public static string BuildTextEP(int ep)
		{
			// Unsigned, unlike the PP and cemetery changes above.
			return Data.SystemText.Get("BattleLog_0038", ep.ToString());
		}

		public static string BuildTextEvolve()
		{
			return Data.SystemText.Get("BattleLog_0039");
		}

		private static void GetBuffValueStringFormatted(int addAttack, int addLife, ref string retAttack, ref string retLife)
		{
			// The format follows the sign of the sum, which only matters for zero. (2, 0) gives
			// "+2" and "+0", (-2, 0) gives "-2" and "-0", and (3, -1) sums to 2 and gives "+3" and
			// "-1".
			string formatStr = ((addAttack + addLife) >= 0) ? "+#;-#;+0" : "+#;-#;-0";

			retAttack = addAttack.ToString(formatStr);
			retLife = addLife.ToString(formatStr);
		}

		public static string BuildTextBuffInHandAdd(int addAttack, int addLife)
		{
			// The ref outputs need initial values; GetBuffValueStringFormatted overwrites both.
			string showAdd_Attack = string.Empty;
			string showAdd_Life = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref showAdd_Attack, ref showAdd_Life);

			return Data.SystemText.Get("BattleLog_0086", showAdd_Attack, showAdd_Life);
		}

		public static string BuildTextBuffAdd(int addAttack, int addLife)
		{
			string showAdd_Attack = string.Empty;
			string showAdd_Life = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref showAdd_Attack, ref showAdd_Life);

			return Data.SystemText.Get("BattleLog_0040", showAdd_Attack, showAdd_Life);
		}

		public static string BuildTextBuffMultiply(int multiplyAttack, int multiplyLife)
		{
			// Multipliers are printed unsigned, unlike the additive buffs.
			return Data.SystemText.Get("BattleLog_0041", multiplyAttack.ToString(), multiplyLife.ToString());
		}

		public static string BuildTextBuffSetAttack(int setAttack)
		{
			return Data.SystemText.Get("BattleLog_0042", setAttack.ToString());
		}

		public static string BuildTextBuffSetLife(int setLife)
		{
			return Data.SystemText.Get("BattleLog_0043", setLife.ToString());
		}

		public static string BuildTextDamageCut(int cutAmount)
		{
			return Data.SystemText.Get("BattleLog_0044",cutAmount.ToString());
		}

		public static string BuildTextHeal(BattleCardBase healBefore, BattleCardBase healAfter)
		{
			// Healed amount is life after minus life before, so 3 then 7 gives "4". The healed
			// card is not named.
			return Data.SystemText.Get("BattleLog_0046", (healAfter.Life - healBefore.Life).ToString());
		}

		public static string BuildTextDamage(BattleCardBase damageBefore, BattleCardBase damageAfter)
		{
			// Unlike the attack text, the name is taken from the before snapshot.
			return Data.SystemText.Get("BattleLog_0047",
				GetCardName(damageBefore),
				(damageBefore.Life - damageAfter.Life).ToString()
			);
		}

		public static string BuildTextDestroy(BattleCardBase destroyedCard)
		{
			return Data.SystemText.Get("BattleLog_0048");
		}

		public static string BuildTextBanish()
		{
			return Data.SystemText.Get("BattleLog_0049");
		}

		public static string BuildTextMetamorphose(BattleCardBase newCard, BattleCardBase oldCard)
		{
			// The old card's name comes first and the new card's name second.
			return Data.SystemText.Get("BattleLog_0050", GetCardName(oldCard), GetCardName(newCard));
		}

		public static string BuildTextUniteMaterial()
		{
			return Data.SystemText.Get("BattleLog_0051");
		}

		public static string BuildTextAwake()
		{
			return Data.SystemText.Get("BattleLog_0052");
		}

		public static string BuildTextBerserk()
		{
			return Data.SystemText.Get("BattleLog_0053");
		}

		public static string BuildTextNecromance()
		{
			return Data.SystemText.Get("BattleLog_0054");
		}

		public static string BuildTextLose()
		{
			return Data.SystemText.Get("BattleLog_0085");
		}

		public static string BuildTextChangeClan(CardBasePrm.ClanType newClan)
		{
			// The clan display name is fetched through the data manager by the enum's integer
			// value.
			string newClanTrainName = GameMgr.GetIns().GetDataMgrIns().GetClanNameByKey((int)newClan);
			return Data.SystemText.Get("BattleLog_0087", newClanTrainName);
		}

		public static string BuildTextChangeTribe(CardBasePrm.TribeType newTribe)
		{
			// Same lookup as the clan text, using the tribe table.
			string newTribeTrainName = GameMgr.GetIns().GetDataMgrIns().GetTribeNameByKey((int)newTribe);
			return Data.SystemText.Get("BattleLog_0088", newTribeTrainName);
		}

		public static string BuildTextChangePlayCount(int cnt)
		{
			// Signed format, so an unchanged count prints as "+0".
			return Data.SystemText.Get("BattleLog_0096", cnt.ToString("+#;-#;+0"));
		}

		public static string BuildTextTimingWhenPlay(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0055", GetCardName(card));
		}

		public static string BuildTextTimingWhenDestroy(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0056", GetCardName(card));
		}

		public static string BuildTextTimingOther(BattleCardBase card)
		{
			return Data.SystemText.Get("BattleLog_0057", GetCardName(card));
		}

		public static string BuildTextGain(SkillGainType type, BattleCardBase gainFrom, int val1 = 0)
		{
			// Two-stage text: the per-type phrase from the table is wrapped in the shared
			// BattleLog_0005 template.
			return Data.SystemText.Get( "BattleLog_0005", _gainTextFunc[type].Invoke(gainFrom, val1) );
		}

		public static string BuildTextCantAttack(CantAttackType type)
		{
			// Unlike BuildTextGain, the phrase is returned without the outer template, and the
			// Null type gives an empty string.
			return _cantAttackTextFunc[type].Invoke();
		}

		public static string BuildTextAttackCountRecovery()
		{
			return Data.SystemText.Get("BattleLog_0077");
		}

		public static string BuildTextChangeDeck()
		{
			return Data.SystemText.Get("BattleLog_0078");
		}

		public static string BuildTextAttachSkill(SkillBase attachedSkill)
		{
			// Shares the BattleLog_0005 template with BuildTextGain, so an unregistered skill type
			// yields that template wrapped around an empty phrase.
			return Data.SystemText.Get("BattleLog_0005", BuildAttachSkillText(attachedSkill) );
		}

		public static string BuildAttachSkillText(SkillBase attachedSkill)
		{
			BattleLogTextBuilderAttachSkill textBuilder = null;
			// Only exact type matches are found, and an unmatched skill falls through to an empty
			// string instead of throwing.
			if (_attachSkillTextFunc.TryGetValue(attachedSkill.GetType(), out textBuilder))
			{
				return textBuilder.BuildTextAttachSkill(attachedSkill);
			}

			return string.Empty;
		}
	}
}
