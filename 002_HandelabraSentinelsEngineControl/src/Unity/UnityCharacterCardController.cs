/*
 * Hero character whose power destroys one of her equipment cards and, only when that succeeds,
 * lets her play a mechanical golem from her hand. When incapacitated, she offers three options: a
 * hero draws a card, a hero plays a card, or the hero target with the lowest hit points gains 2.
 * Each step runs as a coroutine, started under Unity or otherwise exhausted at once.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class UnityCharacterCardController : HeroCharacterCardController
    {
        public UnityCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowListOfCardsInPlay(new LinqCardCriteria((c) => c.IsEquipment, "equipment"));
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The destroy action records its results here, so the next check can tell whether a
            // card was actually destroyed.
            var storedResults = new List<DestroyCardAction>();
            IEnumerator coroutine = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria(c => c.IsEquipment, "equipment"), false, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }

            // If nothing was destroyed, for example because there was no equipment or the
            // destruction was prevented, the golem play is skipped.
            if (base.DidDestroyCard(storedResults))
            {
                // The criteria accept only golems in this hero's hand. The message is shown when
                // there are none.
                IEnumerator coroutine2 = SelectAndPlayCard(DecisionMaker, (Card c) => c.Location == this.HeroTurnTakerController.HeroTurnTaker.Hand && c.IsMechanicalGolem, false, true, "There are no mechanical golems in Unity's hand.");
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine2);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine2);
                }
            }

            yield break;
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // Indexes outside 0 to 2 match no case and do nothing.
            switch (index)
            {
                case 0:
                    {
                        IEnumerator coroutine = SelectHeroToDrawCard(HeroTurnTakerController, false, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                        }

                        break;
                    }
                case 1:
                    {
                        IEnumerator coroutine = this.SelectHeroToPlayCard(this.HeroTurnTakerController, false, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                        }

                        break;
                    }
                case 2:
                    {
                        var storedResult = new List<Card>();
                        // This finds one hero target with the lowest hit points and stores it in
                        // storedResult.
                        IEnumerator coroutine = GameController.FindTargetWithLowestHitPoints(1, (Card c) => c.IsHero, storedResult, null, null, GetCardSource());
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                        }

                        // If no hero target was found, the list is empty and no hit points are
                        // gained.
                        if (storedResult.Count() > 0)
                        {
                            coroutine = this.GainHP(storedResult.FirstOrDefault(), 2);
                            if (base.UseUnityCoroutines)
                            {
                                yield return base.GameController.StartCoroutine(coroutine);
                            }
                            else
                            {
                                base.GameController.ExhaustCoroutine(coroutine);
                            }
                        }

                        break;
                    }
            }

            yield break;
        }
    }
}
