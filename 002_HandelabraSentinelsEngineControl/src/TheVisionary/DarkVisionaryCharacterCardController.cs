/*
 * Gives the Dark Visionary hero card three incapacitated abilities and a power. Each effect is an
 * engine coroutine run through the shared branch: StartCoroutine when UseUnityCoroutines is set,
 * and otherwise ExhaustCoroutine followed by a yielded null. The power works in three steps that
 * must keep this order: pick a turn taker, rearrange the top two cards of its deck, then clean up
 * that turn taker's Revealed location back toward its Deck. The third incapacitated ability checks
 * the environment trash first and does nothing when it is empty.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class DarkVisionaryCharacterCardController : HeroCharacterCardController
    {
        public DarkVisionaryCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Index 0 heals one hero, index 1 lets a hero draw, and index 2 moves a card from the
        /// environment trash to its deck. Other indexes do nothing but yield one null.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One hero regains 1 HP.
                        IEnumerator selectHeroE = this.SelectAndGainHP(this.HeroTurnTakerController, 1, false, new Func<Card, bool>((Card card) => card.IsHero), 1, null, false);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(selectHeroE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(selectHeroE);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        //One hero draws a card.
                        IEnumerator drawCardE = SelectHeroToDrawCard(this.HeroTurnTakerController, false, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(drawCardE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(drawCardE);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        //Put a card from the Environment trash into its deck.
                        TurnTaker environment = GameController.FindEnvironmentTurnTakerController().TurnTaker;        
                        // With an empty trash, no selection is offered and the case ends quietly.
                        if (environment.Trash.Cards.Count() > 0)
                        {
                            // The environment deck is the only destination, so the moved card
                            // cannot go anywhere else.
                            MoveCardDestination[] destinations = new MoveCardDestination[]
                            {
                                new MoveCardDestination(environment.Deck),
                            };
                            // The criteria accept every card, so any card in the environment trash
                            // can be chosen.
                            IEnumerator select = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, environment.Trash, new LinqCardCriteria((Card c) => true, null, true, false), destinations);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(select);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(select);
                                yield return null;
                            }
                        }
                        break;
                    }
            }
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            //Look at the top 2 cards of a deck. Put 1 of them on top and the rest below it.
            List<SelectTurnTakerDecision> storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
            // The chosen turn taker is appended to storedResultsTurnTaker instead of being
            // returned.
            IEnumerator e = SelectTurnTaker(this.HeroTurnTakerController, SelectionType.RevealCardsFromDeck, storedResultsTurnTaker, false, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            // The reveal and cleanup run only when DidSelectTurnTaker confirms a choice. Otherwise
            // the power ends with no effect.
            if (DidSelectTurnTaker(storedResultsTurnTaker))
            {
                TurnTaker deckOwner = storedResultsTurnTaker.First().SelectedTurnTaker;
                // Per the power comment, the top 2 cards are examined, 1 stays on top and the
                // other goes below it.
                e = RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom(HeroTurnTakerController, deckOwner);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }

                // Runs after the rearrangement, with the owner's Revealed location as the source
                // and the owner's Deck as the destination.
                IEnumerator cleanup = CleanupRevealedCards(deckOwner.Revealed, deckOwner.Deck);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(cleanup);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(cleanup);
                    yield return null;
                }
            }
            yield break;
        }
	}
}
