using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
    public class TomeOfElderMagicCardController : CardController
    {
        public TomeOfElderMagicCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // "([show # of spells in deck] in Deck)"
            SpecialStringMaker.ShowNumberOfCardsAtLocation(base.TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsSpell, "spell", true));
        }

        /// <summary>
        /// Power: reveal from the deck until one spell turns up, put that one into play, and
        /// shuffle the other revealed cards back.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            // "Reveal cards from the top of your deck until a spell is revealed.
            // Put it into play and shuffle the other revealed cards into your deck."
            IEnumerator coroutine = RevealCards_MoveMatching_ReturnNonMatchingCards(base.TurnTaker.Deck, false, false, true, (Card c) => c.IsSpell, 1, "spell", true, false, RevealedCardDisplay.ShowMatchingCards);

            // Only one of the two branches drives the reveal, so it runs once either way.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
