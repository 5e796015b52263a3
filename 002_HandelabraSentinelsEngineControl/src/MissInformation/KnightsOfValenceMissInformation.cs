/*
 * Card behaviour for four cards, each built on CardController and its triggers.
 * IsolatedHeroCardController moves itself next to the hero target with the most cards in play and
 * then cuts that hero off from the other heroes. It does this three ways: it vetoes actions,
 * strips cross-side decisions, and hides cards from each side. The other three controllers adjust
 * damage and add start-of-turn or end-of-turn triggers that play, discard or destroy cards. Every
 * engine step is run the same way: StartCoroutine when UseUnityCoroutines is set, otherwise
 * ExhaustCoroutine followed by yield return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class IsolatedHeroCardController : CardController
    {

        public IsolatedHeroCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            AllowAddingTriggersBeforePlay = false; // Play doesn't finish until the target is chosen.
        }

        /// <summary>
        /// Plays in three steps: find the target, move next to it, then announce the isolation.
        /// Triggers are only added at the end, once the card's new location defines which hero is
        /// isolated.
        /// </summary>
        public override IEnumerator Play()
        {
            List<Card> storedResults = new List<Card>();
            IEnumerator enumera = FindHeroTargetWithMostCardsInPlay(storedResults);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(enumera);
            }
            else
            {
                this.GameController.ExhaustCoroutine(enumera);
                yield return null;
            }
            // If no hero target was found, the card stays where it was and no triggers are added.
            // GetIsolatedHero then keeps returning null unless the current location has an owner
            // card.
            if (storedResults.FirstOrDefault() != null)
            {
                enumera = MoveCard(this.Card, storedResults.First().NextToLocation);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(enumera);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(enumera);
                    yield return null;
                }
                // GetIsolatedHero is read after the move, so it names the owner of the card this
                // one now sits next to.
                enumera = SendMessage(this.Card.Title + " will prevent " + GetIsolatedHero().Name + " from affecting other heroes, and other heroes cannot affect " + GetIsolatedHero().Name + ".", Priority.High, null, true);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(enumera);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(enumera);
                    yield return null;
                }
                // Added by hand here because the constructor turned off adding triggers before
                // play.
                this.AddTriggers();
            }
        }

        public override void AddTriggers()
        { // Delete any MakeDecisionsActions that harass either side
            // The filter only passes decision sets whose source card is hero-owned. The response
            // then removes individual decisions, so actions from non-hero sources are left
            // untouched.
            this.AddTrigger<MakeDecisionsAction>((MakeDecisionsAction md) => md.CardSource != null && md.CardSource.Card.Owner.IsHero, this.RemoveDecisionsFromMakeDecisionsResponse, TriggerType.RemoveDecision, TriggerTiming.Before);
        }
        /// <summary>
        /// Blocks any action whose effect crosses between the isolated hero and another hero, in
        /// either direction, whether judged card to card or turn taker to turn taker. A null result
        /// from a check means it does not apply and counts as no effect. Example: a card owned by
        /// the isolated hero affecting a card owned by another hero makes the first check true, so
        /// the action is refused. With no isolated hero, everything is allowed.
        /// </summary>
        public override bool? AskIfActionCanBePerformed(GameAction g)
        {
            if (GetIsolatedHero() != null)
            {
                bool? isolatedDamageTargetingOtherHeroes = g.DoesFirstCardAffectSecondCard(c => c.Owner == GetIsolatedHero(), c => c.Owner != GetIsolatedHero() && c.Owner.IsHero);
                bool? otherDamageTargetingIsolated = g.DoesFirstCardAffectSecondCard(c => c.Owner != GetIsolatedHero() && c.Owner.IsHero, c => c.Owner == GetIsolatedHero());
                bool? isolatedHeroAffectingOtherHeroes = g.DoesFirstTurnTakerAffectSecondTurnTaker(tt => tt == GetIsolatedHero(), tt => tt != GetIsolatedHero() && tt.IsHero);
                bool? otherHeroesAffectingIsolatedHero = g.DoesFirstTurnTakerAffectSecondTurnTaker(tt => tt != GetIsolatedHero() && tt.IsHero, tt => tt == GetIsolatedHero());
                if ((isolatedDamageTargetingOtherHeroes.HasValue && isolatedDamageTargetingOtherHeroes.Value) || (otherDamageTargetingIsolated.HasValue && otherDamageTargetingIsolated.Value) || (isolatedHeroAffectingOtherHeroes.HasValue && isolatedHeroAffectingOtherHeroes.Value) || (otherHeroesAffectingIsolatedHero.HasValue && otherHeroesAffectingIsolatedHero.Value))
                {
                    return false;
                }
            }
            return true;
        }
        private IEnumerator RemoveDecisionsFromMakeDecisionsResponse(MakeDecisionsAction md)
        {
            // Drops decisions made by the isolated hero when they come from a card another turn
            // taker owns.
            md.RemoveDecisions(d => d.CardSource.Card.Owner != GetIsolatedHero() && d.HeroTurnTakerController.TurnTaker == GetIsolatedHero());
            // The mirror case: drops decisions made by other heroes that come from the isolated
            // hero's cards. Decisions inside one side survive both filters.
            md.RemoveDecisions(d => d.CardSource.Card.Owner == GetIsolatedHero() && d.HeroTurnTakerController.TurnTaker != GetIsolatedHero());
            yield return this.DoNothing();
        }
        /// <summary>
        /// The isolated hero is never stored. It is recomputed on each call from the owner of the
        /// card this one is next to, and is null when the location has no owner card, such as
        /// before Play moves it.
        /// </summary>
        private TurnTaker GetIsolatedHero()
        {
            if (this.Card.Location.OwnerCard != null)
            {
                return this.Card.Location.OwnerCard.Owner;
            }
            return null;
        }
        /// <summary>
        /// Card visibility reduces to whether the card's owner is visible.
        /// </summary>
        public override bool IsCardVisibleToCardSource(Card card, CardSource cardSource)
        {
            return IsTurnTakerVisibleToCardSource(card.Owner, cardSource);
        }
        /// <summary>
        /// Only hero source cards looking at hero turn takers are filtered. Everything else is
        /// visible. Example with heroes A (isolated), B and C: a source owned by B sees B and C but
        /// not A, while a source owned by A sees only A.
        /// </summary>
        public override bool IsTurnTakerVisibleToCardSource(TurnTaker tt, CardSource cardSource)
        {
            if (cardSource != null && cardSource.Card.IsHero && tt.IsHero)
            {
                if (cardSource.Card.Owner == GetIsolatedHero())
                {
                    return tt == GetIsolatedHero();
                }
                return tt != GetIsolatedHero();
            }
            return true;
        }
    }

    public class InsiderKnowledgeCardController : CardController
    {

        public InsiderKnowledgeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Shows how many Diversion cards are in this turn taker's trash, using the same
            // criteria as the start-of-turn play.
            this.SpecialStringMaker.ShowNumberOfCardsAtLocation(this.TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsDiversion, "diversion", true));
        }

        public override void AddTriggers()
        {
            // Reduce damage dealt to your character card by 1.
            this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, 1);
            // At the start of your turn, you may play a Diversion card from your trash.
            this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.PlayCardsFromLocation(this.TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsDiversion, "diversion", true), true, true, 1), TriggerType.PlayCard);
        }
    }

    public class WhatDoesntKillYouCardController : CardController
    {

        public WhatDoesntKillYouCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Displays the count of Diversions in play, which decides whether the start-of-turn
            // trigger plays a card.
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsDiversion, "diversion", true));
        }

        public override void AddTriggers()
        {
            // Increase damage dealt by villain targets by 1.
            this.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsVillain, 1);
            // At the start of your turn, if there are no Diversions in play, play the top card of the deck.
            this.AddStartOfTurnTrigger(this.TurnTaker, this.PlayCardIfNoDiversionResponse, TriggerType.PlayCard);
        }
        /// <summary>
        /// Plays the top card of this turn taker's deck only when the Diversion count is zero; any
        /// Diversion in play skips the play.
        /// </summary>
        private IEnumerator PlayCardIfNoDiversionResponse(PhaseChangeAction phaseChange)
        {
            // IsInPlayAndNotUnderCard leaves out Diversions tucked under other cards, so they do
            // not stop the play.
            int diversionCount = FindCardsWhere(c => c.IsDiversion && c.IsInPlayAndNotUnderCard).Count();
            if (diversionCount == 0)
            {
                IEnumerator enumer = PlayTopCardOfDeck(this.TurnTakerController);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(enumer);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(enumer);
                    yield return null;
                }
            }
        }
    }

    public class ConcealedBetrayalCardController : CardController
    {

        public ConcealedBetrayalCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Displays how many hero ongoing or equipment cards are in play, matching the criteria
            // the end-of-turn destruction uses.
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true));
        }

        public override void AddTriggers()
        {
            // At the end of your turn, destroy 1 hero ongoing or equipment card.
            base.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true), false), TriggerType.DestroyCard);
            // At the start of your turn, each player may discard a card. If H cards were discarded this way, destroy this card.
            this.AddStartOfTurnTrigger(this.TurnTaker, this.DiscardToDestroy, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }
        /// <summary>
        /// Every player may discard at most one card, or none. This card is destroyed
        /// only when the total selected reaches H. For example, with H = 3, three players each
        /// discarding 1 card is enough.
        /// </summary>
        private IEnumerator DiscardToDestroy(PhaseChangeAction p)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // The first two arguments let each player discard between zero and one card. Every
            // selection is collected in storedResults for the count below.
            IEnumerator enumer = base.EachPlayerDiscardsCards(0, 1, storedResults, true, null, true);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(enumer);
            }
            else
            {
                this.GameController.ExhaustCoroutine(enumer);
                yield return null;
            }
            // The total across all players is compared with H. Example: with H = 4 and only three
            // players discarding, the total is 3, so this card stays in play.
            if (GetNumberOfCardsSelected(storedResults) >= H)
            {
                enumer = DestroyCard(this.Card);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(enumer);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(enumer);
                    yield return null;
                }
            }
            yield break;
        }
    }

}
