/*
 * Redirects fire, lightning and untyped damage aimed at this turn taker's character card onto the
 * hero target with the lowest hit points. A before-timing damage trigger picks out that damage,
 * then Response finds the lowest hero and passes the damage to RedirectDamage. Playing the card
 * does nothing by itself.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class ElementalRedistributorCardController : CardController
    {
        public ElementalRedistributorCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Returns true only for a ChangeDamageTypeAction; every other action kind gets false.
        /// </summary>
        public override bool IsActionConditionForRedirect(GameAction action)
        {
            return action is ChangeDamageTypeAction;
        }

        public override void AddTriggers()
        {
            // Runs before the damage is dealt. Other damage types, and damage aimed at any other
            // card, never reach Response.
            AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && (dealDamage.DamageType == DamageType.Fire || dealDamage.DamageType == DamageType.None || dealDamage.DamageType == DamageType.Lightning), Response, TriggerType.RedirectDamage, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator Response(DealDamageAction dealDamage)
        {
            List<Card> storedResults = new List<Card>();
            // The search fills storedResults, so it must finish before the list is read below.
            // Under Unity it is awaited; otherwise it is exhausted at once.
            IEnumerator lowestE = GameController.FindTargetWithLowestHitPoints(1, (Card card) => card.IsHero, storedResults, dealDamage, cardSource: GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(lowestE);
            }
            else
            {
                GameController.ExhaustCoroutine(lowestE);
                yield return null;
            }
            Card lowest = storedResults.FirstOrDefault();
            // When no hero target is found the list stays empty, and this card leaves the damage
            // on its original target.
            if (lowest != null)
            {
                IEnumerator redirectE = RedirectDamage(dealDamage, lowest, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(redirectE);
                }
                else
                {
                    GameController.ExhaustCoroutine(redirectE);
                    yield return null;
                }
            }
        }
    }
}
