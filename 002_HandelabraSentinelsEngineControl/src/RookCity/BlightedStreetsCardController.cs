/*
 * Rook City environment card that adds 1 to all damage dealt to hero targets and can be removed by
 * a hero who dealt no damage. At the end of each hero turn it checks the game journal for damage
 * dealt by that hero's character card. If there was none, it offers that hero an optional two-card
 * discard, and only a full discard destroys the card. Destroying it then plays the top card of the
 * villain deck.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    public class BlightedStreetsCardController : CardController
    {
        public BlightedStreetsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The lambdas re-read the active turn taker each time the string is built, so the
            // damage shown always belongs to whoever's turn it is. The condition hides the string
            // outside hero turns and while the card is not in play.
            SpecialStringMaker.ShowDamageDealt(new LinqCardCriteria((Card c) => c == base.GameController.ActiveTurnTakerController.CharacterCard, () => base.GameController.ActiveTurnTakerController.CharacterCard.Title), null, null, false, null, null, false, true, null, false, () => new Card[] { base.GameController.ActiveTurnTakerController.CharacterCard }).Condition = (() => base.GameController.ActiveTurnTakerController.IsHero && base.Card.IsInPlayAndNotUnderCard);
        }

        public override void AddTriggers()
        {
            //Increase damage dealt to hero targets by 1.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.Target.IsHero, 1);

            //At the end of each hero turn, if that hero dealt no damage this turn, they may discard 2 cards; if they do, destroy this card.
            AddTrigger((PhaseChangeAction p) => p.ToPhase.IsEnd && p.ToPhase.IsHero, NoDamageDiscardToDestroyResponse, new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard
            }, TriggerTiming.After);

            //When this card is destroyed, play the top card of the villain deck.
            AddAfterDestroyedAction(() => PlayTheTopCardOfTheVillainDeckWithMessageResponse(null));
        }

        private IEnumerator NoDamageDiscardToDestroyResponse(PhaseChangeAction action)
        {
            // Only damage whose source is the character card itself counts here. Damage from any
            // other card that hero controls does not.
            bool didDealDamageThisTurn = base.GameController.Game.Journal.DealDamageEntriesThisTurn().Any(e => e.SourceCard == action.ToPhase.TurnTaker.CharacterCard);    
            if (!didDealDamageThisTurn)
            {
                HeroTurnTakerController hero = GameController.FindHeroTurnTakerController(action.ToPhase.TurnTaker.ToHero());
                // With fewer than 2 cards in hand the discard is never offered, so the hero cannot
                // destroy the card this turn.
                if (hero.NumberOfCardsInHand >= 2)
                {
                    List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                    IEnumerator coroutine = SelectAndDiscardCards(hero, 2, optional: true, null, storedResults);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    // Each discarded card leaves one completed decision with a selected card. Two
                    // of them means both cards went, so the card is destroyed. Declining, or
                    // discarding only 1 card, leaves it in play.
                    if (storedResults.Where((SelectCardDecision d) => d.Completed && d.SelectedCard != null).Count() == 2)
                    {
                        coroutine = DestroyThisCardResponse(action);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                    }
                }
            }
            yield break;
        }
    }
}
