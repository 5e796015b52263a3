/*
 * Controller for a gene-bound card that sets sonic as its damage type and replaces the inherited
 * end-of-turn response with a single call to DealDamageToMostCardsInPlay aimed at hero character
 * cards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundBansheeCardController : GeneBoundCardController
    {
        public GeneBoundBansheeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Sets the inherited DamageType to Sonic, the same type the override below passes
            // explicitly.
            DamageType = DamageType.Sonic;
        }

        protected override IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // Targets are limited to hero character cards, and the last lambda matches ongoing
            // cards.
            IEnumerator damageToMostCoroutine = DealDamageToMostCardsInPlay(
                Card,
                1,
                (Card c) => c.IsHero && c.IsCharacter,
                3,
                DamageType.Sonic,
                false,
                false,
                null,
                1,
                (Card c) => c.IsOngoing
            );

            // Under Unity the coroutine is started and awaited; otherwise ExhaustCoroutine runs it
            // to completion first.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageToMostCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(damageToMostCoroutine);
                yield return null;
            }
        }
    }
}
