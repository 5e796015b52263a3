/*
 * Equipment for the hero: playing it does nothing, and its power restores 2 HP to this hero's
 * character card.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class MaintenanceUnitCardController : CardController
    {
        public MaintenanceUnitCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int i = 0)
        {
            // Healing goes to this deck's own character card only, never to a chosen target.
            IEnumerator gainHP = GainHP(this.CharacterCard, 2);
            // Under Unity the heal is yielded as a coroutine; otherwise it is run synchronously
            // before one null is yielded.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(gainHP);
            }
            else
            {
                base.GameController.ExhaustCoroutine(gainHP);
                yield return null;
            }
            yield break;
        }
    }
}
