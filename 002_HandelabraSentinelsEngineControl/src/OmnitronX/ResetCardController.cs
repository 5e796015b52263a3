/*
 * Played as a one-shot. The owner's trash is shuffled into its deck, then a card is drawn for the
 * hero turn taker, then the decision maker plays a card from hand. The coroutines are created
 * first and started in that order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class ResetCardController : CardController
    {
        public ResetCardController(Model.Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //Shuffle the trash back into the deck.
            IEnumerator shuffle = this.ShuffleTrashIntoDeck(base.TurnTaker);

            //draw a card.
            IEnumerator draw = this.DrawCard(base.HeroTurnTaker, true);

            //Play a card.
            IEnumerator play = this.SelectAndPlayCardFromHand(this.DecisionMaker, true, null, null, false, null);

            // Order matters here: the shuffle finishes before the draw, so the drawn card can come
            // from cards just returned from the trash.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(shuffle);
                yield return base.GameController.StartCoroutine(draw);
                yield return base.GameController.StartCoroutine(play);
            }
            else
            {
                base.GameController.ExhaustCoroutine(shuffle);
                base.GameController.ExhaustCoroutine(draw);
                base.GameController.ExhaustCoroutine(play);
                yield return null;
            }

            yield break;
        }
    }
}
