using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class S85RepairDroneCardController : CardController
    {
        public S85RepairDroneCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            //At the end of the villain turn, if the Omnitron is not destroyed, it regains 1 HP plus 1 for each Drone in play.
            base.AddEndOfTurnTrigger(TurnTaker, RepairResponse, TriggerType.GainHP);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// No healing unless the Omnitron is in play and not under a card.
        /// </summary>
        private IEnumerator RepairResponse(PhaseChangeAction phaseChange)
        {
            //if the Omnitron is not destroyed, it regains 1 HP plus 1 for each Drone in play.
            if (CharacterCard.IsInPlayAndNotUnderCard)
            {
                // The count is taken when the HP is gained and includes every Drone in play, this
                // one too if it is a Drone. With 2 Drones it regains 3.
                IEnumerator e = GainHP(CharacterCard, () => 1 + this.GameController.FindCardsWhere((Card card) => card.IsInPlay && card.IsDrone).Count());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(e);
                }
                else
                {
                    GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }
    }
}
