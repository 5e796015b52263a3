using System;
using System.Collections;
using System.Collections.Generic;  
using System.Linq;            
            
using Handelabra;            
using Handelabra.Sentinels;  
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
    public class TheDreamerCharacterCardController : VillainCharacterCardController
	{
		public TheDreamerCharacterCardController(Card card, TurnTakerController turnTakerController) 
			: base(card, turnTakerController)
		{
            // The projection count is shown only on the front side, where it decides the flip. The
            // count of cards underneath is shown on both sides.
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsProjection, "projection", true, false)).Condition = () => !Card.IsFlipped;
            SpecialStringMaker.ShowNumberOfCardsUnderCard(Card, () => true);
		}

        public override void AddSideTriggers()
        {
            if (!Card.IsFlipped)
            {
                // Destroy hero ongoings and flip when no projections are in play
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker,
                            (p) => DestroyAndFlipResponse(p),
                            new List<TriggerType>() { TriggerType.DestroyCard, TriggerType.FlipCard }));
                // Advanced: Reduce damage dealt to projections by 1
                if (IsGameAdvanced)
                {
                    AddSideTrigger(AddReduceDamageTrigger((dd) => dd.Target.IsProjection, 1));
                }
            }
            else
            {
                // Move destroyed projections under this card
                AddSideTrigger(AddTrigger<DestroyCardAction>(
                        (d) => d.CardToDestroy.Card.IsProjection && d.WasCardDestroyed,
                        (d) => MoveUnderCardResponse(d),
                        TriggerType.MoveCard,
                        TriggerTiming.After,
                        ActionDescription.Unspecified));
                // Check for game over at the start of turn
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker,
                        (p) => CheckForWinResponse(p),
                        TriggerType.GameOver
                ));
                // Deal damage and play cards at the end of turn
                AddSideTrigger(AddEndOfTurnTrigger(TurnTaker,
                        (p) => DealDamageResponse(p),
                        TriggerType.DealDamage));
                // Advanced: Increase damage dealt by villain targets by 1
                if (IsGameAdvanced)
                {
                    AddSideTrigger(AddIncreaseDamageTrigger((dd) => dd.DamageSource.IsVillain && dd.DamageSource.IsTarget, 1));
                }
            }

            // Redirect environment damage dealt to this card
            AddSideTrigger(AddTrigger<DealDamageAction>(
                (dd) => dd.Target == Card && dd.DamageSource.IsEnvironment,
                (dd) => MaybeRedirectResponse(dd),
                TriggerType.RedirectDamage,
                TriggerTiming.Before,
                ActionDescription.Unspecified));
            // If the dreamer is destroyed, the heroes lose
            AddSideTrigger(AddTrigger<DestroyCardAction>(
                            destroyCard => destroyCard.CardToDestroy == this, 
                            destroyCard => CannotBeMovedResponse(destroyCard),
                            TriggerType.Hidden, 
                            TriggerTiming.Before, 
                            ActionDescription.Unspecified));
            // Moving this card out of the game bypasses destruction, so it needs its own game-over
            // check.
            AddSideTrigger(AddTrigger<MoveCardAction>(
                moveCard => 
                            moveCard.CardToMove == this.Card && moveCard.Destination.Name == LocationName.OutOfGame, 
                (MoveCardAction m) => HeroesLoseResponse(), 
                TriggerType.GameOver, 
                TriggerTiming.Before,
                ActionDescription.Unspecified
            ));
            AddBeforeDestroyAction(() => HeroesLoseResponse());
        }

        /* 
         * At the start of the villain turn, 
         * if there are no projections in play
         * (projections under a card don't
         * count), destroy H hero ongoing
         * cards and flip this card.
         */
        private IEnumerator DestroyAndFlipResponse(PhaseChangeAction a)
        {
            // Projections under a card are still in play but are excluded here, so those moved
            // under this card after destruction never block the flip.
            int projectionCards = FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsProjection).Count();
            if (projectionCards == 0)
            {
                // Destroy ongoings if there are no projections in play
                IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && c.IsOngoing, "hero ongoing"), H);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                // Flip villain side
                coroutine = FlipCard(this);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }

        }

       /*
         * At the start of the turn, if there
         * are at least 2H cards under this
         * card, the heroes win.
         */
        private IEnumerator CheckForWinResponse(PhaseChangeAction a)
        {
            int underCards = Card.UnderLocation.Cards.Count();
            // Counts every card under this card, not only projections. With H = 3, six cards are
            // needed.
            if (underCards >= (H * 2))
            {
                IEnumerator coroutine = GameOver(EndingResult.AlternateVictory, "The heroes have awoken The Dreamer and are saved from her projections! Congratulations!");
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        } 

        /*
         * When this card would take damage from the environment, redirect it to the hero character with the lowest HP instead.
        */
        private IEnumerator MaybeRedirectResponse(DealDamageAction dd)
        {
            List<Card> storedResults = new List<Card>();
            // Passes the pending damage so the lowest-HP choice can take that damage into account.
            // Only hero character cards qualify.
            IEnumerator coroutine = FindTargetWithLowestHitPoints(1, (Card c) => c.IsHero && c.IsCharacter, storedResults, new List<DealDamageAction>() { dd });
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no hero character is found, the damage is not redirected and still targets this
            // card.
            if (storedResults.Count() > 0)
            {
                Card lowest = storedResults.First();
                coroutine = RedirectDamage(dd, lowest, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }

        /*
        * At the end of the villain turn, she deals H-2 psychic damage to every non-villain target and plays the top H-2 cards of the villain deck.
        */
        private IEnumerator DealDamageResponse(PhaseChangeAction a)
        {
            // Every non-villain target is hit, including environment targets. With H = 3 the
            // amount is 1 and one card is played. At H = 2 both amounts are 0.
            IEnumerator coroutine = DealDamage(Card, (Card c) => !c.IsVillain, H - 2, DamageType.Psychic);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            coroutine = PlayTopCardOfDeck(TurnTakerController, false, H - 2);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        private IEnumerator HeroesLoseResponse()
        {
            IEnumerator coroutine = GameOver(EndingResult.AlternateDefeat, "The Dreamer was destroyed; Vanessa Long is now lost to history.");
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        private IEnumerator MoveUnderCardResponse(DestroyCardAction d)
        {
            // Only sets where the card goes after destruction. The move itself happens when the
            // destroy action completes.
            d.SetPostDestroyDestination(Card.UnderLocation);
            yield return null;
        }
    }


}
