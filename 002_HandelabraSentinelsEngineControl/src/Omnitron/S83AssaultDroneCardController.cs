using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class S83AssaultDroneCardController : CardController
    {
        public S83AssaultDroneCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            //At the end of the villain turn, this card deals the hero target with the highest HP X melee damage, where X = 1+ the number of Drones in play.
            base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// Unlike the Omnitron's cards, this card is the source and checks nothing about the
        /// character card. Drones are counted at resolution, this one included if it is a Drone.
        /// With 3 Drones X is 4.
        /// </summary>
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            //Compute X = 1 + the number of Drones in play
            int X = this.GameController.FindCardsWhere((Card card) => card.IsInPlay && card.IsDrone).Count() + 1;

            //Deal the hero target with the highest HP X melee damage.
            IEnumerator damage = DealDamageToHighestHP(Card, 1, c => c.IsHero, X, DamageType.Melee);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
