/*
 * A power that spends its own card: up to three targets each take 1 energy damage, the player may
 * then destroy an ongoing or environment card, and finally this card destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class TemporalGrenadeCardController : CardController
    {
        public TemporalGrenadeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        //==============================================================
        // Deal up to 3 targets 1 Energy damage each. You may destroy
        // 1 ongoing or environment card.
        // If used, destroy this card.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            // All three steps are built up front but run in the order below, so the
            // self-destruction comes last even when the earlier steps find nothing to hit or
            // destroy.
            IEnumerator e1 = SelectTargetsAndDealDamage(CharacterCard, 1, DamageType.Energy, 3, false, 0);
            IEnumerator e2 = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria(c => c.IsOngoing || c.IsEnvironment, "ongoing or environment"), true);
            IEnumerator e3 = DestroyCard(Card);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e1);
                yield return GameController.StartCoroutine(e2);
                yield return GameController.StartCoroutine(e3);
            }
            else
            {
                // Without Unity, each step is exhausted in turn before the single null yield,
                // matching the ordered Unity path.
                GameController.ExhaustCoroutine(e1);
                GameController.ExhaustCoroutine(e2);
                GameController.ExhaustCoroutine(e3);
                yield return null;
            }
        }
    }
}
