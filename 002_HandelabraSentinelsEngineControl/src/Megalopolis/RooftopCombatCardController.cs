/*
 * Builds an environment card that, when played, destroys every other environment card. While in
 * play it raises damage by 1, restricts the playing of environment cards, and destroys itself once
 * hero targets have dealt non-hero character cards a combined 10 or more damage this round since
 * it was played. That total is recomputed from the game journal on each qualifying damage action
 * rather than kept in a field. The constructor displays the same kind of damage so players can
 * follow it.
 */
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class RooftopCombatCardController : CardController
    {
        public RooftopCombatCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowDamageDealt(new LinqCardCriteria(c => c.IsHero && c.IsTarget, "hero targets", useCardsSuffix:false), new LinqCardCriteria(c => !c.IsHero && c.IsCharacter, "non-hero character"), null, true, () => true, null, true, false, Card, false);
        }

        public override void AddTriggers()
        {
            // The criterion accepts every damage action, so each hit from any source to any target
            // is raised by 1.
            this.AddIncreaseDamageTrigger(dealDamage => true, 1);
            
            this.CannotPlayCards(this.TurnTakerController, c => c.IsEnvironment);
            // Runs after damage. The hit itself must be from a hero target to a non-hero
            // character, and the journal total must then reach 10; for example, if the journal
            // holds hits of 6 and 5, the total is 11 and the card is destroyed.
            this.AddTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsHero && dealDamage.DamageSource.IsTarget && !dealDamage.Target.IsHero && dealDamage.Target.IsCharacter && HasDealt10OrMoreDamageThisRound(), DestroyCardResponse, TriggerType.DestroyCard, TriggerTiming.After);
        }

        private IEnumerator DestroyCardResponse(DealDamageAction action)
        {
            // Building the message does not send it; it only runs when started or exhausted below,
            // which puts it before the destruction.
            IEnumerator message = this.GameController.SendMessageAction("Hero targets dealt non-hero character cards 10 or more damage in a single round.", Priority.Medium, this.GetCardSource());
            Log.Debug("Hero targets dealt non-hero character cards 10 or more damage in a single round.");
            // Destroys this card itself, not the target that was damaged.
            IEnumerator destroy = this.DestroyCard(Card, false);

            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(message);
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                this.GameController.ExhaustCoroutine(message);
                this.GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }

        private bool HasDealt10OrMoreDamageThisRound()
        {
            return GetDamageAmountFromHeroTargetsToNonHeroCharacterCardsThisRound() >= 10;
        }

        private int GetDamageAmountFromHeroTargetsToNonHeroCharacterCardsThisRound()
        {
            // Only this round's damage entries logged since this card was played count, so earlier
            // damage in the round is ignored.
            var journalEntries = GameController.Game.Journal.DealDamageEntriesThisRoundSinceCardWasPlayed(Card);
            var entries = journalEntries
                .Where(e => e.SourceCard.IsHero && e.SourceCard.IsTarget && !e.TargetCard.IsHero && e.TargetCard.IsCharacter);
            // With no matching entries the sum is 0 and the threshold is not met.
            return entries.Sum(e => e.Amount);
        }

        public override IEnumerator Play()
        {
            // The criterion excludes this card, so it stays in play while the other environment
            // cards are destroyed.
            IEnumerator destroyE = this.DestroyCards(DecisionMaker, card => card.IsEnvironment && card != Card);

            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroyE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
            yield return null;
        }
    }
}
