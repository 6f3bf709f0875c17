/*
 * Draws the target cards for the side picked by the player filter, builds the draw and skill
 * animations, and records the drawn cards in the skill result. A shuffle animation is queued only
 * when the card filters select from the whole deck and the deck cannot supply the requested count.
 * When nothing was drawn and no shuffle is needed, it returns an empty effect and records nothing.
 * IsOpenOption turns the option string into the reveal flag passed to DrawCards.
 */
using System;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// スキル効果 「カードを引く」処理.
/// </summary>
public class Skill_draw : SkillBaseDraw {
    private const string CARD_OPEN = "open";
    /// <summary>
    /// Keeps the raw option string so it can be passed to DrawCards as the open flag and to the
    /// opponent's draw-to-hand animation.
    /// </summary>
    private string _option = string.Empty;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public Skill_draw(SkillParameter skillPrm, string option)
        : base(skillPrm, option) {
        _option = option;
    }

    /// <summary>
    /// スキル効果を開始する.
    /// </summary>
    public override VfxBase Start(CallParameter parameter) {
        BattlePlayerBase player;
        var vfxSeq = SequentialVfxPlayer.Create();

		var drawCards = parameter.targetCards;
		// Any player filter other than SelfBattlePlayerFilter makes the opponent draw.
		if (ApplyBattlePlayerFilter is SelfBattlePlayerFilter) {
			player = SkillPrm.selfBattlePlayer;
		}
		else {
			player = SkillPrm.opponentBattlePlayer;
		}
		
        bool isPlayer = player.IsPlayer;

        // シャッフルの時に、Vfxを出すかどうか
        // 対象の指定がすべてのカード以外の場合はシャッフルを表示しない
        bool isPlayDuffleAnime = false;
        // Any filter other than the null and all-card filters means specific cards are chosen, so
        // no shuffle animation is shown.
        if (ApplyCardFilterList.Where(f => f.GetType() != typeof(SkillNullFilter)
                                           && f.GetType() != typeof(SkillAllCardFilter)).Count() >= 1) {
            
            
            isPlayDuffleAnime = false;
        }
        else {
            // The select filter converts the options into a card count; CheckShortageDeck reports
            // whether the deck falls short of it.
            isPlayDuffleAnime = player.CheckShortageDeck(ApplySelectFilter.CalcCount(OptionValue));
        }

		var drawVfx = player.DrawCards(drawCards, parameter.skillProcessor, IsOpenOption(_option));
        // If DrawCards returns no cards and no shuffle is due, the method returns early, so
        // calledSkillResultInfo is left untouched.
        if (drawVfx.Value.Count() <= 0 && !isPlayDuffleAnime) {
            return NullVfx.GetInstance();
        }
        // スキル効果で引かれたﾊﾞﾄﾙｶｰﾄﾞの情報を保存する
        parameter.calledSkillResultInfo.drawCards = drawVfx.Value.ToArray();

        // Player-side draws use the player animation pair; opponent draws use a hand animation
        // with a 0.4 second timing value and the option string.
        if (isPlayer) {
            vfxSeq.Register(new PlayerDrawCardVfx(drawCards));
            vfxSeq.Register(new PlayerEndDrawVfx(drawCards));
        }
        else {
            vfxSeq.Register(new OpponentDrawCardVfx(drawCards));
            vfxSeq.Register(new OpponentDrawCardToHandVfx(drawCards, 0.4f, _option));
        }


        // スキルエフェクト
        var vfxSeq1 = SequentialVfxPlayer.Create();
        // Can-play highlights on the drawn cards are hidden first, before the draw animation moves
        // them.
        vfxSeq1.Register(InstantVfx.Create(() =>
        {
            foreach (var card in drawCards) {
                card.BattleCardView.HideCanPlayEffect();
            }
        }));
        vfxSeq1.Register(drawVfx.Vfx);
        // The deck adjustment always targets the skill owner's deck, even when the opponent is the
        // one drawing.
        vfxSeq1.Register(new DeckChangeVfx(SkillPrm.selfBattlePlayer));  // ﾃﾞｯｷのﾊﾞﾄﾙｶｰﾄﾞの位置を調整する
        vfxSeq1.Register(CreateSkillEffect(SkillPrm.resourceMgr, drawCards));
        vfxSeq1.Register(vfxSeq);  // NOTE:  後から登録しないと、ｴﾌｪｸﾄ再生中に抜けてしまうケースがある

        // シャッフルモーションの追加
        if (isPlayDuffleAnime) {
            vfxSeq1.Register(player.SendShortageDeck());
        }

        // Hand playability is refreshed last, after every animation queued above.
        vfxSeq1.Register(InstantVfx.Create(() => player.UpdateHandCardsPlayability(false)));

        if (!SkillPrm.ownerCard.SelfBattlePlayer._battleMgr.IsVirtualBattle) {
            // Only drawn cards that are now in hand are logged.
            BattleLogManager.GetInstance().AddLogSkillDrawCard(drawCards.Where(s => s.IsInHand).ToList(), this);
        }

        return vfxSeq1;
    }

    /// <summary>
    /// Returns true only when the option string exactly equals "open"; any other value, the empty
    /// string included, gives false.
    /// </summary>
    public static bool IsOpenOption(string option)
    {
        if(option == CARD_OPEN)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
