/*
 * Destroys this component card once the hero character card has taken 5 or more damage in total
 * during the current turn, counting only journal entries recorded since this card was played. A
 * trigger after each damage to the character card re-sums those entries and, if the total reaches
 * 5, runs the destroy coroutine with an explanatory message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public abstract class ComponentCardController : CardController
    {
        public ComponentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // If the Omnitron X has been dealt 5 or more damage this turn, destroy this card.
            SpecialStringMaker.ShowDamageTaken(base.CharacterCard, null, null, true, () => true, null, base.Card);
        }

        public override void AddTriggers()
        {
            // Because the check runs after every hit on the character card, the hit that pushes
            // the running total to 5 fires it; for example, hits of 2 and then 3 this turn give 5
            // on the second hit.
            AddTrigger<DealDamageAction>(dd => dd.Target == CharacterCard && HasBeenDealtFiveOrMoreDamageThisTurn(), DestroyIfFiveResponse, TriggerType.DestroyCard, TriggerTiming.After);
        }

        private IEnumerator DestroyIfFiveResponse(DealDamageAction dealDamage)
        {
            IEnumerator coroutine = DestroyCard(Card, false, null, CharacterCard.Title + " has been dealt 5 or more damage this turn. Destroying " + Card.Title + ".");
            // Under Unity the destroy runs through the engine's scheduler; otherwise it is
            // exhausted synchronously before this coroutine yields.
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        private bool HasBeenDealtFiveOrMoreDamageThisTurn()
        {
            return (AmountOfDamageThatHasBeenDealtToOmnitronThisTurnSinceCardCameOut() >= 5);
        }

        private int AmountOfDamageThatHasBeenDealtToOmnitronThisTurnSinceCardCameOut()
        {
            // Damage dealt earlier in the turn, before this card was played, is left out and does
            // not count toward the 5.
            IEnumerable<DealDamageJournalEntry> journalEntries = GameController.Game.Journal.DealDamageEntriesThisTurnSinceCardWasPlayed(this.Card);
            // Journal entries with a target of the Omnitron X
            journalEntries = journalEntries.Where(e => e.TargetCard == this.CharacterCard);
            // An empty sequence sums to 0, so the threshold is not met.
            int sum = journalEntries.Select(e => e.Amount).Sum();
            return sum;
        }

    }
}
