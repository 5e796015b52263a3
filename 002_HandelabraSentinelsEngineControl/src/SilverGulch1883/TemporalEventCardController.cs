/*
 * One-shot card controller. Play reveals cards from its owner's deck looking for one time portal
 * card, plays it and returns the non-matching cards. It then clears the revealed zone back into
 * the deck and destroys itself. It adds no triggers, so nothing lasts after Play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class TemporalEventCardController : CardController
    {
        public TemporalEventCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
			IEnumerator e = RevealCards_PlayCard_ReturnNonMatchingCards(TurnTaker.Deck, (Card c) => c.IsTimePortal, 1, "time portal cards", true, true, false);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			
			// Cards still sitting in the revealed zone after the reveal are moved back to the
			// deck, so none are left stranded there.
			IEnumerator cleanup = CleanupRevealedCards(TurnTaker.Revealed, TurnTaker.Deck, false, true);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(cleanup);
			}
			else
			{
				GameController.ExhaustCoroutine(cleanup);
				yield return null;
			}
			
			// Self-destruction comes last, after both the reveal-and-play step and the cleanup
			// have finished.
			e = DestroyCard(Card);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
        }
    }
}
