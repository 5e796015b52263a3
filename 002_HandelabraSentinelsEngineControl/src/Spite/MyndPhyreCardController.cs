/*
 * At the end of its own turn taker's turn, this card destroys every environment card and then
 * deals psychic damage to hero cards. The damage equals the number of cards actually destroyed, so
 * the destroy step must finish before the damage is computed. The card's display also shows how
 * many environment cards are in play.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
	public class MyndPhyreCardController : DrugCardController
	{
        public MyndPhyreCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Shows the live count of environment cards, which previews how much damage the
            // end-of-turn effect would deal.
            base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsEnvironment, "environment", true, false), null, null);
        }

        public override void AddTriggers()
        {
            base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyEnvironmentCardsAndDealDamageResponse), new TriggerType[]
			{
				TriggerType.DestroyCard,
				TriggerType.DealDamage
			}, null);
        }

        private IEnumerator DestroyEnvironmentCardsAndDealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Collects the cards that are actually destroyed; its count, not the number of
            // environment cards in play, sets the damage.
            List<Card> storedResults = new List<Card>();
            IEnumerator destroyEnumerator = base.DestroyCards(this.DecisionMaker, (Card c) => c.IsEnvironment, false, storedResults, null);
            // Each engine call is run either as a Unity coroutine or exhausted at once, so the
            // order of effects is the same in both modes.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyEnumerator);
                yield return null;
            }
            // The count is read only after the destroy coroutine has run, so storedResults is full
            // by then; for example, three environment cards destroyed means 3 psychic damage to
            // each matching hero card.
            IEnumerator damageEnumerator = base.DealDamage(this.CharacterCard, (Card c) => c.IsHero , storedResults.Count(), DamageType.Psychic, false, false, null, null, null, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damageEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}
