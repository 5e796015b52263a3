/*
 * Card effect that restores 3 HP to this hero's own character card when played. It runs either as
 * a Unity coroutine or synchronously through the game controller.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;


namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class SutureSelfCardController : CardController
    {
        //==============================================================
        // Gain 3 HP.
        //==============================================================
        public SutureSelfCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            var gainHP = default(IEnumerator);
            // The target is always this controller's CharacterCard and the amount is fixed at 3,
            // so no choice is offered.
            gainHP = GainHP(CharacterCard, 3);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(gainHP);
            }
            else
            {
                this.GameController.ExhaustCoroutine(gainHP);
                yield return null;
            }
        }
    }
}
