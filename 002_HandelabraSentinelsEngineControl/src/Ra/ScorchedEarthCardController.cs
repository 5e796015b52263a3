/*
 * Deals fire damage from the hero character card to every target that is not a hero. The amount
 * scales with the number of environment cards currently in play, and the card shows that count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
    public class ScorchedEarthCardController : CardController
    {
        public ScorchedEarthCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsEnvironment, "environment", true, false), null, null);
        }

        public override IEnumerator Play()
        {
            // Scorched Earth deals X fire damage to all non-hero targets, where X is equal to the number of environment cards in play.
            Func<Card, int?> X = (Card card) => GetNumberOfEnvironmentCardsInPlay();
            IEnumerator e = DealDamage(this.CharacterCard, c => !c.IsHero, X, DamageType.Fire);

            // Under Unity the engine drives the damage coroutine; otherwise it runs to completion
            // here before yielding.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            yield break;
        }

        private int GetNumberOfEnvironmentCardsInPlay()
        {
            return GameController.FindCardsWhere(c => c.IsInPlay && c.IsEnvironment, true).Count();
        }
    }
}
