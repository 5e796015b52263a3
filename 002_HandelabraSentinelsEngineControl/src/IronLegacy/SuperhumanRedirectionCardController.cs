/*
 * Once per turn, when this deck's character card would be dealt 5 or more damage, that damage is
 * redirected to the hero target with the highest HP. A per-turn card property flag gates the
 * trigger, and the special string reports the flag's state while the card is in play and not under
 * another card.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class SuperhumanRedirectionCardController : CardController
	{
        private const string WouldBeDealtDamage = "IronLegacyWouldBeDealtDamage";

		public SuperhumanRedirectionCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
        {
            SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(WouldBeDealtDamage), () => Card.Title + " can no longer redirect damage this turn.", () => Card.Title + " has not yet redirected damage this turn.").Condition = () => Card.IsInPlayAndNotUnderCard;
        }

		public override void AddTriggers(){
			// Timing is Before so the target can still be changed, and the flag check means only
			// the first qualifying hit each turn is redirected.
			AddTrigger<DealDamageAction>(dd => dd.Target == CharacterCard && dd.Amount >= 5 && !HasBeenSetToTrueThisTurn(WouldBeDealtDamage), RedirectDamageResponse, TriggerType.RedirectDamage, TriggerTiming.Before);	
		}

		private IEnumerator RedirectDamageResponse(DealDamageAction dd)
		{ 

			// The flag is set before the search, so this turn's redirect is spent even if the
			// search finds nothing.
			SetCardPropertyToTrueIfRealAction(WouldBeDealtDamage);

			var storedResults = new List<Card>();
			IEnumerator routine = FindTargetWithHighestHitPoints(1, (Card c) => c.IsHero, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(routine);
			}
			else
			{
				GameController.ExhaustCoroutine(routine);
			}
			Card highest = storedResults.FirstOrDefault();
			routine = RedirectDamage(dd, highest);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(routine);
			}
			else
			{
				GameController.ExhaustCoroutine(routine);
			}
		}

	}
}
