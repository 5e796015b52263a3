/*
 * A trap card whose damage step has the villain character deal H energy damage to the hero target
 * with the highest HP. When that step runs is decided by TrapCardController.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class RiggedToDetonateCardController : TrapCardController
    {
        public RiggedToDetonateCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator DealTrapDamage()
        {
            // <H> energy damage to the hero target with the highest HP.
            IEnumerator coroutine = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, H, DamageType.Energy);
            // With H = 4 the chosen hero target takes 4 energy damage, before any increases or
            // reductions in play.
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
