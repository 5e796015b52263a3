/*
 * Yes/no decision about one specific card, created without requiring a unanimous answer. When the
 * decision redirects damage, it can also report whether one card affects another.
 */
using Handelabra.Sentinels.Engine.Model;
using System;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class YesNoCardDecision : YesNoDecision
    {
        public YesNoCardDecision(GameController gameController, HeroTurnTakerController hero, SelectionType type, Card card, GameAction action = null, CardSource cardSource = null) : base(gameController, hero, type, false, action, cardSource)
        {
            Card = card;
        }

        public Card Card { get; private set; }

        public override string ToString()
        {
            return String.Format("[YesNoCardDecision: DecisionMaker={0}, Card={1}, SelectionType={2}]", HeroTurnTakerController, Card.Title, SelectionType);
        }

        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            // Returns null unless this is a redirect-damage decision with a card source and a
            // DealDamageAction. In that case it returns true only when the first predicate matches
            // the source card and the second matches the damage source or target, and false
            // otherwise.
            if (this.CardSource != null && this.SelectionType == SelectionType.RedirectDamage && this.GameAction != null && this.GameAction is DealDamageAction)
            {
                DealDamageAction dda = this.GameAction as DealDamageAction;
                if (first(this.CardSource.Card))
                {
                    if (second(dda.DamageSource) || second(dda.Target))
                    {
                        return true;
                    }
                }
                return false;
            }
            return null;
        }
    }
}
