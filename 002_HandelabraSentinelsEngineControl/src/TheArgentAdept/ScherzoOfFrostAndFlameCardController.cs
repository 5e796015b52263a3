/*
 * A song card with only a perform ability. The owner's hero deals 1 Cold damage to a chosen
 * target, then 1 Fire damage to a chosen target. Accompany keeps the base version, which does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class ScherzoOfFrostAndFlameCardController : SongCardController
    {

        public ScherzoOfFrostAndFlameCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {

            //Your hero deals 1 {Cold} damage to a target and 1 {Fire} damage to a target.
            IEnumerator coroutine = base.SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Cold);
            // Both coroutines are created first but run in order, with Cold resolving fully before
            // Fire. The two selections are separate calls, and nothing here stops the same target
            // from being picked twice.
            IEnumerator coroutine2 = base.SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Fire);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }

        }
    }




}
