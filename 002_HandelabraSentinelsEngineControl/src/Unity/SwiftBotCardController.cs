/*
 * This golem adds one extra card play and one extra draw. Play grants them immediately through
 * AddAdditionalPhaseActionPlay, and AddTriggers registers the same bonuses for its owner's
 * PlayCard and DrawCard phases.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class SwiftBotCardController : MechanicalGolemCardController
    {
        public SwiftBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The play bonus is added before the draw bonus. Each adds 1 action to its phase.
            IEnumerator coroutine = base.AddAdditionalPhaseActionPlay(Phase.PlayCard, 1);
            IEnumerator coroutine2 = base.AddAdditionalPhaseActionPlay(Phase.DrawCard, 1);
            if (UseUnityCoroutines)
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
            yield break;
        }

        public override void AddTriggers()
        {
            //+1 play and +1 draw each turn
            this.AddAdditionalPhaseActionTrigger(this.TurnTaker, Phase.PlayCard, 1);
            // Both triggers are bound to this card's turn taker, so other players' phases are
            // untouched.
            this.AddAdditionalPhaseActionTrigger(this.TurnTaker, Phase.DrawCard, 1);
        }
    }
}
