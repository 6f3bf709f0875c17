/*
 * Plays a class-change effect on a card: a particle effect tinted with the new clan's color, with
 * its sound, followed by a 0.3 second wait. The constructor registers three steps in order. The
 * first loads the effect and stores the loaded object in a captured local. The second recolors and
 * plays that object at the card view. Opponent cards in hand, and a clan of NONE, return before
 * anything is registered, which leaves an empty sequence.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class ChangeAffiliationVfx : SequentialVfxPlayer
{
    private readonly BattleCardView _view;

    public ChangeAffiliationVfx(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
    {
        GameObject effectGameObject = null;
        _view = card.BattleCardView;

        // 敵手札の場合何もしない
        if (!card.IsPlayer && card.IsInHand)
        {
            return;
        }

        // フレームがあるカード以外は演出しない
        if (clan==CardBasePrm.ClanType.NONE)
        {
            return;
        }

        // The load step's callback fills effectGameObject, which the next step's lambda reads when
        // it runs, so this step must be registered before the play step.
        Register(new WaitLoadEffectAndSetSeVfx("cmn_card_classchange_1", "se_cmn_card_classchange_1", (e) => effectGameObject = e));
        Register(new PlayEffectAndSeVfx(() => 
            {
                effectGameObject.GetComponent<Effect>().ChangeParticleColor(GetClanColor(clan));
                return effectGameObject;
            },
            _view.Transform)
        );
        Register(WaitVfx.Create(0.3f));
    }

    /// <summary>
    /// Wraps a single particle recolor in an instant step so it can be queued like any other
    /// effect.
    /// </summary>
    private VfxBase ChangeEffectColor(Effect effect, Color color)
    {
        return InstantVfx.Create(() => effect.ChangeParticleColor(color));
    }

    private Color GetClanColor(CardBasePrm.ClanType clan)
    {
        // ALL and any clan not listed fall back to white; for example, ROYAL gives (1, 0.9, 0.5).
        switch (clan)
        {
            case CardBasePrm.ClanType.ALL:      return Color.white;
            case CardBasePrm.ClanType.MIN:      return new Color(0.2f, 1f, 0.8f);
            case CardBasePrm.ClanType.ROYAL:    return new Color(1f, 0.9f, 0.5f);
            case CardBasePrm.ClanType.WITCH:    return new Color(0.7f, 0.5f, 1f);
            case CardBasePrm.ClanType.DRAGON:   return new Color(1f, 0.5f, 0f);
            case CardBasePrm.ClanType.NECRO:    return new Color(0.5f, 0.4f, 1f);
            case CardBasePrm.ClanType.VAMPIRE:  return new Color(1f, 0.2f, 0.2f);
            case CardBasePrm.ClanType.BISHOP:   return new Color(0.5f, 0.7f, 1f);
            default:                            return Color.white;
        }
    }
}
