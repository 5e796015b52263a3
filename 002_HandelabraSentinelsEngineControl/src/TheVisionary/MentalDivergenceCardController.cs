/*
 * Gives the hero a power with two options, chosen through SelectAndPerformFunction: destroy one
 * ongoing card, or pick an active hero and move an ongoing card from that hero's trash to that
 * hero's deck. Each option is a private coroutine wrapped in a Function, so only the chosen one
 * runs. Playing the card does nothing but yield once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class MentalDivergenceCardController : CardController
    {
        public MentalDivergenceCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Each Function pairs the text shown to the player with a selection type and a lambda,
            // so the coroutine for an option is only created when that option is picked.
            IEnumerable<Function> functions = new Function[] {
                new Function(HeroTurnTakerController, "Destroy 1 ongoing card.", SelectionType.DestroyCard, () => DestroyOngoingCard()),
                new Function(HeroTurnTakerController, "Take 1 ongoing card from a hero trash and put it on top of that hero's deck.", SelectionType.MoveCard, () => MoveOngoingCard())
            };
            IEnumerator selectActionE = SelectAndPerformFunction(HeroTurnTakerController, functions);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectActionE);
            }
            else
            {
                GameController.ExhaustCoroutine(selectActionE);
                yield return null;
            }
        }

        private IEnumerator DestroyOngoingCard()
        {
            // The criteria only test IsOngoing, so ongoing cards of any owner can be chosen.
            IEnumerator destroyE = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", useCardsSuffix: true));
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
            yield return null;
        }

        private IEnumerator MoveOngoingCard()
        {
            List<SelectTurnTakerDecision> selectHero = new List<SelectTurnTakerDecision> { };
            // Incapacitated or out-of-game heroes are filtered out, so only an active hero's trash
            // can be searched.
            IEnumerator selectHeroE = SelectHeroTurnTaker(HeroTurnTakerController, SelectionType.MoveCard, selectHero, additionalCriteria: (TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectHeroE);
            }
            else
            {
                GameController.ExhaustCoroutine(selectHeroE);
                yield return null;
            }
            // Guards against a selection that produced no hero, in which case nothing is moved.
            if (selectHero.Count() > 0 && selectHero.FirstOrDefault().SelectedTurnTaker != null)
            {
                HeroTurnTaker hero = selectHero.FirstOrDefault().SelectedTurnTaker.ToHero();
                // A single destination means the player only picks the card, not where it goes.
                MoveCardDestination[] destinations = new MoveCardDestination[1]
                {
                    new MoveCardDestination(hero.Deck)
                };
                // The criteria limit the pick to ongoing cards in the chosen hero's trash.
                IEnumerator moveE = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, hero.Trash, new LinqCardCriteria((Card card) => card.IsOngoing, "ongoing", useCardsSuffix: true), destinations, isPutIntoPlay: true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(moveE);
                }
                else
                {
                    GameController.ExhaustCoroutine(moveE);
                    yield return null;
                }
            }
            yield return null;
        }
    }
}
