/*
 * Handles a card whose power lets the hero pick a number from 1 to 5 and deal that much radiant
 * damage to its own character card. The power then lets the hero pick a target and deal it radiant
 * damage equal to all the radiant damage the character card has taken this turn. UsePower runs
 * three engine coroutines in strict order: the number selection, the self-damage and the targeted
 * damage. The turn's damage journal supplies the final amount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
    public class SacrosanctMartyrCardController : CardController
    {
        public SacrosanctMartyrCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Shows the character card's radiant damage taken, the same quantity the power later
            // sums from the journal.
            this.SpecialStringMaker.ShowDamageTaken(this.CharacterCard, null, new LinqDamageTypeCriteria(d => d == DamageType.Radiant, "radiant"), true, () => true);
        }

        /// <summary>
        /// Playing the card has no effect of its own and yields once so the engine still gets a
        /// coroutine step.
        /// </summary>
        public override IEnumerator Play()
        {
            // nothing to do here
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The selection writes its decision into this list, which must be filled before the
            // amount is read below.
            List<SelectNumberDecision> decision = new List<SelectNumberDecision>(); 
            
            IEnumerator coroutine = SelectNumber(this.HeroTurnTakerController, SelectionType.DealDamage, 1, 5, storedResults: decision);
            // With Unity coroutines the step is yielded through the game controller, and otherwise
            // it runs to completion at once; either way it finishes before the next step reads its
            // results.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Takes the number from the first completed decision, for example 3 for 3 radiant
            // damage to the character card.
            int amount = decision.First(d => d.Completed).SelectedNumber.Value;
            coroutine = DealDamage(this.CharacterCard, CharacterCard, amount, DamageType.Radiant);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // the second thing Fanatic does is dealing damage to a target
            int X = GetAmountOfRadiantDamageDealtToFanaticThisTurn();
            // X is read only after the self-damage step has run, so this order decides what the
            // sum can include.
            coroutine = SelectTargetAndDealDamage(this.CharacterCard, X, DamageType.Radiant);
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

        /// <summary>
        /// Sums the amounts of every radiant damage journal entry this turn whose target is the
        /// character card, for example entries of 2 and 3 give 5.
        /// </summary>
        private int GetAmountOfRadiantDamageDealtToFanaticThisTurn()
        {
            IEnumerable<DealDamageJournalEntry> entries = GameController.Game.Journal.DealDamageEntriesThisTurn();
            IEnumerable<DealDamageJournalEntry> matchingEntries = entries.Where(e => e.TargetCard == this.CharacterCard && e.DamageType == DamageType.Radiant);
            int amount = matchingEntries.Select(e => e.Amount).Sum();

            return amount;
        }
    }
}
