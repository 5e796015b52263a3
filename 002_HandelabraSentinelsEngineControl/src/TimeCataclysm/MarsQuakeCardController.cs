/*
 * Has two turn-bound effects. At the end of its owner's turn it deals 2 melee to each target. At
 * the start of that turn the decision maker destroys a villain ongoing card, then a hero ongoing
 * card, then an environment card, each picked in turn.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class MarsQuakeCardController : CardController
    {
        public MarsQuakeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
            AddStartOfTurnTrigger(TurnTaker, DestroyCardsResponse, TriggerType.PhaseChange);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The criteria are only IsTarget, so villain, hero and environment targets are all hit
            // alike, and this card is not excluded.
            IEnumerator damage = DealDamage(Card, (Card c) => c.IsTarget, 2, DamageType.Melee);
            //Dealt damage to all targets
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
            //end of Deal Damage
            yield break;
        }

        private IEnumerator DestroyCardsResponse(PhaseChangeAction phaseChange)
        {
            // The three selections run one after another in the order they are started below,
            // villain first, so a later choice is made on the board the earlier one left.
            IEnumerator destroyVillain = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsVillain && c.IsOngoing, "villain ongoing"));
            IEnumerator destroyHero = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && c.IsOngoing, "hero ongoing"));
            // The criteria are only IsEnvironment, so this card itself is a valid pick if it is an
            // environment card.
            IEnumerator destroyEnvironment = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment"));
            //Destroy a villain ongoing card, a hero ongoing card and an environment card
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyVillain);
                yield return base.GameController.StartCoroutine(destroyHero);
                yield return base.GameController.StartCoroutine(destroyEnvironment);
            }
            else
            {
                // Outside Unity, all three are drained back to back, and one null is yielded at
                // the end.
                base.GameController.ExhaustCoroutine(destroyVillain);
                base.GameController.ExhaustCoroutine(destroyHero);
                base.GameController.ExhaustCoroutine(destroyEnvironment);
                yield return null;
            }
            //end of Destroy cards
            yield break;
        }
    }
}
