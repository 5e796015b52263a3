/*
 * Card logic that, when played, ties its owner's use-power phase this turn to that owner's gun
 * cards in play. It first counts those guns and sends a high-priority warning if there are none.
 * It then passes gun criteria to SetPhaseActionCountThisTurn for the UsePower phase. Each step
 * either starts its coroutine through the engine or runs it to completion, depending on
 * UseUnityCoroutines.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
	public class UnloadCardController : CardController
	{
		public UnloadCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
            // "[b]Special String:[/b] There {are|is} {NumberOfGuns} {Gun|Guns} in play."
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsGun, "gun", true, false), null, null);
		}

		public override IEnumerator Play()
		{
            // If there are no Gun cards in play, warn that no powers may be usable this turn.
            if(GetNumberOfGunsInPlay() == 0)
            {
                IEnumerator message = SendMessage("There are no gun cards in play, so " + TurnTaker.Name + " may not be able to use any powers this turn.", Priority.High, null, false);
                // Unity mode yields the started coroutine. Otherwise the message is exhausted
                // synchronously and null is yielded, so Play stays an iterator either way.
                if (this.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }

			// Matches this turn taker's own cards with the "gun" keyword that are in play and not
			// under another card.
			CardCriteria cc = new CardCriteria();
			cc.OwnedBy = this.TurnTaker;
			cc.HasAnyOfTheseKeywords = new List<string> { "gun" };
			cc.IsInPlayAndNotUnderCard = true;
            IEnumerator usePower = this.SetPhaseActionCountThisTurn(this.TurnTaker, Phase.UsePower, cc);
            if (this.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(usePower);
            }
            else
            {
                base.GameController.ExhaustCoroutine(usePower);
                yield return null;
            }
		}

        /// <summary>
        /// Counts in-play cards not under another card, flagged IsGun and owned by this turn taker;
        /// zero triggers the warning.
        /// </summary>
        private int GetNumberOfGunsInPlay()
        {
            return (from c in base.GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsGun && c.Owner == TurnTaker, true)
                 select c).Count<Card>();
        }
	}
}
