/*
 * Card whose play does nothing; its power deals 2 melee damage to one selected target and then
 * heals hero cards.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class MotivationalChargeCardController : CardController
    {
        public MotivationalChargeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator dealDamageE = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Melee);
            // Every card passing the IsHero test gains 1 HP, with DecisionMaker making any choices
            // the heal needs.
            IEnumerator gainHPE = GainHP(this.DecisionMaker, (Card card) => card.IsHero, 1);
            
            // Damage resolves before the heal in both branches, so a hero hurt by the strike is
            // healed afterwards.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(dealDamageE);
                yield return this.GameController.StartCoroutine(gainHPE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(dealDamageE);
                this.GameController.ExhaustCoroutine(gainHPE);
                yield return null;
            }
            yield break;
        }

    }
}
