/*
 * Ties an ongoing card to Fanatic's damage output. At the start of her turn the hero chooses
 * targets that cannot deal damage until her next turn starts. At the end of her turn the card
 * destroys itself unless her character card has dealt at least 3 damage that turn. The end-of-turn
 * check sums damage from the game journal instead of tracking it in a field. The constructor adds
 * a displayed damage-dealt count for her character card, shown only while her turn taker is
 * active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class ZealousOffenseCardController : CardController
	{
		public ZealousOffenseCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            // The Condition limits the display to Fanatic's own turn, which is the same window the
            // end-of-turn check measures.
            SpecialStringMaker.ShowDamageDealt(new LinqCardCriteria(base.CharacterCard), null, null, true, () => true, null, false, true, null, false, null).Condition = () => this.GameController.ActiveTurnTaker == base.TurnTaker;
		}

        public override void AddTriggers()
        {
            /* At the start of your turn, choose 2 targets. They cannot deal damage until the start of your next turn. */
            AddStartOfTurnTrigger(TurnTaker, SelectTargetsResponse, TriggerType.Hidden);

            /* At the end of your turn, if Fanatic has not dealt at least 3 damage this turn, destroy this card. */
            AddEndOfTurnTrigger(TurnTaker, DestroyIfApplicableResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DestroyIfApplicableResponse(PhaseChangeAction phaseChange)
        {

            // For example, hits of 1 and 1 sum to 2, which is below 3, so the card is destroyed.
            // Hits of 2 and 1 sum to 3, and the card stays.
            int damageDealtThisTurn = GetDamageDealtByFanaticThisTurn();
            if (damageDealtThisTurn < 3)
            {
                IEnumerator message = GameController.SendMessageAction("Fanatic has not dealt at least 3 damage this turn. Destroying Zealous Offense.", Priority.High, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }

                Log.Debug("Fanatic has not dealt at least 3 damage this turn. Destroying Zealous Offense.");

                IEnumerator destroyE = DestroyCard(Card);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyE);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyE);
                    yield return null;
                }
            }
        }

        private IEnumerator SelectTargetsResponse(PhaseChangeAction phaseChange)
        {
            List<SelectCardsDecision> storedResults = new List<SelectCardsDecision>();
            // Only non-character targets in play can be chosen, and the requested count is 2.
            IEnumerator selectE = SelectCards(HeroTurnTakerController, SelectionType.SelectTargetNoDamage, card => card.IsInPlay && !card.IsCharacter && card.IsTarget, 2, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectE);
            }
            else
            {
                GameController.ExhaustCoroutine(selectE);
                yield return null;
            }

            // An empty result list means no decision was made, so no effects are added.
            if (storedResults.Count() > 0)
            {
                // Null selections are dropped, so choosing fewer than 2 cards produces fewer
                // effects.
                IEnumerable<Card> targets = storedResults.FirstOrDefault().SelectCardDecisions.Where(d => d.SelectedCard != null).Select(d => d.SelectedCard);
                for(int i = 0; i < targets.Count(); i++)
                {
                    // Each chosen card gets its own effect, naming that card as the damage source
                    // that is blocked.
                    CannotDealDamageStatusEffect effect = new CannotDealDamageStatusEffect();
                    effect.SourceCriteria.IsSpecificCard = targets.ElementAt(i);
                    // The effect ends at the start of Fanatic's next turn or when the card leaves
                    // play, whichever comes first.
                    effect.UntilStartOfNextTurn(TurnTaker);
                    effect.UntilCardLeavesPlay(targets.ElementAt(i));
                    IEnumerator applyE = AddStatusEffect(effect);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(applyE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(applyE);
                        yield return null;
                    }
                }
            }
        }

        /*
         * Return the sum of the amount of damage dealt this turn
         */
        private int GetDamageDealtByFanaticThisTurn()
        {
            // Only journal entries whose source is her character card are counted, so damage from
            // her other cards is left out. The sum is 0 when she dealt none.
            var damageDealt = GameController.Game.Journal.DealDamageEntriesThisTurn().Where(e => e.SourceCard == CharacterCard).Select(e => e.Amount);
            return damageDealt.Sum();
        }
	}
}
