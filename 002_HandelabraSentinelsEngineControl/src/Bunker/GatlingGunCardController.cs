/*
 * Card controller with a recurring cost. At the start of its owner's turn, it deals 2 projectile
 * damage from the hero character card to a selected target. At the end of that turn, the hero may
 * discard a card; if none is discarded, this card is destroyed. Play itself does nothing.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class GatlingGunCardController : CardController
    {
        public GatlingGunCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
            AddEndOfTurnTrigger(TurnTaker, DiscardOrDestroyResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The hero character card, not this card, is the damage source, and the amount is
            // fixed at 2.
            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Projectile);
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

        private IEnumerator DiscardOrDestroyResponse(PhaseChangeAction phaseChange)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // storedResults records the selection so the outcome can be checked after the
            // coroutine completes.
            IEnumerator discard = SelectAndDiscardCard(HeroTurnTakerController, true, storedResults: storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(discard);
            }
            else
            {
                GameController.ExhaustCoroutine(discard);
                yield return null;
            }
            // A discard counts only if some decision holds a non-null SelectedCard. An empty list,
            // or a decision with no selected card, leaves discarded false, and the card is
            // destroyed.
            bool discarded = storedResults.Any(d => d.SelectedCard != null);
            if (discarded == false)
            {
                IEnumerator destroy = DestroyCard(base.Card);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroy);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }
        }
    }
}
