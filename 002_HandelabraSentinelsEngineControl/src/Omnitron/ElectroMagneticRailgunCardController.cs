using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class ElectroMagneticRailgunCardController : ComponentCardController
    {
        public ElectroMagneticRailgunCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            base.AddTriggers();

            //At the start of the villain turn, if the Omnitron is not destroyed, it deals the 2 hero targets with the highest current HP H-1 projectile damage.
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction phaseChange) => DealDamageResponse(phaseChange), TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            //if the Omnitron is not destroyed
            if (CharacterCard.IsInPlayAndNotUnderCard)
            {
                // Filled by the highest-HP search, then each card in it takes H-1. With H at 3
                // that is 2 projectile each, and with H at 1 it is 0.
                List<Card> highest = new List<Card>();

                //the 2 hero targets with the highest current HP
                DealDamageAction dealDamage = new DealDamageAction(GameController, CharacterCard, null, H - 1, DamageType.Projectile);
                // Ranks 1 through 2, so at most two hero targets. The prepared damage action only
                // informs the selection and is never dealt itself.
                IEnumerator findHighestE = GameController.FindTargetsWithHighestHitPoints(1, 2, (Card card) => card.IsHero, highest, dealDamage, null, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(findHighestE);
                }
                else
                {
                    GameController.ExhaustCoroutine(findHighestE);
                    yield return null;
                }

                //the Omnitron deals those 2 hero targets H-1 projectile damage.
                IEnumerator dealDamageE = DealDamage(CharacterCard, card => highest.Contains(card), H - 1, DamageType.Projectile);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(dealDamageE);
                }
                else
                {
                    GameController.ExhaustCoroutine(dealDamageE);
                    yield return null;
                }
            }
        }
    }
}
