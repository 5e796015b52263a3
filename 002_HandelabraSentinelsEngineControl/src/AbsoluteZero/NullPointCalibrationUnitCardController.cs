/*
 * Adds a trigger that catches melee damage bound for the hero's character card before it happens,
 * cancels it and heals the character by the damage amount instead; Play does nothing else.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class NullPointCalibrationUnitCardController : CardController
    {
        public NullPointCalibrationUnitCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Declares both effects the response produces: blocking the damage and gaining HP.
            var wouldBeDealtDamage = new List<TriggerType>()
            {
                TriggerType.WouldBeDealtDamage,
                TriggerType.GainHP
            };
            // The Amount > 0 check skips zero-damage hits, so no cancel and no 0 HP gain occur.
            AddTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && dealDamage.DamageType == DamageType.Melee && dealDamage.Amount > 0, Response, wouldBeDealtDamage, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public IEnumerator Response(DealDamageAction dealDamage)
        {
            IEnumerator cancelAction = base.CancelAction(dealDamage, false);
            // The heal amount is read here, before the cancel runs, so 3 incoming melee damage
            // becomes a 3 HP gain.
            IEnumerator gainHP = base.GainHP(base.CharacterCard, dealDamage.Amount);

            // The cancel runs before the gain in both branches.
            if (!base.UseUnityCoroutines)
            {
                base.GameController.ExhaustCoroutine(cancelAction);
                base.GameController.ExhaustCoroutine(gainHP);
                yield return null;
            }
            else
            {
                yield return base.GameController.StartCoroutine(cancelAction);
                yield return base.GameController.StartCoroutine(gainHP);
            }
            yield break;
        }
    }
}
