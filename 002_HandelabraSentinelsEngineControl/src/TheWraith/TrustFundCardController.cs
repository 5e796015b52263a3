/*
 * Card effect that has the hero draw 4 cards and then choose 2 cards to discard. Both enumerators
 * are created up front, but the order in which they are run below puts the draw first.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;


namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class TrustFundCardController : CardController
    {
        //==============================================================
        // Draw 4 cards, discard 2 cards.
        //==============================================================
        public TrustFundCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            var drawEnumerator = default(IEnumerator);
            drawEnumerator = DrawCards(HeroTurnTakerController, 4);
            var discardEnumerator = default(IEnumerator);
            discardEnumerator = SelectAndDiscardCards(HeroTurnTakerController, 2);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(drawEnumerator);
                // The discard starts only after the draw has finished, so the player picks the 2
                // discards from a hand that already holds the drawn cards. With enough cards in
                // the deck, a hand of 3 goes to 7 and then to 5.
                yield return this.GameController.StartCoroutine(discardEnumerator);
            }
            else
            {
                this.GameController.ExhaustCoroutine(drawEnumerator);
                this.GameController.ExhaustCoroutine(discardEnumerator);
                yield return null;
            }
        }
    }
}
