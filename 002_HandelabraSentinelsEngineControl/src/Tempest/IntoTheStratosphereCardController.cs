/*
 * Plays a card effect in two stages: first the hero's player picks one villain card in play that
 * is not a character, not indestructible and not a one-shot, and that card is moved onto its
 * owner's deck; then the card's character deals 2 projectile damage through DealDamageToHighestHP
 * with a villain filter. Each engine step is built as an IEnumerator and either handed to Unity's
 * StartCoroutine or run to completion with ExhaustCoroutine, so the steps finish in order in both
 * modes. The damage step runs whether or not a card was moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class IntoTheStratosphereCardController : CardController
    {
        public IntoTheStratosphereCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            // SelectCard fills this list, so the chosen card is read from it only after the
            // selection coroutine has finished.
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            IEnumerator selectCard = SelectCard(HeroTurnTakerController, SelectionType.MoveCardOnDeck, 
                (Card c) => c.IsVillain && c.IsInPlay && !c.IsCharacter && !GameController.IsCardIndestructible(c) && !c.IsOneShot, storedResults, false);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectCard);
            }
            else
            {
                GameController.ExhaustCoroutine(selectCard);
                yield return null;
            }

            // Only a completed decision counts; if no card met the filter, the decision or its
            // SelectedCard is null and the else branch reports that nothing could be moved.
            SelectCardDecision decision = (from d in storedResults where d.Completed select d).FirstOrDefault();
            if (decision != null && decision.SelectedCard != null)
            {
                Card card = decision.SelectedCard;
                // With a single choice the pick is forced, so the message explains why that card
                // was taken.
                if (decision.Choices.Count() == 1)
                {
                    IEnumerator message = SendMessage(card.Title + " is the only non-indestructible villain card in play.", Priority.Low, decision.Choices, true);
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
                IEnumerator move = MoveCard(card, card.Owner.Deck);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(move);
                }
                else
                {
                    GameController.ExhaustCoroutine(move);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = SendMessage("There are no non-indestructible villain cards in play.", Priority.Low, null, true);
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

            IEnumerator damage = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsVillain, 2, DamageType.Projectile);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
