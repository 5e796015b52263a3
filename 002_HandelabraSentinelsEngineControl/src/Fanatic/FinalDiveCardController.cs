/*
 * Lets the hero destroy one in-play, non-character target with at most 4 hit points. Fanatic then
 * deals projectile damage equal to that target's hit points to a target of the hero's choice. The
 * selection comes back through one result list and the destruction through another, and a flag
 * records whether a destroy succeeded. If nothing was chosen or the destruction did not happen, a
 * message is sent instead of any damage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class FinalDiveCardController : CardController
	{
		public FinalDiveCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            /* - Destroy 1 non-character target with 4 or less hit points. If it is destroyed, Fanatic deals 1 target X projectile damage where X is the destroyed target's hit points */
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // Candidates must be targets in play with 4 or fewer hit points and must not be
            // character cards, so a target at 5 hit points is never offered.
            IEnumerator selectE = SelectCard(HeroTurnTakerController, SelectionType.DestroyCard, card => card.IsInPlay && card.IsTarget && card.HitPoints <= 4 && !card.IsCharacter, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectE);
            }
            else
            {
                GameController.ExhaustCoroutine(selectE);
                yield return null;
            }
            // FirstOrDefault gives null when no decision or no card was selected, and that leaves
            // didDestroy false.
            Card target = storedResults.Select(d => d.SelectedCard).FirstOrDefault();
            bool didDestroy = false;
            if (target != null)
            {
                // X is read before the destroy call, while the card still holds its hit points.
                // For example, a target at 3 hit points gives X = 3 even though it is gone
                // afterwards.
                int X = target.HitPoints.Value;
                List<DestroyCardAction> storedResultsDestroy = new List<DestroyCardAction>();
                IEnumerator destroyE = DestroyCard(target, storedResults: storedResultsDestroy);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyE);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyE);
                    yield return null;
                }

                // Damage follows only if the destroy actually happened. A destroy that is
                // cancelled or prevented leaves didDestroy false.
                if(DidDestroyCard(storedResultsDestroy))
                {
                    didDestroy = true;
                    // Fanatic's character card is the damage source, and the hero picks the single
                    // target for X projectile damage.
                    IEnumerator damageE = this.SelectTargetAndDealDamage(this.CharacterCard, X, DamageType.Projectile, false, false, null, null, null, false, false, null, null, false, null);

                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(damageE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(damageE);
                        yield return null;
                    } 
                }
            }

            // This branch covers both cases: nothing was selected, or the destruction failed.
            if (!didDestroy)
            {
                IEnumerator message = GameController.SendMessageAction("No target was destroyed, so no damage will be dealt.", Priority.High, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
        }
	}
}
