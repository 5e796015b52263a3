/*
 * A one-shot card whose follow-up damage depends on whether its first step succeeds. Playing it
 * has the hero destroy an ongoing or environment card. The resulting destroy actions are collected
 * in a list and checked. Only if a card was in fact destroyed does the character card go on to
 * deal fire damage to chosen targets.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class RPGLauncherCardController : CardController
    {
        public RPGLauncherCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // This list is filled by SelectAndDestroyCard and then read by DidDestroyCard, so the
            // damage step depends on what happened during the destroy step.
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            // Cards are eligible if they are ongoing or environment cards.
            IEnumerator coroutine = this.SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria(c => c.IsOngoing || c.IsEnvironment, "ongoing or environment"), false, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no card qualifies, or the destruction does not happen, the list records no
            // destroyed card and the play ends without dealing damage.
            if ( this.DidDestroyCard(storedResults) )
            {
                // The fire damage is only dealt once a destruction has been confirmed: 2 damage
                // against 2 selected targets, with the character card as the source.
                coroutine = base.SelectTargetsAndDealDamage(CharacterCard, 2, DamageType.Fire, 2);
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
            yield break;
        }
    }
}
