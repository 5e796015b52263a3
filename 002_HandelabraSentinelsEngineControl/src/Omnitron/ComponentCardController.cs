/*
 * Makes a card that destroys itself once its owner's character card has taken 7 or more damage in
 * the current round since this card came into play. Each damage action to that character
 * recomputes the total from the game journal, so no running counter has to be kept in sync. The
 * constructor displays the damage taken, shown only while the character card is in play and not
 * under another card.
 */
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
	public class ComponentCardController : CardController
	{
		public ComponentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			SpecialString specialString = SpecialStringMaker.ShowDamageTaken(CharacterCard, null, null, true, () => true, null, Card, true);
			// Hides the damage display whenever the character card is out of play or under another
			// card.
			specialString.Condition = () => CharacterCard.IsInPlayAndNotUnderCard;
		}

		private bool OutputShown { get; set; }

		public override void AddTriggers()
		{
			// Also requires this card to be in play and not under a card; for example, hits of 4
			// then 3 total 7 and fire on the second hit.
			this.AddTrigger((DealDamageAction dealDamage) => Card.IsInPlayAndNotUnderCard && dealDamage.Target == CharacterCard && HasBeenDealtSevenOrMoreDamageThisRound(), DestroyIfSevenResponse, TriggerType.DestroyCard, TriggerTiming.After);
		}

		private IEnumerator DestroyIfSevenResponse(DealDamageAction dealDamage)
		{
            // The message finishes before the destroy starts, so the reason is shown first.
            IEnumerator messageE = this.GameController.SendMessageAction("Omnitron has been dealt 7 or more damage this round. Destroying " + Card.Title + ".", Priority.Medium, this.GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(messageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(messageE);
                yield return null;
            }
            Log.Debug("Omnitron has been dealt 7 or more damage this round. Destroying " + Card.Title + ".");
            IEnumerator destroyE = this.DestroyCard(Card, false);

            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroyE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }

			// Clears the flag that the threshold check sets.
			OutputShown = false;
		}

		private bool HasBeenDealtSevenOrMoreDamageThisRound()
		{
			var result = AmountOfDamageThatHasBeenDealtToOmnitronThisRoundSinceCardCameOut() >= 7;
			// The flag is set only on a check that meets the threshold; totals below 7 leave it
			// unchanged.
			if (result && !OutputShown) {
				OutputShown = true;
			}
			return result;
		}

		private int AmountOfDamageThatHasBeenDealtToOmnitronThisRoundSinceCardCameOut()
		{
			var journalEntries = GameController.Game.Journal.DealDamageEntriesThisRoundSinceCardWasPlayed(Card);
			// Only entries whose target is the character card count; damage to any other card is
			// ignored.
			journalEntries = journalEntries.Where(e => e.TargetCard == CharacterCard);
			var num = journalEntries.Sum(e => e.Amount);
			return num;
		}
	}
}
