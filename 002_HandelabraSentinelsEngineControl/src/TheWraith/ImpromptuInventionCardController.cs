/*
 * Runs Impromptu Invention's three steps in order. The hero draws a card, then the player picks an
 * equipment card from their deck and moves it to play or to hand, then optionally plays a card
 * from hand. Each step is built and fully run before the next one is built, either started as a
 * Unity coroutine or exhausted synchronously.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;


namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class ImpromptuInventionCardController : CardController
    {
        //==============================================================
        // Draw a card. Search your deck for an equipment card and put it
        // into play or into your hand. You may play a card.
        //==============================================================
        public ImpromptuInventionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            var drawSummary = default(IEnumerator);
            drawSummary = DrawCard(null, false);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(drawSummary);
            }
            else
            {
                this.GameController.ExhaustCoroutine(drawSummary);
            }
            var getEquipped = default(IEnumerator);
            // The destination array offers exactly two choices, this hero's play area first and
            // its hand second, and the criteria pass only cards whose IsEquipment is true.
            getEquipped = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, TurnTaker.Deck, new LinqCardCriteria(card => card.IsEquipment, () => "equipment", true, false), new MoveCardDestination[] { new MoveCardDestination(TurnTaker.PlayArea, false), new MoveCardDestination(TurnTaker.ToHero().Hand, false) }, true, true, true, false, false, null);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(getEquipped);
            }
            else
            {
                this.GameController.ExhaustCoroutine(getEquipped);
            }
            var playCard = default(IEnumerator);
            playCard = SelectAndPlayCardFromHand(HeroTurnTakerController, true);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(playCard);
            }
            else
            {
                this.GameController.ExhaustCoroutine(playCard);
                // In synchronous mode all three steps already finished inside ExhaustCoroutine, so
                // this null is the only value the caller receives.
                yield return null;
            }
        }
    }
}
