/*
 * Restores 10 HP to the villain character card when this card is played, running the heal either
 * as a Unity coroutine or synchronously.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class FleshRepairNanitesCardController : CardController
    {
        //==============================================================
        // {BaronBlade} regains 10 HP.
        //==============================================================

        public FleshRepairNanitesCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// GainHP only builds the action; nothing changes until the enumerator is run below.
        /// </summary>
        public override IEnumerator Play()
        {
            // {BaronBlade} regains 10 HP.
            var action = GainHP(this.CharacterCard, 10);
            // Under Unity the heal is started and yielded on; otherwise ExhaustCoroutine drains it
            // in place, so either way it finishes before Play continues.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(action);
            }
            else
            {
                base.GameController.ExhaustCoroutine(action);
            }
            yield break;
        }
    }
}
