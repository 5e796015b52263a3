/*
 * This card reveals cards from its turn taker's deck until one victim card is found and plays it.
 * It protects itself and the cards stored under it from destruction. Victim cards are placed under
 * it, and after its owner's character card flips, that character takes toxic damage scaled by how
 * many victims were saved.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
	public class SafeHouseCardController : CardController
	{
		public SafeHouseCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// Shows how many cards are under this card, which sets the damage dealt when the
			// character flips.
			base.SpecialStringMaker.ShowNumberOfCardsUnderCard(this.Card, null);
		}

        public override IEnumerator Play()
        {
            // Reveals cards until one victim card is found and plays it; the other revealed cards
            // go back to the deck.
            IEnumerator revealEnumerator = base.RevealCards_PlayCard_ReturnNonMatchingCards(base.TurnTaker.Deck, delegate (Card c) {
                return c.IsVictim;
            }, 1, "victim cards", false, true, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(revealEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(revealEnumerator);
                yield return null;
            }
            yield break;
        }

        public override void AddTriggers()
        {
            // The flip damage is registered only when the character card is not a promo card.
            if (!this.CharacterCard.IsPromoCard)
            {
                base.AddTrigger<FlipCardAction>((FlipCardAction flip) => flip.CardToFlip.Card == this.CharacterCard, new Func<FlipCardAction, IEnumerator>(this.DealSelfDamageResponse), TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
            }
        }

        private IEnumerator DealSelfDamageResponse(FlipCardAction flip)
        {
            // Each card under this card adds 5 damage: two saved victims mean 10 toxic damage, and
            // none means 0.
            int X = this.Card.UnderLocation.Cards.Count<Card>() * 5;
            IEnumerator damageEnumerator = base.DealDamage(this.CharacterCard, this.CharacterCard, X, DamageType.Toxic, false, false, false, null, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damageEnumerator);
                yield return null;
            }
            yield break;
        }

        public override bool IsCardIndestructible(Card card)
		{
			// Covers this card and every card in its under location, so saved victims can't be
			// destroyed while stored there.
			return card == this.Card || card.Location == this.Card.UnderLocation;
		}
    }
}
