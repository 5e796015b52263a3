/*
 * Defines the hero character card's power and its three incapacitated abilities, each running one
 * base-controller coroutine to completion, either through the Unity scheduler or synchronously.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class TheScholarCharacterCardController : HeroCharacterCardController
    {
        public TheScholarCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index is ignored: every power use just has this character card gain 1 HP.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator coroutine = this.GainHP(base.Card, 1);
            if (UseUnityCoroutines)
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

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // Index 0 lets a hero draw, 1 lets a hero use a power, and 2 restores HP; any other
            // index matches no case and does nothing.
            switch (index)
            {
                case 0:
                    // coroutine is declared here, but all cases share the switch's scope, so the
                    // later cases only reassign it.
                    IEnumerator coroutine = this.SelectHeroToDrawCard(this.HeroTurnTakerController);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    // break leaves the switch and reaches the final yield break.
                    break;
                case 1:
                    // The choice is not optional, and only heroes that have powers are offered.
                    coroutine = this.SelectHeroToUsePower(this.HeroTurnTakerController, optional: false, onlyHeroesWithPowers: true);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    break;
                case 2:
                    // Restores 1 HP, with candidates limited to hero cards by the criteria.
                    coroutine = this.SelectAndGainHP(this.HeroTurnTakerController, 1, false, (Card c) => c.IsHero, 2, 0);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    break;
            }
            yield break;
        }
    }
}
