/*
 * Plays underboss cards out of this turn taker's trash when the card is played.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System.Collections;
	using System.Collections.Generic;
	using Handelabra.Sentinels.Engine.Model;

	public class PrisonBreakCardController : CardController
    {
        public PrisonBreakCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            
        }

        public override IEnumerator Play()
        {
            // Only cards in TurnTaker.Trash that satisfy IsUnderboss qualify; the label
            // "underboss" is the text the engine uses to describe this criterion.
            IEnumerator e = PlayCardsFromLocation(TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsUnderboss, "underboss", true), true, true);

            // Outside Unity the play is exhausted synchronously before Play ends.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
            }
        }
    }
}
