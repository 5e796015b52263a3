/*
 * Plays a card that first tries to bring relic or cultist cards out of its owner's trash and then
 * plays the top card of the villain deck. The trash is counted first, so an empty trash produces a
 * low-priority message instead of a reveal. The final play happens on both paths. Each step
 * finishes before the next one begins, whether Unity drives the coroutines or ExhaustCoroutine
 * runs them inline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
	public class VastFollowingCardController : CardController
	{
        public VastFollowingCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Counts the cards whose location is this turn taker's trash; only zero versus nonzero
            // matters below.
            int trashNum = base.FindCardsWhere((Card c) => c.Location == base.TurnTaker.Trash).Count<Card>();
            if (trashNum > 0)
            {
                // H is the count passed to the reveal helper, and the criterion accepts any card
                // that is a relic or a cultist.
                IEnumerator coroutine = base.RevealCards_PutSomeIntoPlay_DiscardRemaining(base.TurnTaker.Trash, new int?(H), new LinqCardCriteria((Card c) => c.IsRelic || c.IsCultist, "relic or cultist"), true, null, null, null, false, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            else
            {
                IEnumerator coroutine = base.SendMessage("There are no cards in GloomWeaver's trash to reveal.", Priority.Low, null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            // Runs after either branch, so the villain deck still plays a card even when the trash
            // was empty.
            IEnumerator play = this.PlayTheTopCardOfTheVillainDeckResponse(null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(play);
            }
            else
            {
                base.GameController.ExhaustCoroutine(play);
                yield return null;
            }
            yield break;
        }
    }
}
