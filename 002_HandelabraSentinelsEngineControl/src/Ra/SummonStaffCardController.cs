/*
 * Runs three steps in order for the hero who owns this card: search for the card identified as the
 * Staff of Ra and shuffle afterwards, draw a card, then select a card from hand to play. Each step
 * is a coroutine that is either handed to Unity or run to completion synchronously before the next
 * one begins.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
    public class SummonStaffCardController : CardController
    {
        public SummonStaffCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Matched against Card.Identifier, so it must equal the identifier string exactly, not the
        /// display name given in the criteria.
        /// </summary>
        private string THE_STAFF_OF_RA_IDENTIFIER = "TheStaffOfRa";

        public override IEnumerator Play()
        {
            IEnumerator e = this.SearchForCards(this.HeroTurnTakerController, true, false, 1, 1, new LinqCardCriteria((Card c) => c.Identifier == THE_STAFF_OF_RA_IDENTIFIER, "Staff of Ra"), false, true, shuffleAfterwards: true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            // Draw a card. You may play a card.
            IEnumerator drawE = DrawCard(this.HeroTurnTakerController.HeroTurnTaker, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(drawE);
            }
            else
            {
                GameController.ExhaustCoroutine(drawE);
                yield return null;
            }

            // Runs only after the draw has completed, so the freshly drawn card is already in hand
            // and can be chosen.
            IEnumerator playE = this.SelectAndPlayCardFromHand(this.HeroTurnTakerController, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playE);
            }
            else
            {
                GameController.ExhaustCoroutine(playE);
                yield return null;
            }

            yield break;
        }
    }
}
