/*
 * At the end of its own turn this card hands H and a trial-card filter to the reveal helper for
 * its turn taker's deck. If that deck is empty it posts a message instead. The status line counts
 * the trial cards still in that deck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class UrsheCardController : CardController
    {
        public UrsheCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            this.SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsTrial, "trial"));
        }

        public override void AddTriggers()
        {
            this.AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(PlayTrialCardsResponse), TriggerType.PlayCard);
        }

        private IEnumerator PlayTrialCardsResponse(PhaseChangeAction p)
        {
            // The deck is counted first so that an empty deck produces an explanatory message
            // rather than a reveal with nothing in it.
            int deckNum = this.TurnTaker.Deck.Cards.Count();
            if (deckNum > 0)
            {
                // H and the trial criterion go to the helper together with true. Which cards are
                // revealed, played and discarded is decided inside the helper.
                IEnumerator routine = this.RevealCards_PutSomeIntoPlay_DiscardRemaining(this.TurnTaker.Deck, H, new LinqCardCriteria((Card c) => c.IsTrial, "trial"), true);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(routine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(routine);
                }
            }
            else
            {
                IEnumerator routine = this.SendMessage("There are no cards in the environment deck to reveal.");
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(routine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(routine);
                }
            }
            yield break;
        }
    }
}
