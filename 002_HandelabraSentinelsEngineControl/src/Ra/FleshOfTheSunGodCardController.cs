/*
 * Ongoing card controller with two effects. A trigger makes Ra's character card immune to fire
 * damage while the card's triggers are active. Its power adds a status effect that gives hero
 * character targets fire immunity until the start of this turn taker's next turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class FleshOfTheSunGodCardController : CardController
	{
		public FleshOfTheSunGodCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            // "Ra is immune to fire damage."
            AddImmuneToDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard && dealDamage.DamageType == DamageType.Fire);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

        // "Until the start of your next turn, all heroes are immune to fire damage."
        public override IEnumerator UsePower(int index = 0)
        {
            // The effect's criteria require both IsHero and IsCharacter, so hero targets that are
            // not character cards are not covered. Fire is the only damage type listed.
            ImmuneToDamageStatusEffect effect = new ImmuneToDamageStatusEffect();
            effect.TargetCriteria.IsHero = true;
            effect.TargetCriteria.IsCharacter = true;
            effect.DamageTypeCriteria.AddType(DamageType.Fire);
            // The duration is tied to this card's turn taker, so the immunity lasts until that
            // turn taker's next turn starts.
            effect.UntilStartOfNextTurn(TurnTaker);
            IEnumerator applyE = AddStatusEffect(effect, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(applyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(applyE);
            }
            yield break;
        }
    }
}
