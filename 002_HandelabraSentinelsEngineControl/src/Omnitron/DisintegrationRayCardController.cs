using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class DisintegrationRayCardController : ComponentCardController
    {
        public DisintegrationRayCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Keeps the triggers shared by all components.
            base.AddTriggers();

            //At the start of villain turn, if the Omnitron is not destroyed, it deals the hero target with the highest HP H+1 energy damage.
            AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            //If the Omnitron is not destroyed, it deals the hero target with the highest HP H+1 energy damage.
            if (CharacterCard.IsInPlayAndNotUnderCard)
            {
                // The Omnitron is the source, and it only acts while it is in play and not under a
                // card. With H at 4, one target takes 5 energy.
                IEnumerator damage = DealDamageToHighestHP(CharacterCard, 1, c => c.IsHero, H + 1, DamageType.Energy);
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
}
