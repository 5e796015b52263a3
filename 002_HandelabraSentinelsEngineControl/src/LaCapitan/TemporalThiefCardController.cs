/*
 * Played as a villain one-shot. Any number of eligible hero turn takers are picked, and for each
 * one the top card of its deck moves under the villain character card. The villain character then
 * deals 1 psychic damage to a hero target. MoveTopCardToUnderResponse is the per-selection
 * callback that SelectTurnTakersAndDoAction invokes.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class TemporalThiefCardController : CardController
    {
        public TemporalThiefCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Select any number of [b]Hero[/b] decks.
            IEnumerator coroutine = SelectTurnTakersAndDoAction(base.DecisionMaker, 
                new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame && tt.Deck.HasCards, 
                "heroes with cards in their decks"), SelectionType.MoveCardToUnderCard, MoveTopCardToUnderResponse);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // Deal a hero 1 psychic damage.
            coroutine = this.DealDamage(base.CharacterCard, (Card c) => c.IsHero, 1, DamageType.Psychic, false, false, null, null, null, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        private IEnumerator MoveTopCardToUnderResponse(TurnTaker tt)
        {
            // The card goes to this card's CharacterCard.UnderLocation, not to the hero's own
            // area.
            IEnumerator coroutine = this.MoveCard(tt.Deck.TopCard, this.CharacterCard.UnderLocation, false, false, false, true, true, null, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
