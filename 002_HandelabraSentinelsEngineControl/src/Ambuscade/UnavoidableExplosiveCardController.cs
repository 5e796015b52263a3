/*
 * A trap card whose damage step has the villain character deal H - 1 energy damage to every hero
 * target. TrapCardController decides when that step runs.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class UnavoidableExplosiveCardController : TrapCardController
    {
        public UnavoidableExplosiveCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator DealTrapDamage()
        {
            // With H = 3 this is 2 energy damage to each hero target; with H = 1 it is 0.
            int amount = H - 1;
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => c.IsHero, amount, DamageType.Energy);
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
}
