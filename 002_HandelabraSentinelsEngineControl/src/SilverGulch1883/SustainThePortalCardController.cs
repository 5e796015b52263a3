/*
 * Card controller whose Play asks a hero to discard a card. Only if a card was actually selected
 * does it also discard the top card of this card's own deck. At the end of its owner's turn, it
 * deals 2 energy damage to every target and then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class SustainThePortalCardController : CardController
    {
        public SustainThePortalCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
			// Holds the decisions made during the discard prompt, so their outcome can be checked
			// after the coroutine has run.
			List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
			
			IEnumerator e = SelectHeroToDiscardCard(DecisionMaker, true, true, false, null, null, null, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			
			// If the prompt was declined or found no card, no decision is both completed and
			// holding a selected card. Any() then returns false, and the deck discard is skipped.
			if(storedResults.Any(scd => scd.Completed && scd.SelectedCard != null))
			{
				e = DiscardTopCard(TurnTaker.Deck);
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
			
            yield return null;
        }
        
        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(base.TurnTaker, DealDamageAndDestroyResponse, new TriggerType[]{ TriggerType.DealDamage, TriggerType.DestroyCard });
        }
		
		private IEnumerator DealDamageAndDestroyResponse(PhaseChangeAction phaseChange)
		{
			// This card is the damage source. The predicate accepts every card, so every target
			// takes 2 energy damage.
			IEnumerator e = DealDamage(Card, (Card c) => true, 2, DamageType.Energy);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			
			// This runs only after the damage coroutine has finished, so the self-destruction
			// always follows the damage.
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
